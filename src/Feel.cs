using UnityEngine;

/// <summary>
/// 这是触感~~摸游戏的脚本
/// </summary>
public class Feel : MonoBehaviour {
    
    /// <summary>
    /// This is the organ name set for this touch item.
    /// </summary>
    public string organ;
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
