using UnityEngine;

/// <summary>
/// 这是神经系统游戏级脚本
/// </summary>
public class NervousSystemGame : LevelBase
{

    // Use this for initialization
    void Start()
    {
        // The guide mask's top inset is moved down 100 units for this level.
        InitGame();
        Transform popupCanvas = GameObject.Find("PopupCanvas").transform;
        RectTransform rt = popupCanvas.Find("NewbieGuideMask").GetComponent<RectTransform>();
        rt.offsetMax = new Vector2(0, -100);
      
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Level 7 matches the Level7 resource folder.
    /// </summary>
    protected override int GetLevel()
    {
        return 7;
    }
}
