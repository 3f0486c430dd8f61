/*
 * Supplies the level-specific parts of the splicing puzzle: organ piece names, the Level4 folder,
 * where each tool icon loads from, and how a placed target is copied for display.
 */
using UnityEngine;

namespace Digestion
{
    public class SplicingUI : SplicingUIBase
    {
       protected override string[] GetPuzzleNames()
		{
            return new string[] { "esophagus", "gallbladder", "largeintestine", "liver", "pancreas", "samallintestine", "stomach", "anus" };
		}

		protected override string GetLevelFolderName()
		{
			return "Level4";
		}

		protected override Sprite GetIconSprite(int idx)
		{
			string folderName = GetLevelFolderName();

			if (folderName == null)
			{
				return null;
			}

			// Path is Level4/UI/Splicing/Tool_ plus the text of the bodyDepartment entry.
			string path = folderName + "/UI/Splicing/Tool_";
			path = path + bodyDepartment[idx].ToString();
			return Resources.Load<Sprite>(path);
		}


		protected override GameObject CreateTarget(GameObject target)
		{
			// The copy sits under the same parent with its colliders off, so it only shows and
			// takes no further hits.
			GameObject targetObj = Object.Instantiate(target);
			targetObj.transform.parent = target.transform.parent;

			if (targetObj.GetComponent<BoxCollider2D>() != null)
			{
				targetObj.GetComponent<BoxCollider2D>().enabled = false;
			}
			if (targetObj.GetComponent<PolygonCollider2D>() != null)
			{
				targetObj.GetComponent<PolygonCollider2D>().enabled = false;
			}

			targetObj.GetComponent<SpriteRenderer>().enabled = true;
			if (target.name == "gallbladder")
			{
				// 胆囊设置子物体
				targetObj.transform.Find("head").GetComponent<SpriteRenderer>().enabled = true;

			}
			return targetObj;
		}
    }
}
