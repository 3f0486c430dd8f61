/*
 * Plays one of two skeletal level-up animations, chosen by level number, and returns to the game
 * select scene when either finishes. Show must run first: it finds both armatures, hooks their end
 * events, picks which one is visible, and sets the intestines slot's display index. Update then
 * writes that stored index back to the slot every frame.
 */
using UnityEngine;
using DG.Tweening;
using Bones2D;

public class LevelUp : MonoBehaviour
{
	private Transform muscleArmature;
	private Transform normalArmature;
	private int slotIndex;

	void Start()
	{
	}
	/// <summary>
	/// Writes slotIndex back every frame, so the intestines display chosen in Show stays in place
	/// while the armature plays.
	/// </summary>
	void Update()
	{
		normalArmature.Find("slots/intestines").GetComponent<Slot>().displayIndex = slotIndex;
	}

	/// <summary>
	/// Both armatures' end events lead here, so whichever one was shown ends the level-up screen.
	/// </summary>
	public void OnAnimationEnd(AnimationEvent ae)
	{
		UIManager.instance.BackGameSelectScene();
	}
	/// <summary>
	/// Hides both armatures and then enables the one the level calls for; any level outside 1 to 10
	/// leaves both hidden.
	/// </summary>
	public void Show(int level)
	{
		muscleArmature = transform.Find("ArmatureLevelUpMuscle");
		normalArmature = transform.Find("ArmatureLevelUpNormal");
		AnimationEventUtil muscleAEU = muscleArmature.GetComponent<AnimationEventUtil>();
		muscleAEU.onAnimationEnd += OnAnimationEnd;
		AnimationEventUtil normalAEU = normalArmature.GetComponent<AnimationEventUtil>();
		normalAEU.onAnimationEnd += OnAnimationEnd;
		

		muscleArmature.gameObject.SetActive(false);
		normalArmature.gameObject.SetActive(false);
		// Captures the slot's current index first, so levels that don't set their own keep it
		// rather than having Update overwrite it.
		slotIndex = normalArmature.Find("slots/intestines").GetComponent<Slot>().displayIndex;
		switch (level)
		{
			case 1:
				muscleArmature.gameObject.SetActive(true);
				muscleArmature.GetComponent<Armature>().animator.Play("newAnimation");
				break;
			case 2:
				muscleArmature.gameObject.SetActive(true);
				muscleArmature.GetComponent<Armature>().animator.Play("newAnimation");
				break;
			case 3:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("skeleton");
				break;
			case 4:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("other");
				break;
			case 5:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("other");
				// Levels 5, 7 and 9 share the "other" clip and differ only by intestines display
				// index (4, 2, 1).
				normalArmature.Find("slots/intestines").GetComponent<Slot>().displayIndex = 4;
				slotIndex = 4;
				break;
			case 6:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("heart");
				break;
			case 7:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("other");
				normalArmature.Find("slots/intestines").GetComponent<Slot>().displayIndex = 2;
				slotIndex = 2;
				break;
			case 8:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("kidney");
				break;
			case 9:
				normalArmature.gameObject.SetActive(true);
				normalArmature.GetComponent<Armature>().animator.Play("other");
				normalArmature.Find("slots/intestines").GetComponent<Slot>().displayIndex = 1;
				slotIndex = 1;
				break;
			// Level 10 plays no clip; UpdateSlot is called so the new display index 3 is applied
			// right away.
			case 10:
				normalArmature.gameObject.SetActive(true);
				normalArmature.Find("slots/intestines").GetComponent<Slot>().displayIndex = 3;
				normalArmature.Find("slots/intestines").GetComponent<Slot>().UpdateSlot();
				slotIndex = 3;
				break;
			default:
				break;
		}
	}
}
