using UnityEngine;

namespace Skeleton
{
    /// <summary>
    /// Bone-assembly puzzle for level 3. Names must match the asset names.
    /// </summary>
    public class SplicingUI : SplicingUIBase
    {
        protected override string[] GetPuzzleNames()
        {
            string[] names = { "fibula", "hipbones"
                    ,"humerus","radius","rib","skull","spine","thighbone","tibia","ulnar"};
            return names;
        }

        protected override string GetLevelFolderName()
        {
            return "Level3";
        }

        protected override Sprite GetIconSprite(int idx)
        {
            Sprite sp = null;
            var folderName = GetLevelFolderName();
            // GetLevelFolderName here always returns "Level3"; the null check is for overrides.
            if (folderName == null)
                return null;

            string resPath = folderName + "/UI/Splicing/Tool_"; 
            // For example, an entry "skull" gives "Level3/UI/Splicing/Tool_skull".
            resPath += bodyDepartment[idx];

            sp = Resources.Load<Sprite>(resPath);
            return sp;
        }
    }
}
