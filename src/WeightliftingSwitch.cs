/*
 * When a drag reaches the curve's end, plays a sound, disables the drag, and bobs the
 * weightlifting transform down to local y 0 and back three times before telling the mini-game it
 * has finished. miniGame is set by MiniGame.Start.
 */
using DG.Tweening;
using UnityEngine;

public class WeightliftingSwitch : MonoBehaviour {

    public CurveLine curveline;
    public SpriteDragInPolygon spriteDrag;

    public Transform weightlifting;

    public Muscle.MiniGame miniGame;

    // Use this for initialization
    void Start () {
       
        spriteDrag.OnEndDragAction += this.OnEndDrag;
        spriteDrag.OnDragAction += this.OnDrag;
    }

   
    void Update () {

	}

    public void OnDrag(SpriteDragInPolygon spriteDrag)
    {


        if (curveline.curveEnd(spriteDrag.gameObject.transform.position))
        {
            AudioPlayer.Instance.PlaySound("slider");
            spriteDrag.enabled = false;


            // The starting local position is captured before tweening so each loop returns to it;
            // each loop takes 1.5 s, 4.5 s in all.
            var pos = weightlifting.transform.localPosition;
            var seq = DOTween.Sequence();
            seq.Append(weightlifting.DOLocalMoveY(0f, 1.0f));
            seq.Append(weightlifting.DOLocalMoveY(pos.y, 0.5f));
            seq.SetLoops(3).OnComplete(

                () =>
                {
                    miniGame.OnWeightliftingEnd();
                }
                );
        }
    }

    public  void OnEndDrag(SpriteDragInPolygon spriteDrag)
    {

        if (curveline.curveEnd(spriteDrag.gameObject.transform.position))
        {
            
        }

    }


}
