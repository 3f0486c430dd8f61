/*
 * Specialises the shared splicing puzzle for level 9 by choosing assets from the player's sex
 * stored in GameData. Start runs the base Start first and then sets the body outline sprite. The
 * overrides give the base class its piece list, resource folder, tool icons and drag scale.
 */
using UnityEngine;

namespace EndocrineSystem
{
	public class SplicingUI : SplicingUIBase {

        //-------------------------------------

        public Transform body;


        //-------------------------------------
	    protected new void  Start()
	    {
	        base.Start();

	        if (GameData.instance.sex == Sex.eBoy)
	        {
	            body.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level9/Image/Splicing/cucoloris_boy"); 
	        }
	        else if (GameData.instance.sex == Sex.eGirl)
	        {
	            body.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level9/Image/Splicing/cucoloris_girl"); 
	        }
	    }
	    
	    protected override string[] GetPuzzleNames()
	    {
	        if (GameData.instance.sex == Sex.eBoy)
	        {
	            return new string[] { "AdrenalGland", "pancreas", "PituitaryGland", "testis", "ThymusGland", "ThyroidGland" };
	        }
	        else if (GameData.instance.sex == Sex.eGirl)
	        {
	            return new string[] { "AdrenalGland", "ovary", "pancreas", "PituitaryGland", "ThymusGland", "ThyroidGland" };
	        }
	        // Any sex other than boy or girl gets no piece list.
	        return null;
	    }
	    
	    protected override string GetLevelFolderName()
	    {
	        return "Level9";
	    }
	    
	    protected override Sprite GetIconSprite(int idx)
	    {
	        string levelName = GetLevelFolderName();
	        // GetLevelFolderName here always returns "Level9", so this branch only matters for a
	        // further override.
	        if (levelName == null)
	        {
	            return null;
	        }
	        
	        string path = levelName + "/UI/Splicing/Tool_";
	        
	        // An entry of "ovary" gives the path "Level9/UI/Splicing/Tool_ovary".
	        path += bodyDepartment[idx];
	        return Resources.Load<Sprite>(path);
	    }

        protected override float GetDragScale()
        {
            // Drags follow the x scale of the Game/Splicing object, which must exist for Find to
            // return it.
            return GameObject.Find("Game/Splicing").transform.localScale.x;
        }
	}
}
