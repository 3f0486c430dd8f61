/*
 * Sets up SplicingUIBase for four urinary organ pieces stored under Level8. It builds their icon
 * paths and takes the drag scale from the x scale of the scene's Game/Splicing object.
 */
using UnityEngine;

namespace UrinarySystem
{
    public class SplicingUI : SplicingUIBase
    {
        protected override string[] GetPuzzleNames()
        {
            return new string[] {"bladder", "kidney", "ureter", "urethra" };
        }

        protected override string GetLevelFolderName()
        {
            return "Level8";
        }

        protected override Sprite GetIconSprite(int idx)
        {
            var folderName = GetLevelFolderName();
            if (folderName == null)
                return null;
            // This gives a path such as Level8/UI/Splicing/Tool_ followed by the inherited
            // bodyDepartment entry at idx. Resources.Load gives null if no such sprite exists.
            string path = folderName + "/UI/Splicing/Tool_";
            path += bodyDepartment[idx];
            return Resources.Load<Sprite>(path);
        }

        protected override float GetDragScale()
        {
            return GameObject.Find("Game/Splicing").transform.localScale.x;
        }
    }
}
