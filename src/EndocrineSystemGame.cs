/*
 * Runs the inherited InitGame on Start and reports level 9.
 */
using UnityEngine;

public class EndocrineSystemGame : LevelBase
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
        return 9;
    }
}
