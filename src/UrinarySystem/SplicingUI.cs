using UnityEngine;

namespace UrinarySystem
{
    /// <summary>
    /// Organ pieces for the urinary splicing puzzle, loaded from the Level8 folder.
    /// </summary>
    public class SplicingUI : SplicingUIBase
    {
        protected override string[] GetPuzzleNames()
        {
            var arr = new string[] {"bladder", "kidney", "ureter", "urethra" };
            return arr;
        }

        protected override string GetLevelFolderName()
        {
            var folderName = "Level8";
            return folderName;
        }

        protected override Sprite GetIconSprite(int idx)
        {
            Sprite spr = null;
            var folderName = GetLevelFolderName();
            if (folderName == null)
                return null;
            // Example: index 0 of bodyDepartment loads "Level8/UI/Splicing/Tool_" plus its name.
            string path = folderName + "/UI/Splicing/Tool_";
            path += bodyDepartment[idx];
            spr = Resources.Load<Sprite>(path);
            return spr;
        }

        protected override float GetDragScale()
        {
            // Drag scale follows the x scale of the Splicing object, which must exist at
            // Game/Splicing.
            return GameObject.Find("Game/Splicing").transform.localScale.x;
        }
    }
}
