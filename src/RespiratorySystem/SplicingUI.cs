/*
 * Supplies the level 5 data for the base splicing puzzle: four part names, the "Level5" folder,
 * and icon sprites loaded from "<folder>/UI/Splicing/Tool_<name>". Start runs the base setup, then
 * finds the xRay and body objects under the scene's "Game" object.
 */
using UnityEngine;

namespace RespiratorySystem
{
    /// <summary>
    /// 拼接
    /// </summary>
    public class SplicingUI : SplicingUIBase
    {
        private Transform xRay, body;

        #region 关卡特有内容

		protected void Start()
		{
			base.Start();
			Transform game = GameObject.Find ("Game").transform;
			xRay = game.Find("Splicing/xRay");
			body = game.Find("Splicing/body");
		}

		protected override string[] GetPuzzleNames()
		{
            return new string[] {"diaphragm", "lunglobe1", "lunglobe2", "weasand"};
		}

		protected override string GetLevelFolderName() { return "Level5"; }

		protected override Sprite GetIconSprite(int idx)
		{
			string folderName = GetLevelFolderName();
			if (folderName == null) { return null;}
			string resPath = folderName;
			resPath += "/UI/Splicing/Tool_";
			resPath += bodyDepartment[idx];
			return Resources.Load<Sprite>(resPath);
		}

        #endregion        
    }

}
