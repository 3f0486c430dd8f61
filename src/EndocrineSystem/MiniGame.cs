/*
 * Sequences the endocrine mini game: junk food, then insulin, then weighing, with a growth puzzle
 * as another ending. Start subscribes to the step and end events of the four components and picks
 * which panel is shown. OnStepEnd tells the two step sources apart by the sender's object name
 * and, after a particle, swaps the finished object for the next one. Either ending event calls
 * OnGameEnd, which asks the object named "Game" to level up.
 */
using UnityEngine;

namespace EndocrineSystem
{
	public class MiniGame : MonoBehaviour {

	    //---------------------------------
	    
	    public Weighing weighing;
	    public Insulin insulin;
	    public JunkFood junkFood;
		public GrowthPuzzle growthPuzzle;
	    //---------------------------------

	    void Start ()
	    {
	        junkFood.onStepEnd += OnStepEnd;
	        insulin.onStepEnd += OnStepEnd;
	        weighing.onGameEnd += OnGameEnd;
			growthPuzzle.onGameEnd += OnGameEnd;

	        // branch is always 0 here, so the growth puzzle is shown and the insulin branch never
	        // runs.
	        int branch = 0;
	        if (branch == 0)
	        {
				// Toggles the parents of the two objects, so their whole panels appear or hide
				// together.
				growthPuzzle.transform.parent.gameObject.SetActive(true);
					insulin.transform.parent.gameObject.SetActive (false);
	        }
	        else
	        {
				growthPuzzle.transform.parent.gameObject.SetActive(false);
					insulin.transform.parent.gameObject.SetActive (true);
	        }
	    }
	    
	    void Update ()
	    {
	    
	    }

	    public void OnStepEnd(Transform transform)
	    {
	        // Names are matched exactly, and a sender with any other name is ignored.
	        if (transform.name == "junk_food")
	        {
	            UIManager.instance.ShowParticle(this.transform, Vector3.zero, "Particle/Prefab/InLevel");
	            ScheduleManager.Schedule(() =>
	                {
	                    junkFood.gameObject.SetActive(false);
	                    insulin.gameObject.SetActive(true);
	                }, 5, false, 1f);
	        }
	        else if (transform.name == "insulin")
	        {
	            UIManager.instance.ShowParticle(this.transform, Vector3.zero, "Particle/Prefab/InLevel");
	            ScheduleManager.Schedule(() =>
	                {
	                    insulin.gameObject.SetActive(false);
	                    weighing.gameObject.SetActive(true);
	                }, 5, false, 1f);
	        }
	    }

	    public void OnGameEnd(Transform transform)
	    {
	        // GameObject.Find returns null when no active object has this name.
	        GameObject game = GameObject.Find("Game");
	        // SendMessage calls a method named LevelUp on each script attached to the Game object.
	        game.SendMessage("LevelUp");
	    }
	}
}
