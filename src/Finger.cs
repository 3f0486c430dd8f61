/*
 * Runs a wound-care sequence with draggable tools: tap, cotton ball, ointment and band-aid.
 * Dragging a tool swaps in its in-use sprite, and dropping it restores the toolbar sprite through
 * ResetToolDisplay. Contact with the matching target starts a looping sound, and leaving it stops
 * the sound. While a tool stays on its target, OnTriggerEventStay advances the shared cutTime,
 * changes the target's alpha, and at a threshold sends the tool back and disables it. It then
 * unlocks gypsumTool at index 1, 2 or 3, resets cutTime and shows a progress mark. The band-aid
 * step raises onStepEnd.
 */
using UnityEngine;
using DG.Tweening;

public class Finger : MonoBehaviour {
	public GameObject       toolbar;
	public GameObject       gypsumToolbar;
	public Transform[]      gypsumTool;
	public UnityEngine.Events.UnityAction<Transform> onStepEnd;
	public Transform          statBar;
	/// <summary>
	/// cutTime is step progress shared by all steps. It rises by 0.1 per trigger-stay call and is
	/// zeroed when the tap, cotton or ointment step completes.
	/// </summary>
	private float           cutTime;

	void Start() {
		// Drag callbacks sit on the tools themselves and trigger callbacks on their children, so
		// the trigger handlers find the tool through te.transform.parent.
		EventUtil.Instance().AddSpriteDragAction(gypsumTool, Level.eInSelf, OnPreBeginDrag, OnBeginDrag, null, OnEndDrag);
		EventUtil.Instance().AddTriggerEvent(gypsumTool, Level.eInChild, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);
	}

	void Update() {
	}

	public void OnPreBeginDrag(SpriteDrag sd) {
		switch (sd.name) {
			case "Tool_tap":
				AudioPlayer.Instance.PlayMusic("water", 1f, true);
				// The tap also turns on its WaterSpray child and loops the water sound, which
				// OnEndDrag or step completion stops.
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/tap");
				sd.transform.Find ("WaterSpray").gameObject.SetActive(true);
				break;
			case "Tool_CottonBall":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/CottonBall");
				break;
			case "Tool_ointment":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/ointment1");
				break;
			case "Tool_band-aid":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/band-aid1");
				break;
			default:
				break;
		}
	}

	public void OnBeginDrag(SpriteDrag sd) {
	}

	public void OnEndDrag(SpriteDrag sd) {
		// Every drop restores the toolbar sprite wherever the tool was released, and only the tap
		// has a sound to stop.
		ResetToolDisplay(sd);
		switch (sd.name) {
			case "Tool_tap":
				AudioPlayer.Instance.StopMusicByPath("water");
				break;
			case "Tool_CottonBall":
				break;
			case "Tool_ointment":
				break;
			case "Tool_band-aid":
				break;
			default:
				break;
		}
	}

	void ResetToolDisplay(SpriteDrag sd) {
		switch (sd.name) {
			case "Tool_tap":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/ui/Tool_tap");
				sd.transform.Find ("WaterSpray").gameObject.SetActive(false);
				break;
			case "Tool_CottonBall":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/ui/Tool_CottonBall");
				break;
			case "Tool_ointment":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/ui/Tool_ointment");
				break;
			case "Tool_band-aid":
				sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/1/ui/Tool_band-aid");
				break;
			default:
				break;
		}
	}

	private void OnTriggerEventEnter(TriggerEvent te, Collider2D other) {
		// te belongs to a child of the tool, so the parent holds the tool name compared below.
		Transform toolTrans = te.transform.parent;
		Transform otherTrans = other.transform;
		Debug.Log("OnTriggerEventEnter: " + toolTrans.name + ", te: " + otherTrans.name);
		if (otherTrans.name == "swollen") {
			if (toolTrans.name == "Tool_tap") {// wound
			} else if (toolTrans.name == "Tool_CottonBall") {
				AudioPlayer.Instance.PlayMusic("cotton", 1f, true);
			}
		} else if (otherTrans.name == "ointment") {
			if (toolTrans.name == "Tool_ointment") {
				AudioPlayer.Instance.PlayMusic("ointment", 1f, true);
			}
		} else if (otherTrans.name == "band_aid") {
			if (toolTrans.name == "Tool_band-aid") {
				AudioPlayer.Instance.PlayMusic("bandaid", 1f, true);
			}
		}
	}

