/*
 * Runs a hand-bandaging sequence. Tapping the gauze icon shows the first gauze strip. Dragging a
 * strip's handle toward its end grows a mask that reveals the strip, and finishing one strip
 * activates the next. After the last gauze strip, the bandage colour choice is enabled; a chosen
 * colour swaps the bandage sprites and starts the bandage strips the same way. The last bandage
 * strip starts a 3-second clock, after which the scissors and cutting line appear. Holding the
 * scissors on the line resets nothing only while contact lasts; enough contact ends the step
 * through onHandHurtEnd, with gauzeIdx, bandageIdx and cutTime carrying progress between
 * callbacks.
 */
using UnityEngine;
using DG.Tweening;

/**
 * 虎爪伤包扎
 * 1、上方放不同的绷带，点击、拖动为手动包扎
 * 2、一会会有切割带出现，切掉，考试完成
 */
public class HandHurt : MonoBehaviour 
{
	/// <summary>
	/// Gauze strips, shown one at a time in array order; the icon tap shows gauze[0] and each
	/// finished strip activates the next one.
	/// </summary>
	public GameObject[] gauze;
	public GameObject gauzeTool;
	/// <summary>
	/// Enabled once the last gauze strip is finished, which opens the bandage colour choice.
	/// </summary>
	public SpriteTouch bandageSelect;
	public GameObject bandageToolbar;
	public GameObject toolbar;
	public GameObject[] bandage;
	public GameObject bandageTool;
	public GameObject clock;
	public GameObject clockHand;
	public GameObject cutTools;
	public GameObject cuttingLine;

	public UnityEngine.Events.UnityAction<Transform> onHandHurtEnd;

	/// <summary>
	/// Index of the strip currently in play; when it reaches the array length, that stage is
	/// complete.
	/// </summary>
	private int gauzeIdx;
	private int bandageIdx;
	/// <summary>
	/// Cut progress built up while the scissors stay on the cutting line; 10 completes the cut.
	/// </summary>
	private float cutTime;

