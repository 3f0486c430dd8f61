/*
 * Drives the skin-colour selection screen. Each colour sprite gets a locked SpriteTouchHandle, and
 * the current skin is marked with a "mark" child. The four preview sprites are loaded for the
 * chosen sex. A tap stores the skin decoded from the sprite's name and opens BodyPartSelect, while
 * the back button goes home.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ColorSelect : MonoBehaviour
{
    public SpriteRenderer yelloSkin;
    public SpriteRenderer whiteSkin;
    public SpriteRenderer blackSkin;
    public SpriteRenderer brownSkin;
    public Transform[] skinColors;
    void Start()
    {
        for (int i = 0; i < skinColors.Length; i++)
        {           
            SpriteTouchHandle sth = skinColors[i].gameObject.AddComponent<SpriteTouchHandle>();
            // The lock index is the sprite's position in skinColors, under the eComplexion store
            // type.
            sth.InitLock(ItemType.eCharacters, i, MiniStoreUI.StoreType.eComplexion);
            sth.onTouchItem = OnSpriteTouchClick;
        }
        string skin = GameData.instance.GetColorName(GameData.instance.skin);
        // The mark is found at "Colors/<name>". An empty name or a missing child means no mark is
        // shown.
        if (skin.Length > 0)
        {
            Transform markParent = transform.Find("Colors/" + skin);
            if (markParent != null)
            {
                markParent.Find("mark").GetComponent<SpriteRenderer>().enabled = true;
            }
        }
        // Only eBoy and eGirl load previews. Any other sex value leaves the sprites already
        // assigned.
        switch (GameData.instance.sex)
        {
            case Sex.eBoy:
                yelloSkin.sprite = Resources.Load<Sprite>("ColorSelect/boy_yel");
                whiteSkin.sprite = Resources.Load<Sprite>("ColorSelect/boy_wh");
                blackSkin.sprite = Resources.Load<Sprite>("ColorSelect/boy_bla");
                brownSkin.sprite = Resources.Load<Sprite>("ColorSelect/boy_bro");
                break;
            case Sex.eGirl:
                yelloSkin.sprite = Resources.Load<Sprite>("ColorSelect/girl_yel");
                whiteSkin.sprite = Resources.Load<Sprite>("ColorSelect/girl_wh");
                blackSkin.sprite = Resources.Load<Sprite>("ColorSelect/girl_bla");
                brownSkin.sprite = Resources.Load<Sprite>("ColorSelect/girl_bro");
                break;
        }
    }
    void Update()
    {

    }
    public void OnBackBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        UIManager.instance.GoHomeScene();
    }
    public void OnSpriteTouchClick(SpriteTouch st)
    {
        GameData.instance.skin = GameData.instance.GetColorByName(st.name);
        SceneManager.LoadScene("BodyPartSelect");
    }
}
