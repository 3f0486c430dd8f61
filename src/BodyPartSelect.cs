/*
 * Drives the body-system selection screen. On start it attaches a locked SpriteTouchHandle to each
 * sprite in departs and stretches the vertical spacing of the left and right grids to fit the
 * panel height. A tap on a sprite or part button turns the object's name into a BodyPart, stores
 * it in GameData and returns to the game select scene. The back button goes to ColorSelect and the
 * home button to the home scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BodyPartSelect : MonoBehaviour
{
    /// <summary>
    /// Touchable body-system sprites. Each one's lock index is its position in this array, so the
    /// order here decides which locked item each sprite stands for.
    /// </summary>
    public Transform[] departs;
    /// <summary>
    /// Maps system names to indices in alphabetical order; nothing in this class reads it.
    /// </summary>
    static Dictionary<string, int> systemIndices = new Dictionary<string, int>
    {
        {"circulatorysystem",0 },
        {"digestivesystem",1 },
        {"endocrinesystem",2 },
        {"immunesystem",3 },
        {"muscularsystem",4 },
        {"nervoussystem",5 },
        {"respiratorysystem",6 },
        {"skeletalsystem",7 },
        {"urinarysystem",8 },
    };
	void Start()
    {
        LevelBase.debug = false;        
        for (int i = 0; i < departs.Length; i++)
        {            
            SpriteTouchHandle sth = departs[i].gameObject.AddComponent<SpriteTouchHandle>();
            // Every sprite is registered under ItemType.eBodysystems with the eSystem store type,
            // and only the index i differs between them.
            sth.InitLock(ItemType.eBodysystems, i, MiniStoreUI.StoreType.eSystem);
            sth.onTouchItem = OnSpriteTouchClick;
        }
        Transform part_left = GameObject.Find("Canvas/Part/Left").transform;
        RectTransform rt = part_left.GetComponent<RectTransform>();
        float h = rt.rect.height;
        // Spacing grows linearly from 0 at a height of 750 to 50 at 1095. For example, h = 922.5
        // gives 50 * (172.5 / 345) = 25. A height below 750 gives negative spacing.
        float vertical_spacing = 50 * ((h - 750) / 345);
        part_left.GetComponent<GridLayoutGroup>().spacing = new Vector2(0, vertical_spacing);
        Debug.Log("height: " + h);
        Transform part_right = GameObject.Find("Canvas/Part/Right").transform;
        // The right grid reuses the spacing worked out from the left panel's height, so both
        // columns stay matched.
        part_right.GetComponent<GridLayoutGroup>().spacing = new Vector2(0, vertical_spacing);
    }
    void Update()
    {
    }
    public void OnBackBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        SceneManager.LoadScene("ColorSelect");
    }
    public void OnHomeBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        UIManager.instance.GoHomeScene();
    }
    public void OnSpriteTouchClick(SpriteTouch st)
    {
        // Both the touch path and the button path resolve the choice from the GameObject's name,
        // so renaming a scene object changes which BodyPart is stored.
        GameData.instance.bodyPart = GetBodyPartByName(st.name);
        UIManager.instance.BackGameSelectScene();
    }
    public void OnPartBtnClick(Button btn)
    {
        GameData.instance.bodyPart = GetBodyPartByName(btn.name);        
        // Only the button path plays a voice clip, and it is looked up under the same name used
        // for the match.
        AudioPlayer.Instance.PlayVoice(btn.name);
        UIManager.instance.BackGameSelectScene();
    }
    BodyPart GetBodyPartByName(string partName)
    {
        // The match is exact and case-sensitive. Any name not listed leaves eUnknow, and
        // "bodyparts" maps to eBodyDepartment rather than to a single system.
        BodyPart part = BodyPart.eUnknow;
        switch (partName)
        {
            case "bodyparts":
                part = BodyPart.eBodyDepartment;
                break;
            case "muscularsystem":
                part = BodyPart.eMuscle;
                break;
            case "skeletalsystem":
                part = BodyPart.eSkeleton;
                break;
            case "digestivesystem":
                part = BodyPart.eDigestiveSystem;
                break;
            case "respiratorysystem":
                part = BodyPart.eRespiratorySystem;
                break;
            case "circulatorysystem":
                part = BodyPart.eBloodCirculation;
                break;
            case "nervoussystem":
                part = BodyPart.eNervousSystem;
                break;
            case "urinarysystem":
                part = BodyPart.eUrinarySystem;
                break;
            case "endocrinesystem":
                part = BodyPart.eEndocrineSystem;
                break;
            case "immunesystem":
                part = BodyPart.eImmuneSystem;
                break;
        }
        return part;
    }
}
