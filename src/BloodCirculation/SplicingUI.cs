using UnityEngine;

namespace BloodCirculation
{
    public class SplicingUI : SplicingUIBase
    {
        #region 食物拼合游戏事件

        protected override string[] GetPuzzleNames()
        {
            string[] puzzleNames = new string[] { "artery", "heart", "vein2" };
            return puzzleNames;
        }


        protected override string GetLevelFolderName()
        {
            return "Level6";
        }

        /// <summary>
        /// Loads Level6/UI/Splicing/Tool_ followed by the part name at idx, and returns null when
        /// no level folder is set.
        /// </summary>
        protected override Sprite GetIconSprite(int idx)
        {
            Sprite icon = null;
            string levelName = GetLevelFolderName();
            if (levelName == null)
            {
                return null;
            }
            string str = levelName + "/UI/Splicing/Tool_";

            str += bodyDepartment[idx];
            icon = Resources.Load<Sprite>(str);

            return icon;
        }

        #endregion
    }

}
