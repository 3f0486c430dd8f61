/*
 * Runs one of two games under this object, chosen at random in Start: BloodOxygen, or ECG, where
 * the Electrocardiograph step leads into the ElectrocardiogramPuzzle. BloodOxygen and the puzzle
 * both end in OnGameEnd, which sends LevelUp to the object named Game.
 */
using UnityEngine;

namespace BloodCirculation
{
    public class MiniGame : MonoBehaviour
    {
        Transform bloodOxygen;
        Transform eCG;
        // Use this for initialization
        void Start()
        {
            bloodOxygen = transform.Find("BloodOxygen");

            BloodOxygen bo = bloodOxygen.GetComponent<BloodOxygen>();

            bo.onGameEnd += OnGameEnd;

            eCG = transform.Find("ECG");

            Electrocardiograph ecg = eCG.Find("Electrocardiograph").GetComponent<Electrocardiograph>();
            ecg.onStepEnd += OnStepEnd;

            ElectrocardiogramPuzzle puzzle = eCG.Find("ElectrocardiogramPuzzle").GetComponent<ElectrocardiogramPuzzle>();

            puzzle.onGameEnd += OnGameEnd;

            // Integer Random.Range excludes 10, so it yields 1 to 9. The four even values give 0
            // and show ECG, and the five odd values give 1 and show blood oxygen.
            int idx = Random.Range(1, 10) % 2;
            if(idx ==0)
            {
                bloodOxygen.gameObject.SetActive(false);
                eCG.gameObject.SetActive(true);
            }
            else
            {
                bloodOxygen.gameObject.SetActive(true);
                eCG.gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnGameEnd(Transform transform)
        {
            GameObject game = GameObject.Find("Game");             
            game.SendMessage("LevelUp");
        }

        public void OnStepEnd(Transform transform)
        {
            // The parameter named transform hides the component's own property, so this.transform
            // is needed to place the particle on this object. After a delay of 5, the stage
            // switches from the electrocardiograph to the puzzle.
            UIManager.instance.ShowParticle(this.transform, Vector3.zero, "Particle/Prefab/InLevel");
            ScheduleManager.Schedule(() =>
            {
                eCG.Find("Electrocardiograph").gameObject.SetActive(false);
                eCG.Find("ElectrocardiogramPuzzle").gameObject.SetActive(true);
            }, 5f);
        }
    }


}
