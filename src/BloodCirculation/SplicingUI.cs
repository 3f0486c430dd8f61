/*
 * Configures the splicing puzzle with artery, heart and vein2, takes resources from the Level6
 * folder and loads icon sprites by name.
 */
using UnityEngine;

namespace BloodCirculation
{
    public class SplicingUI : SplicingUIBase
    {
        #region 食物拼合游戏事件

        protected override string[] GetPuzzleNames()
        {
            return new string[] { "artery", "heart", "vein2" };
        }


        protected override string GetLevelFolderName()
        {
            return "Level6";
        }

        protected override Sprite GetIconSprite(int idx)
        {
            string levelName = GetLevelFolderName();
            if (levelName == null)
            {
                return null;
            }
            // An entry of heart gives Level6/UI/Splicing/Tool_heart. A null folder name returns no
            // sprite.
            string path = levelName + "/UI/Splicing/Tool_";

            path += bodyDepartment[idx];
            return Resources.Load<Sprite>(path);
        }

        #endregion
    }

}
