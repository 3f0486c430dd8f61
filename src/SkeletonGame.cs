using UnityEngine;

/// <summary>
/// Skeleton level; LevelBase gets its number from GetLevel.
/// </summary>
public class SkeletonGame : LevelBase {

	// Use this for initialization
	void Start () 
	{
		InitGame ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	protected override int GetLevel()
	{
		return 3;
	}
}
