/*
 * Sets up the level 6 blood circulation game: Start calls the inherited InitGame, and GetLevel
 * reports 6 to the base.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;


[MonoSingletonPath("Prefab/Level6/BloodCirculation")]
public class BloodCirculationGame : LevelBase
{
    void Start()
    {
        InitGame();
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected override int GetLevel()
    {
        return 6;
    }
}
