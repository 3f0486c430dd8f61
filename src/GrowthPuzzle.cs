/*
 * Runs a drag-and-match puzzle over the people pieces. Start hooks each piece's child TriggerEvent
 * and shuffles the pieces' x positions. A correct trigger hit snaps the piece into place, locks it
 * and blinks it, then removes it from people. When people becomes empty, onGameEnd fires with this
 * transform.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using UnityEngine.Events;

public class GrowthPuzzle : MonoBehaviour {
    public Transform game;
    public Transform description;
    public List<GameObject> people;
    void Start () {
		for(int i = 0; i < people.Count; i ++)
        {
            var tran = people[i].transform;
            var te = tran.transform.GetComponentInChildren<TriggerEvent>();
            if(te != null)
            {
                te.onTriggerEnter2D = OnTriggerEventEnter;
                te.onTriggerExit2D = OnTriggerEventExit;
                te.onTriggerStay2D = OnTriggerEventStay;
            }
        }
        // Positions are read in shuffled order but written back in the original order, so each
        // piece takes some piece's x and keeps its own y and z. For example, A, B and C at x 1, 2
        // and 3, shuffled to C, A, B, end at x 3, 1 and 2.
        var randomlist = RandomSort(people);
        List<Vector3> pos = new List<Vector3>();
        for(int i = 0; i < randomlist.Count; i ++)
        {
            pos.Add(randomlist[i].transform.position);
        }
        for (int i = 0; i < pos.Count; i++)
        {
            people[i].transform.SetPosX(pos[i].x);
        }
    }
    public UnityAction<Transform> onGameEnd;

    void Update () {
		
	}

    void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter: " + other.name + ", te: " + te.name);
        if(other.transform.parent.name == te.transform.parent.name)
        {
            AudioPlayer.Instance.PlaySound("rightpuzzle");
            te.transform.parent.position = other.transform.parent.position;
            var tran = te.transform.parent;
            tran.GetComponentInParent<SpriteDrag>().enabled = false;
            tran.GetComponentInParent<BoxCollider2D>().enabled = false;
            var sq = DOTween.Sequence();
            sq.Append(tran.GetComponentInParent<SpriteRenderer>().DOFade(0, 0.1f));
            sq.Append(tran.GetComponentInParent<SpriteRenderer>().DOFade(1, 0.1f));
            // Fading out and back in takes 0.2 s, and three loops give a blink of about 0.6 s. The
            // piece leaves people only when the blink ends, so the end check sees the reduced
            // count.
            sq.SetLoops(3).OnComplete(() =>
            {
                people.Remove(te.transform.parent.gameObject);
                UIManager.instance.ShowParticle(this.transform, te.transform.parent.position, "Particle/Prefab/InLevel");
                if (people.Count <= 0)
                {
                    onGameEnd(this.transform);
                }
            });    
        }
        else
        {
            AudioPlayer.Instance.PlaySound("wrongpuzzle2");
        } 
    }
    void OnTriggerEventExit(TriggerEvent te, Collider2D other)
    {

    }
    void OnTriggerEventStay(TriggerEvent te, Collider2D other)
    {

    }

    List<T> RandomSort<T>(List<T> list)
    {
        // The seed comes only from the clock's millisecond (0 to 999, times 10). Each item is
        // inserted at a random index from 0 to the current length, which gives a shuffled copy and
        // leaves the input list as it was.
        System.Random ran = new System.Random(DateTime.Now.Millisecond * 10);
        List<T> newList = new List<T>();
        foreach (T item in list)
        {
            newList.Insert(ran.Next(newList.Count + 1), item);
        }
        return newList;
    }

    public void OnClickStart(SpriteTouch st) {
        description.gameObject.SetActive(false);
        game.gameObject.SetActive(true);
    }
}
