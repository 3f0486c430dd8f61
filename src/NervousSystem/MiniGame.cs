/*
 * Sequences two games under this object. Start subscribes to the sensory step end and the mood
 * game end. StartSensoryGame and StartMoodGame swap a description child for its game child. After
 * the sensory game, OnStepEnd plays a particle and, after a delay of 5, switches to mood. When
 * mood ends, OnGameEnd sends LevelUp to the object named Game.
 */
using UnityEngine;

namespace NervousSystem
{
    public class MiniGame : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            Mood mood = transform.Find("mood").GetComponent<Mood>();
            mood.onGameEnd += OnGameEnd;

            Sensory sensory = transform.Find("sensory").GetComponent<Sensory>();
            sensory.onStepEnd += OnStepEnd;
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void StartSensoryGame(SpriteTouch st)
        {
            transform.Find("sensory/description").gameObject.SetActive(false);
            transform.Find("sensory/game").gameObject.SetActive(true);
        }

        /// <summary>
        /// Turns off the whole sensory branch and shows mood with its description, but not the game
        /// yet.
        /// </summary>
        public void ShowMoodDescript()
        {
            transform.Find("sensory").gameObject.SetActive(false);
            transform.Find("mood").gameObject.SetActive(true);
            transform.Find("mood/description").gameObject.SetActive(true);
        }

        public void StartMoodGame(SpriteTouch st)
        {
            transform.Find("mood/description").gameObject.SetActive(false);
            transform.Find("mood/game").gameObject.SetActive(true);
        }
        public void OnGameEnd(Transform transform)
        {
            GameObject game = GameObject.Find("Game");
            game.SendMessage("LevelUp");
        }

        public void OnStepEnd(Transform transform)
        {
            //舞台特效动画
            UIManager.instance.ShowParticle(this.transform, Vector3.zero, "Particle/Prefab/InLevel");
            //显示情感的描述
            ScheduleManager.Schedule(() =>
            {
                ShowMoodDescript();
            }, 5f);
        }
    }

}
