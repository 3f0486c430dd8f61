/*
 * Runs a bone-fitting puzzle. Every bone's child TriggerEvent is wired to the handlers, and
 * puzzleBone starts with all the bones. When a bone's trigger meets a collider whose parent has
 * the same name as the bone, the bone snaps to that spot, stops being draggable and leaves the
 * list. After a short blink, onLegPuzzleEnd fires if no bones remain.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;

/**
 * 暴龙腿拼装
 * 1、点击底部栏中骨头，骨头会有一个放大的效果提示孩子
 * 2、同一骨头的模型一个会在身体下半部分显示红色，一个会在上半部分显示红色
 * 3、孩子拖动骨头会发现有个位置刚好，松手骨头就贴到合适的位置。当放置错误时，
 * 玩家松手，骨头的位置会滑回底部。
 * 4、当下半身骨头装好后，头的区域会高亮自动显示出需要的骨头
 */
public class LegPuzzle : MonoBehaviour
{
	public GameObject[] bone;

	/// <summary>
	/// Bones still to be placed; empty means the puzzle is solved.
	/// </summary>
	private List<Transform> puzzleBone;

	public UnityEngine.Events.UnityAction<Transform> onLegPuzzleEnd;

	// Use this for initialization
	void Start ()
	{
		puzzleBone = new List<Transform> ();
		
		for (int i = 0; i < bone.Length; i++)
		{
			puzzleBone.Add (bone [i].transform);
		}
		
		for (int i = 0; i < bone.Length; i++)
		{
			TriggerEvent te = bone[i].GetComponentInChildren<TriggerEvent>();
			if (te != null)
			{
				te.onTriggerEnter2D = OnTriggerEventEnter;
				te.onTriggerExit2D = OnTriggerEventExit;
				te.onTriggerStay2D = OnTriggerEventStay;	
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{}

	// 碰撞开始
	void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerEventEnter: "+other.name+", te: "+te.name);
		
		// 骨头
		if (other.transform.parent.name == te.transform.parent.name)
		{
			puzzleBone.Remove (te.transform.parent);
			
			AudioPlayer.Instance.PlaySound("rightpuzzle");
			te.transform.parent.position = other.transform.parent.position;
			te.GetComponentInParent<SpriteDrag>().enabled = false;
			te.GetComponentInParent<BoxCollider2D>().enabled = false;

			Sequence q = DOTween.Sequence ();
			q.Append (te.GetComponentInParent<SpriteRenderer>().DOFade (0, 0.1f));
			q.Append (te.GetComponentInParent<SpriteRenderer>().DOFade (1, 0.1f));
			// Fade out and in over 0.2 s, looped three times, so 0.6 s; the end check waits for
			// the last bone's blink to finish.
			q.SetLoops (3)
				.OnComplete (() => 
				{
					if (puzzleBone.Count <= 0 && onLegPuzzleEnd != null)
						onLegPuzzleEnd.Invoke (this.transform);
	 			});
		} 
	}

	// 碰撞停止
	void OnTriggerEventExit(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerExit");
	}

	// 碰撞
	void OnTriggerEventStay(TriggerEvent te, Collider2D other)
	{
		Debug.Log("OnTriggerEventEnter: "+other.transform.parent.name+", te: "+te.transform.parent.name);
	}
}
