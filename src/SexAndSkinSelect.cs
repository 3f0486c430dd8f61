/*
 * Shows a boy or girl Bones2D character in the sex and skin colour stored in `GameData.instance`.
 * `Awake` loads every sprite of the character texture into a name-keyed dictionary, then applies
 * the skin and the hair slots. `ChangeSkin` first plays the matching idle animation, where boys
 * also get their sprites swapped by name. It then rewrites each slot's `SpriteFrame` so names
 * carrying "bla" or "blc" use the chosen colour code. `Update` sets the clothing display indices
 * by sex and reruns `ShowSlots` every frame, so the visible parts follow `GameData` without extra
 * calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Bones2D;

public class SexAndSkinSelect : MonoBehaviour {
	/// <summary>
	/// The armature found among the children; `PlayCommonAnimation` looks it up again on each call.
	/// </summary>
	Armature armature;
	/// <summary>
	/// Sprites keyed by name. `Dictionary.Add` throws on a duplicate name, so the loaded sprite
	/// names must be unique.
	/// </summary>
	Dictionary<string, Sprite> sprites;

	void Awake()
	{
		armature = GetComponentInChildren<Armature>();
		sprites = new Dictionary<string, Sprite> ();
		// The sprites must be loaded before `ChangeSkin`, because `ChangeSkin(string)` looks its
		// sprites up in this dictionary.
		GetSpriteFrames ();

		ChangeSkin ();
		ShowSlots ();
	}

	/// <summary>
	/// Reapplies the skin each time the object is enabled, so changes made to `GameData` while it
	/// was inactive show up.
	/// </summary>
	protected void OnEnable()
	{
		ChangeSkin ();
	}

	/// <summary>
	/// For a girl, `hair_girl_1` takes display index 1 for yellow, 0 for white, 2 for brown and 3
	/// for black, and each colour turns its own extra hair slots back on. A boy shows only
	/// `hair_boy`, and any other sex value leaves the slots untouched.
	/// </summary>
	void ShowSlots()
	{
		Transform slots = armature.transform.Find ("slots");
		switch (GameData.instance.sex) {
		case Sex.eBoy:
			slots.Find ("hair_boy").gameObject.SetActive (true);
			slots.Find ("hair_girl_1").gameObject.SetActive (false);
			slots.Find ("hairs_girl_2").gameObject.SetActive (false);
			slots.Find ("hairs_girl_3").gameObject.SetActive (false);
			slots.Find ("bro_hairs_g_3").gameObject.SetActive (false);
			slots.Find ("bro_hairs_g_2").gameObject.SetActive (false);
			slots.Find ("hair_girl_2").gameObject.SetActive (false);
			break;
		case Sex.eGirl:
			slots.Find ("hair_boy").gameObject.SetActive (false);
			slots.Find ("hair_girl_1").gameObject.SetActive (true);

			// Hiding every colour-specific hair slot first keeps the previous colour's extra hair
			// from staying visible after a switch.
			slots.Find ("hairs_girl_2").gameObject.SetActive (false);
			slots.Find ("hairs_girl_3").gameObject.SetActive (false);
			slots.Find ("bro_hairs_g_3").gameObject.SetActive (false);
			slots.Find ("bro_hairs_g_2").gameObject.SetActive (false);
			slots.Find ("hair_girl_2").gameObject.SetActive (false);
			switch (GameData.instance.skin) {
			case SkinColour.eYello:
				slots.Find ("hair_girl_2").gameObject.SetActive (true);
				slots.Find ("hair_girl_2").GetComponent<Slot> ().displayIndex = 1;
				slots.Find ("hairs_girl_2").gameObject.SetActive (true);
				slots.Find ("hairs_girl_2").GetComponent<Slot> ().displayIndex = 0;
				slots.Find ("hairs_girl_3").gameObject.SetActive (true);
				slots.Find ("hairs_girl_3").GetComponent<Slot> ().displayIndex = 0;
				slots.Find ("hair_girl_1").GetComponent<Slot> ().displayIndex = 1;
				break;
			case SkinColour.eWhite:
				slots.Find ("hair_girl_2").gameObject.SetActive (true);
				slots.Find ("hair_girl_2").GetComponent<Slot> ().displayIndex = 0;
				slots.Find ("hair_girl_1").GetComponent<Slot>().displayIndex = 0;
				break;
			case SkinColour.eBrown:
				slots.Find ("bro_hairs_g_3").gameObject.SetActive (true);
				slots.Find ("bro_hairs_g_3").GetComponent<Slot> ().displayIndex = 0;
				slots.Find ("bro_hairs_g_2").gameObject.SetActive (true);
				slots.Find ("bro_hairs_g_2").GetComponent<Slot> ().displayIndex = 0;
				slots.Find ("hair_girl_1").GetComponent<Slot>().displayIndex = 2;
				break;
			case SkinColour.eBlack:
				slots.Find ("hairs_girl_2").gameObject.SetActive (true);
				slots.Find ("hairs_girl_2").GetComponent<Slot> ().displayIndex = 1;
				slots.Find ("hairs_girl_3").gameObject.SetActive (true);
				slots.Find ("hairs_girl_3").GetComponent<Slot> ().displayIndex = 1;
				slots.Find ("hair_girl_1").GetComponent<Slot>().displayIndex = 3;
				break;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Maps the colour to its short code; an unlisted colour leaves `skinName` empty, so
	/// `ChangeSkinFrames` then drops "bla" from the names.
	/// </summary>
	public void ChangeSkin(SkinColour skinColour, Sex sex)
	{
		Debug.LogFormat ("ChangeSkin: skinColour {0}, sex {1}", skinColour, sex);
		PlayCommonAnimation (skinColour, sex);

		string skinName = string.Empty;
		switch (skinColour) {
		case SkinColour.eYello:
			skinName = "yel";
			break;
		case SkinColour.eBlack:
			skinName = "bla";
			break;
		case SkinColour.eBrown:
			skinName = "bro";
			break;
		case SkinColour.eWhite:
			skinName = "wh";
			break;
		default:
			break;
		}
		ChangeSkinFrames (skinName);
	}

	public void ChangeSkin()
	{
		ChangeSkin (GameData.instance.skin, GameData.instance.sex);
	}

	/// <summary>
	/// Runs each frame: the four clothing slots use display index 0 for a girl and 1 for a boy.
	/// </summary>
	void Update()
	{
		Slot body_close = armature.transform.Find ("slots/body_close").GetComponent<Slot>();
		Slot lower_limbs_close = armature.transform.Find ("slots/lower_limbs_close").GetComponent<Slot>();
		Slot forearm_l_close = armature.transform.Find ("slots/forearm_l_close").GetComponent<Slot>();
		Slot forearm_r_close = armature.transform.Find ("slots/forearm_r_close").GetComponent<Slot>();
		switch (GameData.instance.sex) {
		case Sex.eGirl:
			body_close.displayIndex = 0;
			lower_limbs_close.displayIndex = 0;
			forearm_l_close.displayIndex = 0;
			forearm_r_close.displayIndex = 0;
			break;
		case Sex.eBoy:
			body_close.displayIndex = 1;
			lower_limbs_close.displayIndex = 1;
			forearm_l_close.displayIndex = 1;
			forearm_r_close.displayIndex = 1;
			break;
		default:
			break;
		}

		ShowSlots ();
	}

	/// <summary>
	/// Replaces "bla" and then "blc" in each frame's name with the skin code. For example, with
	/// "bro" the name "x_bla_y" becomes "x_bro_y", and the frame is then fetched by that new name.
	/// </summary>
	void ChangeSkinFrames(string skinName)
	{
		Transform slots = armature.transform.Find ("slots");

		// Every child of "slots" must carry a Slot component, or slotComponent is null here.
		foreach (Transform slot in slots) {
			Slot slotComponent = slot.GetComponent<Slot> ();

			for (int i = 0; i < slotComponent.transform.childCount; i++) {
				Transform frameNode = slotComponent.transform.GetChild (i);
				if (frameNode != null) {
					SpriteFrame sf = frameNode.GetComponent<SpriteFrame> ();
					if (sf != null && sf.frame != null) {
						Debug.Log ("------------old name: " + sf.frame.name);

						string new_name = sf.frame.name.Replace ("bla", skinName);
						new_name = new_name.Replace ("blc", skinName);
						sf.frame = sf.textureFrames.GetTextureFrame (new_name);
						Debug.Log ("------------new name: " + new_name);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only child nodes whose names contain "_bla_" are changed. The node names themselves are
	/// never modified, so every call maps from the same "_bla_" names. A sprite that is not found
	/// is logged and the old sprite is kept.
	/// </summary>
	void ChangeSkin(string skinName)
	{
		Transform slots = armature.transform.Find ("slots");

		foreach (Transform slot in slots) {
			foreach (Transform skinNode in slot) {
				if (skinNode.name.Contains ("_bla_")) {
					Debug.Log ("skinNode.name: " + skinNode.name);
					string spriteName = skinNode.name.Replace ("_bla_", "_" + skinName + "_");
					Debug.Log ("spriteName: " + spriteName);
					if (sprites != null && sprites.ContainsKey (spriteName)) {
						skinNode.GetComponent<SpriteRenderer> ().sprite = sprites [spriteName];
					} else {
						Debug.Log ("not contain: " + spriteName);
					}
				}
			}
		}
	}

	void GetSpriteFrames()
	{
		// Clearing first lets a repeated load avoid duplicate keys from the earlier load.
		sprites.Clear ();
		Sprite[] spriteFrames = Resources.LoadAll<Sprite> ("Animation/boy_girl_ske/boy_girl_ske_tex");
		for (int i = 0; i < spriteFrames.Length; i++) {
			sprites.Add (spriteFrames[i].name, spriteFrames[i]);
		}
	}

	/// <summary>
	/// A boy always plays "common_boy" and has his sprites swapped here. A girl plays a
	/// colour-specific animation and gets no sprite swap in this method.
	/// </summary>
	public void PlayCommonAnimation(SkinColour skinColour, Sex sex)
	{
		armature = GetComponentInChildren<Armature>();
		switch (sex) {
		case Sex.eBoy:
			armature.animator.Play("common_boy");
			string skinName = string.Empty;
			switch (skinColour) {
			case SkinColour.eYello:
				skinName = "yel";
				break;
			case SkinColour.eBlack:
				skinName = "bla";
				break;
			case SkinColour.eBrown:
				skinName = "bro";
				break;
			case SkinColour.eWhite:
				skinName = "wh";
				break;
			default:
				break;
			}
			ChangeSkin (skinName);
			break;
		case Sex.eGirl:
			switch (skinColour) {
			case SkinColour.eYello:
				armature.animator.Play("common_yel_girl");
				break;
			case SkinColour.eBlack:
				armature.animator.Play("common_bla_girl");
				break;
			case SkinColour.eBrown:
				armature.animator.Play("common_bro_girl");
				break;
			case SkinColour.eWhite:
				armature.animator.Play("common_wh_girl");
				break;
			default:
				break;
			}
			break;
		default:
			break;
		}
	}

	public void PlayCommonAnimation()
	{
		// Uses the sex and skin currently stored in `GameData`.
		PlayCommonAnimation (GameData.instance.skin, GameData.instance.sex);
	}
}
