/*
 * Serves as the base for description panels. Awake finds the close button, text and image
 * children, and the close button returns to the game select scene. Each time the panel is enabled,
 * the "bg" sprite is reset.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DescriptionUIBase : MonoBehaviour
{
    protected Button btnClose;
    protected Text description;
    Image img;
    protected virtual void Awake()
    {
        btnClose = transform.Find("close").GetComponent<Button>();
        btnClose.onClick.AddListener(() =>
        {
            UIManager.instance.BackGameSelectScene();
        }
        );
        description = transform.Find("Panel/Text").GetComponent<Text>();
        img = transform.Find("Image").GetComponent<Image>();
    }
    void Update()
    {
    }
    private void OnEnable()
    {
        GameObject go = GameObject.Find("bg");
        go.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/bg");
        go.transform.position = new Vector3(0, 0, 0);
    }
    public void ShowDescription(int level)
    {
        // For level 3, the image loads "Description/caption_3", the text is the localized string
        // for key "3", and the font name comes from the "DescriptFont" key.
        img.sprite = Resources.Load<Sprite>("Description/caption_" + level);
        img.SetNativeSize();
        description.text = Localization.Instance.LocalizedString(level.ToString());
        description.font = Resources.Load<Font>("Font/DescriptionFont/" + Localization.Instance.LocalizedString("DescriptFont"));
    }
}
