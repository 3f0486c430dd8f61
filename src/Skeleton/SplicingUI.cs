/*
 * Configures SplicingUIBase for this level with ten puzzle names and the "Level3" resource folder.
 * Icon sprites are loaded from that folder's UI/Splicing path by appending the bodyDepartment
 * entry at the given index to "Tool_".
 */
using UnityEngine;

namespace Skeleton
{
    public class SplicingUI : SplicingUIBase
    {
        protected override string[] GetPuzzleNames()
        {
            return new string[] { "fibula", "hipbones"
                    ,"humerus","radius","rib","skull","spine","thighbone","tibia","ulnar"};
        }

        protected override string GetLevelFolderName()
        {
            return "Level3";
        }

        protected override Sprite GetIconSprite(int idx)
        {
            var folderName = GetLevelFolderName();
            if (folderName == null)
                return null;

            // Example: if bodyDepartment[idx] were "skull", the path would be
            // "Level3/UI/Splicing/Tool_skull".
            string resPath = folderName + "/UI/Splicing/Tool_"; 
            resPath += bodyDepartment[idx];

            return Resources.Load<Sprite>(resPath);
        }
    }
}
