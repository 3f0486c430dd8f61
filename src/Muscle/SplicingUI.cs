/*
 * Supplies the base splicing UI with this level's eight puzzle names and folder, and loads tool
 * icons from that folder.
 */
using UnityEngine;

namespace Muscle
{
    public class SplicingUI : SplicingUIBase
    {
        protected override string[] GetPuzzleNames()
        {
            return new string[] { "bicebrachii", "brachioradialis", "deltoid", "musculusgastrocnemius", "pectorales", "quadricepsfemoris", "rectusabdominis", "tricepsbrachii" };
        }

        protected override string GetLevelFolderName()
        {
            return "Level2";
        }


        protected override Sprite GetIconSprite(int idx)
        {
            var folder = GetLevelFolderName();
            if (folder == null)
            {
                return null;
            }
            // Example: if bodyDepartment[idx] is "deltoid", the path is
            // "Level2/UI/Splicing/Tool_deltoid"; a missing resource makes Resources.Load return
            // null.
            var path = folder + "/UI/Splicing/Tool_";
            path += this.bodyDepartment[idx];
            return Resources.Load<Sprite>(path);
        }
    }
}