	private void OnTriggerEventExit(TriggerEvent te, Collider2D other) {
		Transform toolTrans = te.transform.parent;
		Transform otherTrans = other.transform;
		Debug.Log("OnTriggerEventExit: " + other.transform.parent.name + ", te: " + te.transform.parent.name);
		if (otherTrans.name == "swollen") {
			if (toolTrans.name == "Tool_tap") {// wound
			} else if (toolTrans.name == "Tool_CottonBall") {// wound
				AudioPlayer.Instance.StopMusicByPath("cotton");
			}
		} else if (otherTrans.name == "ointment") {
			if (toolTrans.name == "Tool_ointment") {
				AudioPlayer.Instance.StopMusicByPath("ointment");
			}
		} else if (otherTrans.name == "band_aid") {
			if (toolTrans.name == "Tool_band-aid") {
				AudioPlayer.Instance.StopMusicByPath("bandaid");
			}
		}
	}

	private void OnTriggerEventStay(TriggerEvent te, Collider2D other) {
		Transform toolTrans = te.transform.parent;
		Transform otherTrans = other.transform;

		if (otherTrans.name == "swollen") {
			cutTime += 0.1f;
			if (toolTrans.name == "Tool_tap") {// wound
				// Alpha falls 0.01 per unit of cutTime, so at the 50 threshold, about 500 stay
				// calls, it reaches 1 - 0.5 = 0.5.
				otherTrans.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1 - 0.01f * cutTime);
				if (cutTime >= 50f) {
					SpriteDrag sd = toolTrans.GetComponent<SpriteDrag>();
					ResetToolDisplay(sd);
					sd.BackPosition();
					sd.enabled = false;
					AudioPlayer.Instance.StopMusicByPath("water");
					// Unlocks the next tool, so each tool can only be dragged once the step before
					// it is done.
					gypsumTool[1].GetComponent<SpriteDrag>().enabled = true;
					cutTime = 0;
					statBar.Find("Stat1").gameObject.SetActive(true);
					toolTrans.Find("stat").gameObject.SetActive(true);
				}
			} else if (toolTrans.name == "Tool_CottonBall") {//cotton
				// Starts at half alpha and reaches zero at cutTime 10 (0.5 - 0.05 × 10), when the
				// swollen object is hidden.
				otherTrans.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.5f - 0.05f * cutTime);
				if (cutTime >= 10f) {
					otherTrans.gameObject.SetActive(false);
					SpriteDrag sd = toolTrans.GetComponent<SpriteDrag>();
					ResetToolDisplay(sd);
					sd.BackPosition();
					sd.enabled = false;
					gypsumTool[2].GetComponent<SpriteDrag>().enabled = true;
					cutTime = 0;
					statBar.Find("Stat2").gameObject.SetActive(true);
					toolTrans.Find("stat").gameObject.SetActive(true);
				}
			}
		} else if (otherTrans.name == "ointment") {//ointment
			cutTime += 0.1f;
			if (toolTrans.name == "Tool_ointment") {
				// Alpha rises 0.1 per unit and is full at cutTime 10. The collider is then
				// disabled so this target no longer produces trigger contacts.
				otherTrans.GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 0.1f * cutTime);
				if (cutTime >= 10f) {
					otherTrans.GetComponent<BoxCollider2D>().enabled = false;
					SpriteDrag sd = toolTrans.GetComponent<SpriteDrag>();
					ResetToolDisplay(sd);
					sd.BackPosition();
					sd.enabled = false;
					gypsumTool[3].GetComponent<SpriteDrag>().enabled = true;
					cutTime = 0;
					statBar.Find("Stat3").gameObject.SetActive(true);
					toolTrans.Find("stat").gameObject.SetActive(true);
				}
			}
		} else if (otherTrans.name == "band_aid") {//bandaid
			cutTime += 0.1f;
			// This step needs cutTime of only 1, about ten stay calls, and it reveals the band_aid
			// sprite instead of fading it.
			if (toolTrans.name == "Tool_band-aid" && cutTime >= 1f) {
				otherTrans.GetComponent<SpriteRenderer>().enabled = true;
				otherTrans.GetComponent<BoxCollider2D>().enabled = false;
				SpriteDrag sd = toolTrans.GetComponent<SpriteDrag>();
				ResetToolDisplay(sd);
				sd.BackPosition();
				sd.enabled = false;
				// Passes this transform so listeners can tell which stage finished.
				if (onStepEnd != null) {
					onStepEnd(this.transform);
				}
				statBar.Find("Stat4").gameObject.SetActive(true);
				toolTrans.Find("stat").gameObject.SetActive(true);
			}
		}
	}
}