	// Use this for initialization
	void Start ()
	{
		AddDragLineActions (gauze);
		AddDragLineActions (bandage);

		// Only the first TriggerEvent under the scissors gets the handlers; without one, the cut
		// can never complete.
		TriggerEvent te = cutTools.GetComponentInChildren<TriggerEvent>();
		if (te != null)
		{
			te.onTriggerEnter2D = OnTriggerEventEnter;
			te.onTriggerExit2D = OnTriggerEventExit;
			te.onTriggerStay2D = OnTriggerEventStay;	
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnBeginDrag(SpriteDragLine sd)
	{}

	public void OnDrag(SpriteDragLine sd)
	{
		switch(sd.gameObject.name)
		{
			case "gauze":
				Transform start = sd.transform.parent.Find ("start");
				Transform end = sd.transform.parent.Find ("end");
				// Fraction of the way from start to end along y, scaled to a mask height of 0 to
				// -2; with start at y 0, end at y 4 and the handle at 1, ratio is 0.25 and height
				// -0.5.
				float ratio = (sd.transform.position.y - start.position.y) / (end.position.y - start.position.y);
				sd.GetComponentInParent<SpriteMask2> ().maskSize.height = -2f * ratio;
				break;
			case "bandage":
				Transform bandageStart = sd.transform.parent.Find ("start");
				Transform bandageEnd = sd.transform.parent.Find ("end");
				float bandageRatio = (sd.transform.position.y - bandageStart.position.y) / (bandageEnd.position.y - bandageStart.position.y);
				sd.GetComponentInParent<SpriteMask2> ().maskSize.height = -2f * bandageRatio;
				break;
			default:
				break;
		}
	}

	public void OnEndDrag(SpriteDragLine sd)
	{
		switch(sd.gameObject.name)
		{
			case "gauze":
				// A release short of the end changes nothing here, so the partly revealed mask
				// stays as dragged.
				if (sd.LineEnd())
				{
					// Forces the full -2 height whatever the last drag ratio was.
					sd.GetComponentInParent<SpriteMask2>().maskSize.height = -2f;
					sd.gameObject.SetActive(false);
					sd.transform.parent.Find("line").gameObject.SetActive(false);
					
					gauzeIdx++;
					if (gauzeIdx < gauze.Length)
					{
						gauze[gauzeIdx].SetActive(true);
					}
					else
					{
						gauzeTool.transform.Find("stat").gameObject.SetActive(true);
						bandageSelect.enabled = true;
					}
				}
				break;
			case "bandage":
				if (sd.LineEnd())
				{
					sd.GetComponentInParent<SpriteMask2>().maskSize.height = -2f;
					sd.gameObject.SetActive(false);
					sd.transform.parent.Find("line").gameObject.SetActive(false);
					
					bandageIdx++;
					if (bandageIdx < bandage.Length)
					{
						bandage[bandageIdx].SetActive(true);
					}
					else
					{
						bandageTool.transform.Find("stat").gameObject.SetActive(true);
						
						AudioPlayer.Instance.PlayMusic("clock", 1, true);
						clock.SetActive(true);
						// A relative -1080 with FastBeyond360 gives three full clockwise turns in
						// 3 seconds; the shortest-path mode would not spin at all.
						clockHand.transform.DORotate(new Vector3(0, 0, -1080), 3, RotateMode.FastBeyond360)
							 .SetRelative(true)
							 .OnComplete(delegate()
							 {
								 AudioPlayer.Instance.StopMusicByPath("clock");
								 clock.SetActive(false);
									
								 cutTools.GetComponent<SpriteDrag>().enabled = true;
								 cuttingLine.SetActive(true);
							 }
						 );
					}
				}
				break;
			default:
				break;
		}
	}

	private void ShowBandage(string color)
	{
		bandageTool.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/UI/Tool_bandage_circle_"+color);

		// Sprite numbers start at 1, so bandage[0] loads bandage_<color>_1.
		for (int i = 0; i < bandage.Length; i++)
		{
			bandage[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/hand/bandage_"+color+"_"+(i+1));
			bandage[i].transform.Find("bandage").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level3/hand/bandage_circle_"+color);
		}
	}

	public void OnSingleTouch(SpriteTouch st)
	{
		switch(st.name)
		{
			case "gauze_circle":
				gauze[0].SetActive(true);
					
				st.enabled = false;
				break;
			case "bandage_circle_green":
				bandageToolbar.SetActive(true);
				st.enabled = false;
				// The main toolbar slides down to y -6 over 0.5 s, and only then does the bandage
				// toolbar rise to 0; the colour cases reverse this swap.
				toolbar.transform.DOMoveY (-6f, 0.5f)
					.OnComplete (() => bandageToolbar.transform.DOMoveY (0f, 0.5f));
				break;
			case "greenBandage":
				ShowBandage("green");
				bandage[0].SetActive(true);

				bandageToolbar.transform.DOMoveY (-6f, 0.5f)
					.OnComplete (() => toolbar.transform.DOMoveY (0f, 0.5f));
				break;
			case "orangeBandage":
				ShowBandage("orange");
				bandage[0].SetActive(true);

				bandageToolbar.transform.DOMoveY (-6f, 0.5f)
					.OnComplete (() => toolbar.transform.DOMoveY (0f, 0.5f));
				break;
			case "violetBandage":
				ShowBandage("violet");
				bandage[0].SetActive(true);

				bandageToolbar.transform.DOMoveY (-6f, 0.5f)
					.OnComplete (() => toolbar.transform.DOMoveY (0f, 0.5f));
				break;
			default:
				break;
		}
	}

	// 碰撞开始
	void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerEnter2D: "+other.name);
		
		switch(other.tag)
		{
			case "HandGauze":
				break;
			default:
				break;
		}

		if (other.name == "cuttingLine")
		{
			AudioPlayer.Instance.PlaySound("bandage_cut");
		}
	}

	// 碰撞停止
	void OnTriggerEventExit(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerExit");
		
		switch(other.tag)
		{
			case "HandGauze":
				AudioPlayer.Instance.StopSound("bandage_cut");
				break;
			default:
				break;
		}
		// Leaving the line loses the cut so far, so the scissors must stay on it the whole time.
		if (other.name == "cuttingLine")
			cutTime = 0;
	}

	// 碰撞
	void OnTriggerEventStay(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerStay");
		if (other.name == "cuttingLine")
		{
			// Progress grows per stay callback, not per second; with the reset on exit, about 100
			// uninterrupted callbacks reach 10.
			cutTime += 0.1f;
			if (cutTime >= 10)
			{
				// Returns the scissors, locks them and hides the line, which ends the overlap that
				// drives this counter.
				cutTools.GetComponent<SpriteDrag>().BackPosition();
				cutTools.GetComponent<SpriteDrag>().enabled = false;
				cuttingLine.SetActive(false);
				cutTools.transform.Find ("stat").gameObject.SetActive(true);

				ScheduleManager.Schedule (
					() => {
					if (onHandHurtEnd != null)
						onHandHurtEnd.Invoke (this.transform);
				}, 1, false, 1);
			}
		}
	}

	private void AddDragLineActions(GameObject[] strips)
	{
		for (int i = 0; i < strips.Length; i++)
		{
			// Passing true also finds drag lines under inactive strips, since later strips are
			// only activated as earlier ones finish.
			var dragLine = strips[i].GetComponentInChildren<SpriteDragLine>(true);
			if (dragLine == null)
				continue;
			
			dragLine.OnBeginDragAction += OnBeginDrag;
			dragLine.OnDragAction += OnDrag;
			dragLine.OnEndDragAction += OnEndDrag;
		}
	}

	void OnDestroy()
	{
		// Detaches the drag handlers from each gauze strip's drag line.
		for (int i = 0; i < gauze.Length; i++)
		{
			var dragLine = gauze[i].GetComponentInChildren<SpriteDragLine>();
			if (dragLine == null)
				continue;

			dragLine.OnBeginDragAction -= OnBeginDrag;
			dragLine.OnDragAction -= OnDrag;
			dragLine.OnEndDragAction -= OnEndDrag;
		}
	}
}
