/*
 * Configures the immune splicing puzzle with seven organ names and the Level10 folder. Icons load
 * from Level10/UI/Splicing/Tool_ plus the bodyDepartment entry, with no sex or skin variants in
 * the path.
 */
using System;
using UnityEngine;

namespace ImmuneSystem {
	public class SplicingUI : SplicingUIBase {
		protected override string[] GetPuzzleNames () {
			return new string[] { "bonemarrow", "epityphlon", "lymph", "lymphaticvessels", "palatinetonsil", "spleen", "thymus" };
		}

		protected override string GetLevelFolderName () {
			return "Level10";
		}

		protected override Sprite GetIconSprite(int idx) {
			String levelFolder = GetLevelFolderName();
			if (levelFolder == null) {
				return null;
			}
			string resourceString = levelFolder + "/UI/Splicing/Tool_";
			resourceString += bodyDepartment[idx];
			return Resources.Load<Sprite>(resourceString);
		}
	}
}
