/*
 * Starts three white blood cells spawning bacteria with different start delays and intervals. Each
 * frame it copies every cell's remaining count into the label at the same index, hides the
 * bacteria of cells that have finished, and calls onGameEnd once all cells are done.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class BacterialInvasion : MonoBehaviour {
	public Transform                ui;
	public List<Transform>          bacteriaPrefab;
	public List<Transform>			eatNumber;
	public List<WhiteBloodCell>					wbc;
	public UnityAction<Transform> onStepEnd;
	public UnityAction<Transform>	onGameEnd;
	private bool 					gameEnd;

	void Start () {
		// Each call passes a delay and a repeat interval to that cell's spawn schedule, and the
		// three calls need at least three entries in wbc.
		wbc[0].GenerateBacterial(3, 3.6f);
		wbc[1].GenerateBacterial(2, 2.8f);
		wbc[2].GenerateBacterial(1, 4.2f);
	}
	
	void Update () {
		bool isFinish = true;
		for (int i = 0; i < wbc.Count; i++) {
			eatNumber[i].Find("Number").GetComponent<Text>().text = wbc[i].Counter().ToString();
			if (!wbc[i].Died()) {
				isFinish = false;
			} else {
				wbc[i].Clear();
			}
		}
		// gameEnd latches, so onGameEnd fires once even though Update keeps finding every cell
		// finished.
		if (isFinish && onGameEnd != null && !gameEnd) {
			gameEnd = true;
			onGameEnd(this.transform);
		}
	}
}
