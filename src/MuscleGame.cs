/*
 * Level 2 game: starts the shared level setup in Start and reports level 2.
 */
using UnityEngine;

    public class MuscleGame : LevelBase
    {
        void Start()
        {
            InitGame();
        }

        void Update()
        {


        }


        protected override int GetLevel()
        {
            return 2;
        }


    }
