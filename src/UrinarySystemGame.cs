/*
 * Runs the inherited InitGame on Start and reports level 8.
 */
using UnityEngine;

public class UrinarySystemGame : LevelBase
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
        return 8;
    }
}
