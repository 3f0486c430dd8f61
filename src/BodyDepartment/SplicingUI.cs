/*
 * Supplies the body splicing puzzle with its part names, its level folder and sprites chosen by
 * the player's sex and skin colour from GameData. InitPuzzle puts the whole-body sprite on
 * bodyRoot. It then gives each child and grandchild that has a SpriteRenderer the sprite named
 * after that object, and finally places the two hair pieces. Every sprite path is built as level
 * folder, image or UI subfolder, sex prefix, skin folder, then name. For example, a girl with
 * white skin and part "ear" gives "Level1/Image/Splicing/girl_whi/ear".
 */
using System;
using UnityEngine;

namespace BodyDepartment{
	public class SplicingUI : SplicingUIBase {
		protected override void InitPuzzle() {
			// For a sex value not listed here the name stays empty, so the path ends at the skin
			// folder.
			string puzzleName = string.Empty;
			switch (GameData.instance.sex) {
			case Sex.eBoy:
				puzzleName = "boy0";
				break;
			case Sex.eGirl:
				puzzleName = "girl0";
				break;
			default:
				break;
			}

			bodyRoot.GetComponent<SpriteRenderer>().sprite = GetPuzzleSprite(puzzleName);

			// Only two levels below bodyRoot are visited, so deeper objects keep the sprites they
			// already had.
			foreach (Transform child in bodyRoot) {
				if (child.GetComponent<SpriteRenderer>() != null) {
					child.GetComponent<SpriteRenderer>().sprite = GetPuzzleSprite(child.name);
				}
				foreach (Transform grandchild in child) {
					if (grandchild.GetComponent<SpriteRenderer>() != null) {
						grandchild.GetComponent<SpriteRenderer>().sprite = GetPuzzleSprite(grandchild.name);
					}
				}
			}

			// Runs after the sprites are assigned and expects bodyRoot to contain hair/hair1 and
			// hair/hair2.
			SetHairPosition();
		}

		/// <summary>
		/// These are the thirteen part names the puzzle uses, in this order.
		/// </summary>
		protected override string[] GetPuzzleNames () {
			return new string[] { "chest", "ear", "eyebrows", "eyes", "foot", "hair", "hand",
				"head", "arm", "mouth", "leg", "abdomen", "nose"
			};
		}

		protected override string GetLevelFolderName () {
			return "Level1";
		}

		private void SetHairPosition() {
			// Both offsets start at zero, so a boy's hair2 sits at the local origin, and a girl
			// with an unlisted skin colour keeps both pieces there.
			Vector3 positionHair1 = Vector3.zero;
			Vector3 positionHair2 = Vector3.zero;
			switch (GameData.instance.sex) {
			case Sex.eBoy:
				positionHair1 = new Vector3(0.047f, 0.327f, 0);
				break;
			case Sex.eGirl:
				switch (GameData.instance.skin) {
				case SkinColour.eYello:
					positionHair1 = new Vector3(-0.022f, -0.029f, 0);
					positionHair2 = new Vector3(-0.005f, -0.159f, 0);
					break;
				case SkinColour.eWhite:
					positionHair1 = new Vector3(0.130f, 0.395f, 0);
					positionHair2 = new Vector3(-0.005f, -0.206f, 0);
					break;
				case SkinColour.eBlack:
					positionHair1 = new Vector3(0.03f, 0.472f, 0);
					positionHair2 = new Vector3(0, 0, 0);
					break;
				case SkinColour.eBrown:
					positionHair1 = new Vector3(-0.012f, 0.484f, 0);
					positionHair2 = new Vector3(-0.005f, -0.309f, 0);
					break;
				default:
					break;
				}
				break;
			}

			bodyRoot.Find("hair/hair1").localPosition = positionHair1;
			bodyRoot.Find("hair/hair2").localPosition = positionHair2;
		}

		/// <summary>
		/// Resolves a sprite by the object's name, while the int overload below builds the same
		/// path from the bodyDepartment entry at idx.
		/// </summary>
		private Sprite GetPuzzleSprite(string puzzleName) {
			String levelFolder = GetLevelFolderName();
			string resourceString = levelFolder + "/Image/Splicing/";
			switch (GameData.instance.sex) {
			case Sex.eBoy:
				resourceString += "boy_";
				break;
			case Sex.eGirl:
				resourceString += "girl_";
				break;
			default:
				break;
			}
			switch (GameData.instance.skin) {
			case SkinColour.eYello:
				resourceString += "yel/";
				break;
			case SkinColour.eWhite:
				resourceString += "whi/";
				break;
			case SkinColour.eBlack:
				resourceString += "bla/";
				break;
			case SkinColour.eBrown:
				resourceString += "bro/";
				break;
			default:
				break;
			}
			resourceString += puzzleName;
			return Resources.Load<Sprite>(resourceString);
		}

		protected override Sprite GetPuzzleSprite(int idx) {
			String levelFolder = GetLevelFolderName();
			string resourceString = levelFolder + "/Image/Splicing/";
			switch (GameData.instance.sex) {
			case Sex.eBoy:
				resourceString += "boy_";
				break;
			case Sex.eGirl:
				resourceString += "girl_";
				break;
			default:
				break;
			}
			switch (GameData.instance.skin) {
			case SkinColour.eYello:
				resourceString += "yel/";
				break;
			case SkinColour.eWhite:
				resourceString += "whi/";
				break;
			case SkinColour.eBlack:
				resourceString += "bla/";
				break;
			case SkinColour.eBrown:
				resourceString += "bro/";
				break;
			default:
				break;
			}
			resourceString += bodyDepartment[idx];
			return Resources.Load<Sprite>(resourceString);
		}

		/// <summary>
		/// Uses the same scheme under UI/Splicing with a Tool_ prefix: a brown-skinned boy and
		/// entry "hand" give "Level1/UI/Splicing/boy_bro/Tool_hand".
		/// </summary>
		protected override Sprite GetIconSprite(int idx) {
			String levelFolder = GetLevelFolderName();
			if (levelFolder == null) {
				return null;
			}
			string resourceString = levelFolder + "/UI/Splicing/";
			switch (GameData.instance.sex) {
			case Sex.eBoy:
				resourceString += "boy_";
				break;
			case Sex.eGirl:
				resourceString += "girl_";
				break;
			default:
				break;
			}
			switch (GameData.instance.skin) {
			case SkinColour.eYello:
				resourceString += "yel/";
				break;
			case SkinColour.eWhite:
				resourceString += "whi/";
				break;
			case SkinColour.eBlack:
				resourceString += "bla/";
				break;
			case SkinColour.eBrown:
				resourceString += "bro/";
				break;
			default:
				break;
			}
			resourceString += "Tool_";
			resourceString += bodyDepartment[idx];
			return Resources.Load<Sprite>(resourceString);
		}
	}
}
