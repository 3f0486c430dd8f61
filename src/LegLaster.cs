/*
 * Runs a leg plaster step. Tapping the gypsum icon swaps the main toolbar for the gypsum toolbar.
 * Dragging a gypsum tool loads sprites named after that tool. When its child trigger meets an
 * object whose parent is named "gypsum", the tool glides there, the cast is shown, a clock runs,
 * the toolbars swap back, and the scissors and cutting line become active. Keeping the scissors on
 * the line until cutTime reaches 10 ends the step through onLegLasterEnd; Start registers every
 * handler through EventUtil.
 */
using UnityEngine;
using DG.Tweening;

/**
 * 羚羊小兄弟 裹石膏
 * 1、点击底部面板中的石膏，然后点击红色变绿，点击石膏上架颜色范围内有闪，
 * 然后拖动石膏盖到腿部红色区域，匹配放置后，折叠风，显示石膏固定中动效，固定好，第三步就完成
 * 2、会有剪子剪石膏显示，剪切点会有一道闪光，只有点击上去静止5秒才能剪开，进入下一步。
 * 和第一步一样，用的寸子也要有对应的颜色。
 */
public class LegLaster : MonoBehaviour
{
	public Transform gypsum;
	public GameObject toolbar;
	public Transform gypsumInToolbar;
	public GameObject gypsumToolbar;
	public Transform[] gypsumTool;
	public GameObject clock;
	public GameObject clockHand;
	public Transform cutTools;
	public Transform cuttingLine;

	public UnityEngine.Events.UnityAction<Transform> onLegLasterEnd;

	/// <summary>
	/// Shared by the stay and exit handlers: stay adds to it, and leaving the line sets it back to
	/// 0.
	/// </summary>
	private float cutTime;

	// Use this for initialization
	void Start ()
	{
		EventUtil.Instance().AddSpriteDragAction(gypsumTool, Level.eInSelf, OnPreBeginDrag, OnBeginDrag, null, OnEndDrag);
		EventUtil.Instance().AddTriggerEvent(gypsumTool, Level.eInChild, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);	
		EventUtil.Instance().AddTriggerEvent(cutTools, Level.eInChild, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);	
	}
	
	// Update is called once per frame
	void Update ()
	{}

	public void OnSingleTouch(SpriteTouch st)
	{
		switch(st.name)
		{
			case "gypsum":
				gypsumToolbar.SetActive(true);
				st.enabled = false;

				toolbar.transform.DOMoveY (-6f, 0.5f)
					.OnComplete (() => gypsumToolbar.transform.DOMoveY (0f, 0.5f));
				break;
			default:
				break;
		}
	}

	public void OnPreBeginDrag(SpriteDrag sd)
	{
		// Sprite paths are built from the dragged tool's name, so each tool shows its own variant
		// on the leg, on the cast and in the toolbar.
		sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/leg_plaster/gypsum_"+sd.name);
		gypsum.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/leg_plaster/gypsum_"+sd.name);
		gypsumInToolbar.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/UI/Tool_gypsum_"+sd.name);
	}

	public void OnBeginDrag(SpriteDrag sd)
	{
	}

	public void OnEndDrag(SpriteDrag sd)
	{
		// Restores the toolbar icon sprite once the drag ends.
		sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/UI/Tool_gypsum_"+sd.name);
	}

	// 碰撞开始
	void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
	{
		// Both sides are taken at parent level here, so matching uses the parent names of the
		// trigger and the other collider.
		Transform self = te.transform.parent;
		Transform target = other.transform.parent;

		Debug.Log("OnTriggerEventEnter: "+self.name+", te: "+target.name);
		AudioPlayer.Instance.PlaySound("bandage_cut");
		
		// 石膏
		if (target.name == "gypsum")
		{
			// The chain runs move 0.5 s, clock 3 s, gypsum toolbar out 0.5 s, main toolbar in 0.5
			// s, so the cutting line appears about 4.5 s after contact.
			self.DOMove(target.position, 0.5f)
				.OnComplete(delegate()
				{
					other.transform.GetComponentInParent<SpriteRenderer>().enabled = true;
					self.gameObject.SetActive(false);
					clock.SetActive(true);
					AudioPlayer.Instance.PlayMusic("clock", 1, true);
					
					clockHand.transform.DORotate(new Vector3(0, 0, -1080), 3, RotateMode.FastBeyond360)
						.SetRelative(true)
						.OnComplete(delegate()
						{
							AudioPlayer.Instance.StopMusicByPath("clock");
							clock.SetActive(false);
						
							gypsumToolbar.transform.DOMoveY (-6f, 0.5f)
								.OnComplete (() =>
								{
									toolbar.transform.DOMoveY (0f, 0.5f)
									.OnComplete (() =>
									{
										gypsumInToolbar.Find ("stat").gameObject.SetActive(true);
										cuttingLine.gameObject.SetActive (true);
										cutTools.GetComponent<SpriteDrag>().enabled = true;
										other.gameObject.SetActive (false);
									});
								});
						}
					);
				});
				
			// Runs at once, before the tweens, which stops this tool and every gypsum tool from
			// being dragged while the sequence plays.
			te.GetComponentInParent<SpriteDrag>().enabled = false;
			te.GetComponentInParent<BoxCollider2D>().enabled = false;
			EventUtil.Instance().EnableSpriteDrag(gypsumTool, false, Level.eInSelf);
		}

		// 剪
		if (self.name == "leg" && target.name == "cuttingLine")
		{
			AudioPlayer.Instance.PlaySound("bandage_cut");
		}
	}

	// 碰撞停止
	void OnTriggerEventExit(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerEventExit: "+other.transform.parent.name+", te: "+te.transform.parent.name);
		
		AudioPlayer.Instance.StopSound("bandage_cut");
		// Leaving the line loses the cut so far, so the scissors must stay on it the whole time.
		if (other.transform.name == "cuttingLine")
			cutTime = 0;
	}

	// 碰撞
	void OnTriggerEventStay(TriggerEvent te, Collider2D other)
	{
		Transform self = te.transform.parent;
		// Unlike the enter handler, the target here is the collider's own transform, so the
		// cutting line's own name is what counts.
		Transform target = other.transform;

		if (target.name == "cuttingLine")
		{
			cutTime += 0.1f;
			// Same rule as the hand step: about 100 uninterrupted stay callbacks at 0.1 each reach
			// 10.
			if (cutTime >= 10)
			{
				cutTools.GetComponent<SpriteDrag>().BackPosition();
				cutTools.GetComponent<SpriteDrag>().enabled = false;
				cuttingLine.gameObject.SetActive(false);
				cutTools.transform.Find("stat").gameObject.SetActive(true);

				ScheduleManager.Schedule (
					() => {
					if (onLegLasterEnd != null)
						onLegLasterEnd.Invoke (this.transform);
				}, 1, false, 1);
			}
		}
	}
}
