using UnityEngine;

/// <summary>
/// Immune system level; the number returned must match its level assets.
/// </summary>
public class ImmuneSystemGame : LevelBase {
	// Use this for initialization
	void Start () {
		InitGame();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	protected override int GetLevel () {
		return 10;
	}
}
