/*
 * Models one tappable cell that eats bacteria. GenerateBacterial repeatedly clones bacteriaPrefab,
 * trigger enter and exit track which bacteria are inside, and pressing the cell fades and destroys
 * those, adding one to eatBacteriaNumber each. After ten are eaten Died returns true, spawning
 * stops and touch is disabled. Counter reports how many remain.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;

public class WhiteBloodCell : MonoBehaviour {
	public Transform                button;
	public int                   	cellIndex = 1;
	private List<Transform>         bacteriaInCell;
	public int                      eatBacteriaNumber;
	private const int               maxEatBacteriaNumber = 10;
	public Transform                bacteriaPrefab;
	private List<Transform>         spawnedBacteria;
    /// <summary>
    /// Held in a field so the action can unschedule itself by the same reference.
    /// </summary>
    private UnityAction             genBacteriaAction;

	void Start () {
		spawnedBacteria = new List<Transform>();
		bacteriaInCell = new List<Transform>();
		EventUtil.Instance().AddTriggerEvent(
			GetComponent<TriggerEvent>(),
			OnTriggerEventEnter,
			null,
			OnTriggerEventExit
		);
	}

	void Update () {

	}

	public void OnSpriteTouchClick(SpriteTouch st) {
	}

	public void OnSpriteTouchDown(SpriteTouch st) {
		button.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/2/Btn"+cellIndex+"_pressed");
        // The sound and particle depend only on whether any bacterium is inside at the moment of
        // the press.
        if (bacteriaInCell.Count > 0)
        {
			AudioPlayer.Instance.PlaySound("correcthit", 1, 0);
			UIManager.instance.ShowParticle(transform, st.transform.position, "Particle/Prefab/InLevel");
		}
		else
		{
			AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1, 0);
        }

		foreach (var tf in bacteriaInCell) {
			tf.GetComponent<SpriteRenderer>().DOKill();
			// DOKill stops any earlier fade, such as one from trigger exit. List removal waits for
			// the fade's completion, so the list is not changed while this loop walks it.
			tf.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() => {
				bacteriaInCell.Remove(tf);
				spawnedBacteria.Remove(tf);
				DestroyImmediate(tf.gameObject);
				// The count can pass ten when several bacteria are inside at once: 9 eaten plus 3
				// inside gives 12, and Counter then returns -2.
				eatBacteriaNumber++;
				if (Died())
				{
                    GetComponent<SpriteTouch>().enabled = false;
                }
			});
		}
	}

	public bool Died() {
		return eatBacteriaNumber >= maxEatBacteriaNumber;
	}

	public void Clear () {
		for (int i = 0; i < spawnedBacteria.Count; i++) {
			if (spawnedBacteria[i] != null) {
				spawnedBacteria[i].gameObject.SetActive(false);
			}
		}
		spawnedBacteria.Clear();
	}

	public int Counter () {
		return maxEatBacteriaNumber - eatBacteriaNumber;
	}

	public void OnSpriteTouchUp(SpriteTouch st) {
		button.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/2/Btn"+cellIndex);
	}

	public void OnTriggerEventEnter(TriggerEvent te, Collider2D other) {
		bacteriaInCell.Add(other.transform);
	}

	public void OnTriggerEventExit(TriggerEvent te, Collider2D other) {
		bacteriaInCell.Remove(other.transform);
		// A bacterium leaving the cell fades out and is destroyed, so it can no longer be eaten.
		other.GetComponent<SpriteRenderer>().
			DOFade(0, 0.5f).OnComplete(()=> {
			DestroyImmediate(other.gameObject);
		});
	}

	public void GenerateBacterial(float delayTime, float loopTime) {
		genBacteriaAction = () => {
			Transform bacterium = GameObject.Instantiate(bacteriaPrefab.gameObject).transform;
			bacterium.parent = bacteriaPrefab.parent;
			bacterium.position = bacteriaPrefab.position;
			bacterium.gameObject.SetActive(true);
			spawnedBacteria.Add(bacterium);
			if (Died()) {
                ScheduleManager.UnSchedule(genBacteriaAction);
            }
		};

		// Runs repeatedly with delayTime and loopTime. Died is checked after each spawn, so the
		// call that sees the limit reached has already spawned one more.
		ScheduleManager.Schedule(genBacteriaAction, delayTime, true, loopTime);
	}
}
