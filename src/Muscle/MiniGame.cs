/*
 * Runs three drag mini-games in turn under this object: Dumbbell, then Weightlifting, then Bike.
 * Dumbbell and Bike report through their armatures' animation-end events. After three
 * "newAnimation" endings the active game is frozen; Dumbbell then hands over to Weightlifting,
 * while Bike sends LevelUp to the "Game" object. Weightlifting instead calls OnWeightliftingEnd,
 * which switches to Bike.
 */
using UnityEngine;

namespace Muscle
{
    public class MiniGame : MonoBehaviour
    {
        Transform bikeGame;
        Transform weightGame;
        Transform dumbbellGame;


        void Start()
        {

            bikeGame = transform.Find("Bike");
            weightGame = transform.Find("Weightlifting");
            dumbbellGame = transform.Find("Dumbbell");

            var bikeEvents = bikeGame.transform.Find("Armature").GetComponent<AnimationEventUtil>();
            bikeEvents.onAnimationEnd += this.OnAnimationEnd;

            var dumbbellEvents = dumbbellGame.transform.Find("Armature").GetComponent<AnimationEventUtil>();
            dumbbellEvents.onAnimationEnd += this.OnAnimationEnd;

            // Weightlifting has no armature subscription; its switch is given this object so it
            // can call OnWeightliftingEnd when its tween finishes.
            weightGame.Find("switch").GetComponent<WeightliftingSwitch>().miniGame = this;

            // Only Dumbbell starts active; the other two are turned on by the scheduled callbacks
            // below.
            dumbbellGame.gameObject.SetActive(true);
            bikeGame.gameObject.SetActive(false);
            weightGame.gameObject.SetActive(false);

        }

        /// <summary>
        /// Counts "newAnimation" endings for whichever game is active; Dumbbell and Bike share it,
        /// and it resets to 0 on every third ending.
        /// </summary>
        int animationNumber = 0;

        void Update()
        {

        }


        public void OnAnimationEnd(AnimationEvent ae)
        {
            switch (ae.stringParameter)
            {
                case "newAnimation":

                    animationNumber++;
                    // Example: the third ending takes the count from 2 to 3, so the game advances
                    // and counting restarts at 0.
                    if (animationNumber >= 3)
                    {
                        animationNumber = 0;

                        if (dumbbellGame.gameObject.activeSelf)
                        {
                            this.dumbbellGame.GetComponentInChildren<Bones2D.Armature>().animator.speed = 0f;

                            UIManager.instance.ShowParticle(base.transform, Vector3.zero, "Particle/Prefab/InLevel");
                            ScheduleManager.Schedule(() =>
                            {
                                weightGame.gameObject.SetActive(true);
                                dumbbellGame.gameObject.SetActive(false);
                            }, UIManager.PeriodUpTime, false, 1.0f);


                        }
                        else if (bikeGame.gameObject.activeSelf)
                        {
                            this.bikeGame.GetComponentInChildren<Bones2D.Armature>().animator.speed = 0f;


                            var gameObj = GameObject.Find("Game");
                            gameObj.SendMessage("LevelUp");

                        }
                        

                    }
                    break;
            }
        }




        public void OnWeightliftingEnd()
        {
            UIManager.instance.ShowParticle(base.transform, Vector3.zero, "Particle/Prefab/InLevel");
            ScheduleManager.Schedule(() =>
            {
                weightGame.gameObject.SetActive(false);
                bikeGame.gameObject.SetActive(true);
            }, UIManager.PeriodUpTime, false, 1.0f);

        }
    }

}
