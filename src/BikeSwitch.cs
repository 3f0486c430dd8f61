/*
 * Each drag event asks curveline whether the dragged sprite has reached the curve's end; once it
 * has, this plays the armature's "newAnimation", disables the drag component and plays the
 * "slider" sound.
 */
using UnityEngine;

public class BikeSwitch : MonoBehaviour {

    public CurveLine curveline;
    public SpriteDragInPolygon spriteDrag;




    public Bones2D.Armature armature;

    // Use this for initialization
    void Start () {
       
        spriteDrag.OnEndDragAction += this.OnEndDrag;
        spriteDrag.OnDragAction += this.OnDrag;
    }

    
    void Update () {
	}

    public  void OnEndDrag(SpriteDragInPolygon spriteDrag)
    {



    }

   
    public void OnDrag(SpriteDragInPolygon spriteDrag)
    {
        if (curveline.curveEnd(spriteDrag.gameObject.transform.position))
        {
            this.armature.animator.Play("newAnimation");
            spriteDrag.enabled = false;
            AudioPlayer.Instance.PlaySound("slider");
        }
    }
}
