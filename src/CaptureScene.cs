/*
 * Runs the photo scene, where the character is shown behind a camera frame. The frame's
 * fluoroscopy sprite depends on the chosen BodyPart, and the head sprite and its mask can be
 * swapped. Dragging the magnifier swaps the animated armature for a static sprite and shows an
 * x-ray overlay, and releasing it swaps them back. Tapping "capture" hides the button, fades in
 * captureShot, then runs TakePhoto. TakePhoto renders quadCameraObj into a temporary
 * RenderTexture, and Capture cuts out the screen rectangle between the LeftBottom and RightTop
 * objects. The result is kept in GameData and saved as a JPEG once permission is granted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Bones2D;

public class CaptureScene : MonoBehaviour
{
    public Transform head;
    public Transform headMask;
    public Transform captureBg;
    public SpriteRenderer cameraBody;
    public Transform btnCapture;
    public Image captureShot;
    public SpriteDrag magnifier;

    //Camera takes photos
    public Transform quadCameraObj;
    IEnumerator TakePhoto()
    {
        // Waits for the end of the frame so the capture runs after the frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();//Wait until the end of the frame is rendered

        Camera camera = quadCameraObj.GetComponent<Camera>();
        // A full-screen target with no depth buffer; the camera renders into it for this photo
        // only.
        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);
        camera.targetTexture = rt;
        camera.Render();
        RenderTexture.active = rt;

        // Capture reads from RenderTexture.active, so it has to come after the Render call and the
        // assignment above.
        Texture2D texture = Capture();
        GameData.instance.captedTexture = texture;

        byte[] jpgBytes = texture.EncodeToJPG(90);

        // The callback is set before RequestPermission so it is in place when the answer arrives.
        // On approval the JPEG is saved and GameSelectPuzzle loads. On refusal only a log is
        // written, and only on iPhone.
        PluginManager.Instance.OnPermissionAction = (value) => {
            if (value == true)
            {
                PluginManager.Instance.sharePlugin.SaveImage("HumanBody", jpgBytes, jpgBytes.Length);
                SceneManager.LoadScene("GameSelectPuzzle");

                Debug.Log("ImageSaveSucced");
            }
            else
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Debug.Log("ImageSaveFailed");
                }
            }
        };
        PluginManager.Instance.RequestPermission();
        // The target is detached and destroyed once the pixels are held by the Texture2D and
        // jpgBytes.
        RenderTexture.active = null;
        camera.targetTexture = null;
        Destroy(rt);
    }

    /// <summary>
    /// capturing a selected image portion from the screen
    /// </summary>
    /// <returns></returns>
    Texture2D Capture()
    {
        GameObject leftBottomObj = GameObject.Find("LeftBottom");
        GameObject rightTopObj = GameObject.Find("RightTop");
        GameObject rootObj = GameObject.Find("Root");

        // The corners are projected with Camera.main and clamped to the screen. For example, on a
        // 1080x1920 screen with LeftBottom at (-20, 100) and RightTop at (1100, 900), the origin
        // becomes (0, 100). The width becomes 1080 - 0 = 1080 because 1100 exceeds the screen, and
        // the height becomes 800.
        Vector3 oriPoint = Camera.main.WorldToScreenPoint(leftBottomObj.transform.position);

        oriPoint.x = oriPoint.x < 0? 0 : oriPoint.x;
        oriPoint.y = oriPoint.y < 0? 0 : oriPoint.y;
        Vector3 targetPoint = Camera.main.WorldToScreenPoint(rightTopObj.transform.position);

        float width = targetPoint.x > Screen.width? Screen.width-oriPoint.x:targetPoint.x - oriPoint.x;//Find the range of photography
        float height = targetPoint.y > Screen.height? Screen.height-oriPoint.y:targetPoint.y - oriPoint.y;
        Debug.Log("Ori: " + oriPoint.x + ", " + oriPoint.y + "width: " + width + " height: " + height);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);

        // The fractional width and height are truncated to whole pixels.
        Texture2D screenShot = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
        Rect rect = new Rect(oriPoint.x, oriPoint.y, width, height); //leftbottom is 0,0 of the resulting texture

        screenShot.ReadPixels(rect, 0, 0, false);
        screenShot.Apply();
        return screenShot;
    }
    void Awake()
    {
        AudioPlayer.Instance.PlayBgMusic("bgm_ui");
        if (GameData.instance.sex == Sex.eGirl)
        {
        }
        else if (GameData.instance.sex == Sex.eBoy)
        {
            // Only boys get a moved head. The mask follows the head, and its size is the sprite's
            // pixel size divided by 100, centred on the origin. For example, a 200x300 sprite
            // gives Rect(-1, -1.5, 2, 3).
            head.localPosition = new Vector3(-0.031f, 3.403f, 0);
            headMask.localPosition = head.localPosition;
            Rect spriteRect = headMask.GetComponent<SpriteRenderer>().sprite.rect;
            headMask.GetComponent<SpriteMask>().maskSize = new Rect(-spriteRect.width / 2 / 100, -spriteRect.height / 2 / 100, spriteRect.width / 100, spriteRect.height / 100);
        }
    }
    void Start()
    {
        //Choice department
        string fluoroscopyName = GetFluoroscopyName(GameData.instance.bodyPart);
        // An empty name, which comes from eBodyDepartment or an unlisted part, keeps the sprite
        // already set on cameraBody.
        if (fluoroscopyName.Length > 0)
        {
            cameraBody.sprite = Resources.Load<Sprite>("CaptureScene/Image/" + fluoroscopyName);
        }
        else
        {
        }
        string skinName = string.Empty;
        string colorName = GetColorName(GameData.instance.skin);
        if (GameData.instance.sex == Sex.eBoy)
        {
            skinName = "boy_" + colorName;
        }
        else if (GameData.instance.sex == Sex.eGirl)
        {
            skinName = "girl_" + colorName;
        }
        if (GameData.instance.bodyPart == BodyPart.eBodyDepartment)
        {
        }

        // The button starts at zero scale, then grows to full size over 0.5 s after a 2 s pause.
        btnCapture.gameObject.SetActive(true);
        btnCapture.localScale = Vector3.zero;
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(2.0f);
        sequence.Append(btnCapture.DOScale(Vector3.one, 0.5f));
        float height = 0;
        height = 100;
        GameObject ui = GameObject.Find("PopupCanvas/UI");
        RectTransform rt = ui.GetComponent<RectTransform>();
        rt.offsetMax = new Vector2(0, -height);

        // Only the begin-drag and end-drag callbacks are wired. The x-ray overlay is hidden
        // separately once the magnifier has tweened back.
        EventUtil.Instance().AddSpriteDragAction(magnifier, OnPrevBeginDrag, null, null, OnEndDrag);
        magnifier.OnTweenBackAction += OnTweenBack;
    }
    string GetColorName(SkinColour color)
    {
        string name = string.Empty;
        // The suffix comes from GameData.instance.skin. Any skin not listed gives an empty string.
        switch (GameData.instance.skin)
        {
            case SkinColour.eYello:
                name = "yel";
                break;
            case SkinColour.eWhite:
                name = "wh";
                break;
            case SkinColour.eBlack:
                name = "bla";
                break;
            case SkinColour.eBrown:
                name = "bro";
                break;
        }
        return name;
    }
    void Update()
    {
    }

    //message callback
    //spriteDrag and when user beginDrag on Prev Gameobject
    public void OnPrevBeginDrag(SpriteDrag sd)
    {
        // Hides the magnifier's own sprite, shows its "display" child and the ray, and swaps the
        // animated armature for the static "normal/boy" sprite.
        sd.GetComponent<SpriteRenderer>().enabled = false;
        sd.transform.Find("display").GetComponent<SpriteRenderer>().enabled = true;
        sd.transform.Find("xRay/rayShow").gameObject.SetActive(true);
        transform.Find("normal/human/Armature").gameObject.SetActive(false);
        transform.Find("normal/boy").GetComponent<SpriteRenderer>().enabled = true;
    }
    public void OnEndDrag(SpriteDrag sd)
    {
        // Undoes the swap but leaves rayShow on until OnTweenBack runs. It then asks the
        // SexAndSkinSelect on this object to reapply the skin.
        sd.GetComponent<SpriteRenderer>().enabled = true;
        sd.transform.Find("display").GetComponent<SpriteRenderer>().enabled = false;
        transform.Find("normal/human/Armature").gameObject.SetActive(true);
        transform.Find("normal/boy").GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<SexAndSkinSelect>().ChangeSkin();
    }
    public void OnTweenBack(SpriteDrag sd)
    {
        sd.transform.Find("xRay/rayShow").gameObject.SetActive(false);
    }
    public void OnSpriteDrag()
    {

    }
    string GetFluoroscopyName(BodyPart part)
    {
        // The endocrine system is the only case that depends on sex. Any part not listed gives an
        // empty name.
        string fluoroscopyName = string.Empty;
        switch (part)
        {
            case BodyPart.eBodyDepartment:
                fluoroscopyName = string.Empty;
                break;
            case BodyPart.eMuscle:
                fluoroscopyName = "fluoroscopy_muscle";
                break;
            case BodyPart.eSkeleton:
                fluoroscopyName = "fluoroscopy_skeleton";
                break;
            case BodyPart.eDigestiveSystem:
                fluoroscopyName = "fluoroscopy_digestivesystem";
                break;
            case BodyPart.eRespiratorySystem:
                fluoroscopyName = "fluoroscopy_respiratorysystem";
                break;
            case BodyPart.eBloodCirculation:
                fluoroscopyName = "fluoroscopy_bloodsystem";
                break;
            case BodyPart.eNervousSystem:
                fluoroscopyName = "fluoroscopy_nerve";
                break;
            case BodyPart.eUrinarySystem:
                fluoroscopyName = "fluoroscopy_urinarysystem";
                break;
            case BodyPart.eEndocrineSystem:
                fluoroscopyName = "fluoroscopy_internalsecretion_boy";
                if (GameData.instance.sex == Sex.eGirl)
                {
                    fluoroscopyName = "fluoroscopy_internalsecretion_girl";
                }
                break;
            case BodyPart.eImmuneSystem:
                fluoroscopyName = "fluoroscopy_immune";
                break;
        }
        return fluoroscopyName;
    }
    public void OnBackBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        // Puzzle projects return to GameSelectPuzzle and the mini game returns to BodyPartSelect.
        // Any other project value only plays the click sound.
        switch (UIManager.instance.project)
        {
            case Project.eProjectGirlPuzzle:
            case Project.eProjectBoyPuzzle:
                SceneManager.LoadScene("GameSelectPuzzle");
                break;
            case Project.eProjectMiniGame:
                SceneManager.LoadScene("BodyPartSelect");
                break;
        }
    }
    public void OnHomeBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        UIManager.instance.GoHomeScene();
    }
    public void OnSpriteTouchClick(SpriteTouch st)
    {
        // The button is hidden before the shot so it is not captured. TakePhoto starts only once
        // captureShot has faded to full alpha over 0.1 s.
        if (st.name == "capture")
        {
            AudioPlayer.Instance.PlaySound("photo");
            btnCapture.gameObject.SetActive(false);
            captureShot.DOFade(1f,0.1f).OnComplete(()=> 
            {
                StartCoroutine("TakePhoto");
            });

            ScheduleManager.Schedule(() => 
            { }, 0, false, 1f);
        }
    }
    public void OnBtnHeadIconClick(Button button)
    {
        // The three resource paths are built from the parent's name. For example, "Item3" gives
        // "CaptureScene/Image/whi", "CaptureScene/Image/whi-mask" and
        // "Mat/CameraHeadMaskByTextureMat_whi".
        string itemName = button.transform.parent.name;
        string normalIcon = "CaptureScene/Image/";
        string maskIcon = "CaptureScene/Image/";
        string maskMat = "Mat/CameraHeadMaskByTextureMat_";
        string iconName = string.Empty;
        switch (itemName)
        {
            case "Item1":
                iconName += "bla";
                break;
            case "Item2":
                iconName += "bro";
                break;
            case "Item3":
                iconName += "whi";
                break;
            case "Item4":
                iconName += "yel";
                break;
            case "Item5":
                iconName += "koala";
                break;
        }
        normalIcon += iconName;
        maskIcon += iconName;
        maskIcon += "-mask";
        maskMat += iconName;
        head.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(normalIcon);
        headMask.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(maskIcon);
        Material srcMat = Resources.Load<Material>(maskMat);
        // The material is copied so the loaded asset is left unchanged. The same copy is then
        // shared by the head mask, captureBg and cameraBody.
        Material newMat = Instantiate(srcMat);
        headMask.GetComponent<SpriteMask>().maskMaterials[0] = newMat;
        captureBg.GetComponent<SpriteRenderer>().material = newMat;
        cameraBody.GetComponent<SpriteRenderer>().material = newMat;
    }
}
