using System;
using UnityEngine;

namespace ImmuneSystem {
	public class SplicingUI : SplicingUIBase {
		/// <summary>
		/// The order here sets what each index in bodyDepartment refers to.
		/// </summary>
		protected override string[] GetPuzzleNames () {
			string[] puzzleNames = { "bonemarrow", "epityphlon", "lymph", "lymphaticvessels", "palatinetonsil", "spleen", "thymus" };
			return puzzleNames;
		}

		protected override string GetLevelFolderName () {
			return "Level10";
		}

		protected override Sprite GetIconSprite(int idx) {
			Sprite returnValue = null;
			String levelFolder = GetLevelFolderName();
			if (levelFolder == null) {
				return null;
			}
			// Organ icons do not vary by sex or skin, unlike body-part icons.
			string resourceString = levelFolder + "/UI/Splicing/Tool_";
			resourceString += bodyDepartment[idx];
			returnValue = Resources.Load<Sprite>(resourceString);
			return returnValue;
		}
	}
}
