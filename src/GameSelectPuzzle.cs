/*
 * Runs the body-part menu scene, whose sprites are chosen from GameData's sex, skin and body part.
 * Awake starts an armature animation picked by skin, and Start loads the sprites, shows an ad lock
 * or rate-us panel, and, if GameData holds a captured texture, drops it in a frame and clears it.
 * Dragging the magnifier switches to an x-ray view until the drag ends, while Update keeps
 * starting a coroutine that steps a 20-frame hand animation and toggles the eye sprite. Touch and
 * button handlers write GameData.gameType and load the scene for the current body part; the
 * capture button renders quadCameraObj's camera and hands a JPEG to the share plugin.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Bones2D;

public class GameSelectPuzzle : MonoBehaviour
{
    public Transform normalBg;
    public Transform captureBg;
    public SpriteDrag magnifier;
    public Transform btnCamera;
    public Transform toolBar;
    public SpriteRenderer boy;
    public SpriteRenderer fluoroscopy;
    public SpriteRenderer cameraBody;
    public Transform human;
    public Transform btnCapture;
    public SpriteRenderer frame;
    public SpriteRenderer frameBg;
    public SpriteRenderer photo;
    public SpriteRenderer body;
    public SpriteRenderer handAnimation;
    public SpriteRenderer eye;
    public Armature armature;
    public Transform rateusPanel;
    public Transform quadCameraObj;
    /// <summary>
    /// Hand animation frame index, kept in 0..19 by playHandAnimation, which wraps it at
    /// frameCount.
    /// </summary>
    int currentFrame = 0;
    /// <summary>
    /// Static, so it keeps counting across scene loads; Start shows an interstitial on every third
    /// visit (3rd, 6th, 9th...).
    /// </summary>
    static int adCounter = 0;
    /// <summary>
    /// Seconds gathered since the hand animation last advanced; reset to 0 at each step.
    /// </summary>
    float timeAdd = 0;                  
    int frameCount = 20;

    string handFrameName = string.Empty;
    /// <summary>
    /// Hand animation rate: at 10 a frame advances once timeAdd reaches 1/10 = 0.1 s, so the 20
    /// frames loop about every 2 s.
    /// </summary>
    int fps = 10;

    Texture2D lastTexture;

    void Awake()
    {
        human.gameObject.SetActive(true);
        AudioPlayer.Instance.PlayBgMusic("bgm_ui");
        // The animation is picked by skin alone, whatever the sex; a skin with no case leaves the
        // armature's current animation playing.
        switch (GameData.instance.skin)
        {
            case SkinColour.eYello:
                armature.animator.Play("common_yel_girl");
                break; 
            case SkinColour.eBlack:
                armature.animator.Play("common_bla_girl");
                break;
            case SkinColour.eBrown:
                armature.animator.Play("common_bro_girl");
                break;
            case SkinColour.eWhite:
                armature.animator.Play("common_wh_girl");
                break;
            default:
                break;
        }
    }

    void Start()
    {
        AnalyAdapter.getInstance().startLevel("GameSelect");
        // Counted before the modulo, so visits 3, 6, 9... show the ad and visits 1 and 2 do not.
        adCounter++;
        if (adCounter % 3 == 0)
        {
            ADManager.instance.ShowInterstitialVideoAd("homepage");
        }
        // Shows the first hand frame right away instead of waiting for the next Update.
        StartCoroutine(playHandAnimation());
        CheckLock();

        string fluoroscopyName = GetFluoroscopyName(GameData.instance.bodyPart);

        // An empty name comes only from the body department case, and then there is no x-ray view,
        // so the magnifier is hidden.
        if (fluoroscopyName.Length > 0)
        {
            fluoroscopy.sprite = Resources.Load<Sprite>("GameSelectPuzzle/" + fluoroscopyName);
            cameraBody.sprite = Resources.Load<Sprite>("GameSelectPuzzle/" + fluoroscopyName);
        }
        else
        {
            magnifier.gameObject.SetActive(false);
        }


        string bodyAnimationName = string.Empty;
        string eyeAnimationName = string.Empty;

        string colorName = GetColorName(GameData.instance.skin);
     
        // Body and eye sprite paths depend on both sex and skin; if neither sex nor skin matches,
        // both names stay empty and the path ends at the frameAnimation folder.
        if (GameData.instance.sex == Sex.eBoy)
        {
            switch (GameData.instance.skin)
            {
                case SkinColour.eWhite:
                    bodyAnimationName = "whi/Armature_common_boy_wh_00";
                    eyeAnimationName = "whi/Armature_common_boy_wh_20";
                    break;
                case SkinColour.eYello:
                    bodyAnimationName = "yel/Armature_common_boy_yel_00";
                    eyeAnimationName = "yel/Armature_common_boy_yel_20";
                    break;
                case SkinColour.eBrown:
                    bodyAnimationName = "bro/Armature_common_boy_bro_00";
                    eyeAnimationName = "bro/Armature_common_boy_bro_20";
                    break;
                case SkinColour.eBlack:
                    bodyAnimationName = "bla/Armature_common_boy_bla1_00";
                    eyeAnimationName = "bla/Armature_common_boy_bla1_20";
                    break;
                default:
                    break;
            }
        }
        else if (GameData.instance.sex == Sex.eGirl)
        {
            switch (GameData.instance.skin)
            {
                case SkinColour.eWhite:
                    bodyAnimationName = "whi/Armature_common_wh_girl_00";
                    eyeAnimationName = "whi/Armature_common_wh_girl_1";
                    break;
                case SkinColour.eYello:
                    bodyAnimationName = "yel/Armature_common_yel_gir_00";
                    eyeAnimationName = "yel/Armature_common_yel_gir_22";
                    break;
                case SkinColour.eBrown:
                    bodyAnimationName = "bro/Armature_common_bro_girl_00";
                    eyeAnimationName = "bro/Armature_common_bro_girl_21";
                    break;
                case SkinColour.eBlack:
                    bodyAnimationName = "bla/Armature_common_bla_girl_00";
                    eyeAnimationName = "bla/Armature_common_bla_girl_20";
                    break;
                default:
                    break;
            }
        }

        boy.sprite = Resources.Load<Sprite>("GameSelectPuzzle/frameAnimation/"+bodyAnimationName);
        // body shares boy's sprite so the normal and x-ray views show the same figure.
        body.sprite = boy.sprite;

        eye.sprite = Resources.Load<Sprite>("GameSelectPuzzle/frameAnimation/"+ eyeAnimationName);

        // D2 pads the frame number to two digits, giving a name such as
        // "Armature_common_boy_wh_00" for a white boy.
        handFrameName = GetHandFrameName() + string.Format("{0:D2}", 0);
        string handPath = "GameSelectPuzzle/frameAnimation/" + GetSkinFolderName() + "/hand/" + handFrameName;

        // Sets the static hand on boy; the animated hand is handAnimation, updated by
        // playHandAnimation.
        boy.transform.Find("hand").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(handPath);

        if (GameData.instance.bodyPart == BodyPart.eBodyDepartment)
        {
            base.transform.Find("ToolBar").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("GameSelectPuzzle/UI/panel2");

        }

        // Drag begin switches to the x-ray view, drag end switches back, and the tween back
        // afterwards hides the ray.
        EventUtil.Instance().AddSpriteDragAction(magnifier, this.OnPrevBeginDrag, null, null, this.OnEndDrag);
        magnifier.OnTweenBackAction += OnTweenBack;

        Vector3 canvasScale = GetComponent<Native2DLayerScaler>().transform.localScale;
        // Since this script is attached to the Root gameObject in root coordinate space,  
        // We need to take the parent canvas scale into account in order to obtain world scale

        frameBg.transform.localScale = new Vector3((1.0f / canvasScale.x),(1.0f / canvasScale.y),1f);

        // The texture is shown once and then cleared from GameData, so a later visit does not show
        // it again. The screen stays locked for the whole sequence: 0.5 + 0.5 + 2 + 1 = 4 s, after
        // which the callback unlocks it and hides the frame.
        if (GameData.instance.captedTexture != null)
        {
            UIManager.instance.LockScreen();
            frame.gameObject.SetActive(true);
            ShowPhoto(GameData.instance.captedTexture);
            adaptPhotoSize(GameData.instance.captedTexture);
            GameData.instance.captedTexture = null;

            Sequence mySequence = DOTween.Sequence();

            mySequence.Append(frame.transform.DOLocalMoveY(5f, 0.5f).SetEase(Ease.OutSine));
            mySequence.Append(frame.transform.DOLocalMoveY(0.0f, 0.5f).SetEase(Ease.InSine));
            mySequence.AppendInterval(2f);
            mySequence.Append(frame.transform.DOLocalMoveY(-15f, 1.0f).SetEase(Ease.InSine));
            mySequence.AppendCallback(() =>
            {
                UIManager.instance.UnlockScreen();
                frame.gameObject.SetActive(false);
            });
        }
        CheckNewbieGuid();
        float bannerHeight = 0;
        bannerHeight = 100;
        // Lowers the top edge of PopupCanvas/UI by a fixed 100 units.
        GameObject.Find("PopupCanvas/UI").GetComponent<RectTransform>().offsetMax = new Vector2(0, -bannerHeight);
    }

    /// <summary>
    /// Shows the newbie mask until NewbieGuide reports the guide done, and then points the guide at
    /// the puzzle button.
    /// </summary>
    void CheckNewbieGuid()
    {
        GameObject popupCanvas = GameObject.Find("PopupCanvas");
        Transform mask = popupCanvas.transform.Find("NewbieGuideMask");

        if (NewbieGuide.instance.IsNewbieGuided())
        {
            mask.gameObject.SetActive(false);
        }
        else
        {
            mask.gameObject.SetActive(true);

            Transform btnStart = toolBar.Find("puzzle");
           
            // The point 50 units above the puzzle button's origin in its own space, moved into
            // this root's local space for NewbieGuide.Touch.
            Vector3 newPos = btnStart.TransformPoint(Vector3.zero+new Vector3(0,50,0));
            Vector3 localPos = base.transform.InverseTransformPoint(newPos);
            NewbieGuide.instance.Touch(base.transform, localPos, 0, -0.1f, 0);
        }
    }
    void ShowPhoto(Texture2D texture)
    {
        photo.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        frame.gameObject.SetActive(true);    
    }

    public void adaptPhotoSize(Texture2D texture)
    {
        if (texture != null)
        {
            Rect rect = new Rect(0, 0, texture.width, texture.height);
            Sprite sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));

            SpriteRenderer sr = photo.GetComponent<SpriteRenderer>();
            sr.sprite = sprite;
        }
        //等比缩放显示栏图片/用实际图片乘以比例 来匹配 容器宽高 
        float widthScale = Screen.width * 1.0f / texture.width * 1.0f;
        float heightScale = Screen.height * 1.0f / texture.height  * 1.0f;
        float localScale = widthScale > heightScale ? widthScale : heightScale;

        localScale *= Camera.main.orthographicSize * 2 * 100 / Screen.height;
        localScale *= 0.6f;
        Debug.Log("rate: " + localScale);
        photo.transform.localScale = new Vector3(localScale, localScale, 1);
    }

    private void CheckLock()
    {
        // The ad lock is offered only when ads are included, the "incentive_ad_2" switch is on and
        // a "free" reward ad is ready.
        if (ADManager.instance.IncludeAd())
        {
            Debug.Log("rh: incentive_ad_2");
            if (IapManager.instance.SwitchState("incentive_ad_2") &&
           ADManager.instance.HasRewardAd("free"))
            {
                // The lock name is the body part's enum value as text; if it matches the stored
                // unlocked item the method returns here, before the rate-us panel is handled. For
                // value 3 the name is "3" and the lock's item index is 2.
                string largeCategory = ((int)GameData.instance.bodyPart).ToString();
                if (GameData.instance.unlockedItemName == largeCategory)
                {
                    return;
                }
                else
                {
                    UILock uiLock = UILock.CreateSceneLock(ItemType.eBodysystems, (int)GameData.instance.bodyPart - 1, new Vector2(0, 0), MiniStoreUI.StoreType.eSystem);
                    if (uiLock != null)
                    {
                        uiLock.lockItemName = largeCategory;
                        uiLock.unlockByAds = true;

                        uiLock.onUnlock = () =>
                        {
                   
                        };
                        uiLock.onClose = () =>
                        {

                            // Closing the lock without unlocking goes back to body part selection.
                            SceneManager.LoadScene("BodyPartSelect");
                        };
                        ButtonHandle buttonHandle = uiLock.gameObject.AddComponent<ButtonHandle>();
                    }
                }
            }
        }

        // The rate-us panel appears only in the skeleton part, with "showMarket" on and no stored
        // "Evalute" of 1; it then waits for the plugin's success event.
        if (GameData.instance.bodyPart == BodyPart.eSkeleton)
        {
            if (IapManager.instance.SwitchState("showMarket"))
            {
                if (PlayerPrefs.GetInt("Evalute") == 1)
                {
                    rateusPanel.gameObject.SetActive(false);
                }
                else
                {
                    rateusPanel.gameObject.SetActive(true);
                    PluginManager.Instance.OnRateusSuccedEvent += RateSucceed;
                }
            }
            else
            {
                rateusPanel.gameObject.SetActive(false);
            }
        }
        else
        {
            rateusPanel.gameObject.SetActive(false);
        }
    }

    public void OnRate2Unlock()
    {
        // Only starts the rating; the panel is hidden by RateSucceed once the plugin reports
        // success.
        AnalyAdapter.getInstance().rateus();
    }

    void RateSucceed()
    {
        // Stored so CheckLock keeps the panel hidden on later visits; the handler then
        // unsubscribes itself.
        PlayerPrefs.SetInt("Evalute", 1);
        rateusPanel.gameObject.SetActive(false);
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
    }

    void OnDestroy()
    {
        // Keeps the plugin from calling RateSucceed on a destroyed scene object; removing a
        // handler that was never added does nothing in C#.
        PluginManager.Instance.OnRateusSuccedEvent -= RateSucceed;
    }

    string GetColorName(SkinColour color)
    {
        string colorName = string.Empty;

        // Switches on GameData.instance.skin, not on the color argument; a skin with no case
        // returns an empty string.
        switch (GameData.instance.skin)
        {
            case SkinColour.eYello:
                colorName = "yel";
                break;
            case SkinColour.eWhite:
                colorName = "wh";
                break;
            case SkinColour.eBlack:
                colorName = "bla";
                break;
            case SkinColour.eBrown:
                colorName = "bro";
                break;
            default:
                break;
        }

        return colorName;
    }
    void Update()
    {
        // A new playHandAnimation coroutine starts every frame; each waits zero seconds, runs its
        // body once and ends.
        StartCoroutine(playHandAnimation());
    }

    public void OnPrevBeginDrag(SpriteDrag sd)
    {
        // Enters the x-ray view: the animated hand and toolbar hide, the fluoroscopy shows, and
        // the magnifier swaps its own sprite for its "display" child and the ray.
        handAnimation.transform.parent.gameObject.SetActive(false);
       
        toolBar.gameObject.SetActive(false);

        fluoroscopy.gameObject.SetActive(true);
        sd.GetComponent<SpriteRenderer>().enabled = false;
        sd.transform.Find("display").GetComponent<SpriteRenderer>().enabled = true;
        sd.transform.Find("xRay/rayShow").gameObject.SetActive(true);
      
        base.transform.Find("boy").GetComponent<SpriteRenderer>().enabled = true;
        base.transform.Find("boy/hand").GetComponent<SpriteRenderer>().enabled = true;
    }

    public void OnEndDrag(SpriteDrag sd)
    {
        // Leaves the x-ray view and also shows the camera button; rayShow stays on until
        // OnTweenBack.
        handAnimation.transform.parent.gameObject.SetActive(true);
       
        btnCamera.gameObject.SetActive(true);
        toolBar.gameObject.SetActive(true);

        fluoroscopy.gameObject.SetActive(false);
        sd.GetComponent<SpriteRenderer>().enabled = true;
        sd.transform.Find("display").GetComponent<SpriteRenderer>().enabled = false;
      
        base.transform.Find("boy").GetComponent<SpriteRenderer>().enabled = false;
        base.transform.Find("boy/hand").GetComponent<SpriteRenderer>().enabled = false;
    }

    public void OnTweenBack(SpriteDrag sd)
    {
        // Runs after the magnifier tweens back, hiding the ray that OnEndDrag left showing.
        sd.transform.Find("xRay/rayShow").gameObject.SetActive(false);
    }

    public void OnSpriteDrag()
    {

    }

    string GetFluoroscopyName(BodyPart part)
    {
        string name = string.Empty;
        switch (part)
        {
            // Empty for the body department, which makes Start hide the magnifier.
            case BodyPart.eBodyDepartment:
                name = string.Empty;
                break;
            case BodyPart.eMuscle:
                name = "fluoroscopy_muscle";
                break;
            case BodyPart.eSkeleton:
                name = "fluoroscopy_skeleton";
                break;
            case BodyPart.eDigestiveSystem:
                name = "fluoroscopy_digestivesystem";
                break;
            case BodyPart.eRespiratorySystem:
                name = "fluoroscopy_respiratorysystem";
                break;
            case BodyPart.eBloodCirculation:
                name = "fluoroscopy_bloodsystem";
                break;
            case BodyPart.eNervousSystem:
                name = "fluoroscopy_nerve";
                break;
            case BodyPart.eUrinarySystem:
                name = "fluoroscopy_urinarysystem";
                break;
            case BodyPart.eEndocrineSystem:
                // The endocrine x-ray has separate boy and girl sprites; every other part uses one
                // sprite for both.
                name = "fluoroscopy_internalsecretion_boy";

                if (GameData.instance.sex == Sex.eGirl)
                {
                    name = "fluoroscopy_internalsecretion_girl";
                }

                break;
            case BodyPart.eImmuneSystem:
                name = "fluoroscopy_immune";
                break;
            default:
                break;
        }

        return name;
    }

    /// <summary>
    /// Maps each body part to the scene that hosts its games; a part with no case gives an empty
    /// scene name.
    /// </summary>
    string GetSceneName(BodyPart part)
    {
        string name = string.Empty;
        switch (part)
        {
            case BodyPart.eBodyDepartment:
                name = "BodyDepartment";
                break;
            case BodyPart.eMuscle:
                name = "Muscle";
                break;
            case BodyPart.eSkeleton:
                name = "Skeleton";
                break;
            case BodyPart.eDigestiveSystem:
                name = "Digestion";
                break;
            case BodyPart.eRespiratorySystem:
                name = "RespiratorySystem";
                break;
            case BodyPart.eBloodCirculation:
                name = "BloodCirculation";
                break;
            case BodyPart.eNervousSystem:
                name = "NervousSystem";
                break;
            case BodyPart.eUrinarySystem:
                name = "UrinarySystem";
                break;
            case BodyPart.eEndocrineSystem:
                name = "EndocrineSystem";
                break;
            case BodyPart.eImmuneSystem:
                name = "ImmuneSystem";
                break;
            default:
                break;
        }

        return name;
    }

    public void OnBackBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        // Puzzle projects go to the home scene, the mini-game project back to body part selection;
        // any other project only plays the sound.
        switch (UIManager.instance.project)
        {
            case Project.eProjectGirlPuzzle:
            case Project.eProjectBoyPuzzle:
                UIManager.instance.GoHomeScene();
                break;
            case Project.eProjectMiniGame:
                SceneManager.LoadScene("BodyPartSelect");
                break;
            default:
                break;
        }
    }

    public void OnHomeBtnClick(Button btn)
    {
        AudioPlayer.Instance.PlaySound("button");
        UIManager.instance.GoHomeScene();
    }

    IEnumerator TakePhoto()
    {
        // Waits until the frame has finished rendering before drawing the quad camera into its own
        // texture.
        yield return new WaitForEndOfFrame();

        Camera camera = quadCameraObj.GetComponent<Camera>();

        RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 0);

        camera.targetTexture = rt;

        camera.Render();

        // Capture's ReadPixels reads from the active render target, so rt must be active before
        // the call.
        RenderTexture.active = rt;
        
        Texture2D texture = Capture();

        // Encoded at quality 90; the bytes are kept by the callback below, so the texture can be
        // destroyed right away.
        byte[] jpgBytes = texture.EncodeToJPG(90);
        Destroy(texture);

        // Assigned rather than added to, so it replaces any earlier permission handler; the image
        // is saved under "HumanBody" only when permission is granted.
        PluginManager.Instance.OnPermissionAction = (value) =>
        {
            if (value)
            {
                PluginManager.Instance.sharePlugin.SaveImage("HumanBody", jpgBytes, jpgBytes.Length);
            }
            else
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    
                }
            }
        };
        PluginManager.Instance.RequestPermission();

        // The camera goes back to the screen and rt is released.
        RenderTexture.active = null;
        camera.targetTexture = null;
        Destroy(rt);
    }

    Texture2D Capture()
    {
        // The capture area lies between the LeftBottom and RightTop objects, projected to screen
        // pixels by Camera.main.
        GameObject left = GameObject.Find("LeftBottom");
        GameObject right = GameObject.Find("RightTop");
        GameObject root = GameObject.Find("Root");

        Vector3 leftBottom = Camera.main.WorldToScreenPoint(left.transform.position);

        // A left or bottom corner below 0 is moved to 0, so the read rectangle starts on screen.
        leftBottom.x = leftBottom.x < 0 ? 0 : leftBottom.x;
        leftBottom.y = leftBottom.y < 0 ? 0 : leftBottom.y;
        Vector3 rightTop = Camera.main.WorldToScreenPoint(right.transform.position);

        // For example, leftBottom.x 100 and rightTop.x 2100 on a 1920 wide screen give a width of
        // 1920 - 100 = 1820.
        float width = rightTop.x > Screen.width ? Screen.width - leftBottom.x : rightTop.x - leftBottom.x;
        float height = rightTop.y > Screen.height ? Screen.height - leftBottom.y : rightTop.y - leftBottom.y;

        Debug.Log("Ori: " + leftBottom.x + ", " + leftBottom.y + "width: " + width + " height: " + height);
        Debug.Log("Screen size: width " + Screen.width + " hegiht " + Screen.height);

        // RGB24 with no mipmaps; width and height are cut to whole pixels.
        Texture2D readablePhoto = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);

        Rect readableLocation = new Rect(leftBottom.x, leftBottom.y, width, height);
        readablePhoto.ReadPixels(readableLocation, 0, 0,false);//从屏幕指定区域读取数据存到Texture2D里面 
        // Apply uploads the pixels read into the texture so it can be encoded and shown.
        readablePhoto.Apply(); 

        return readablePhoto;
    }

    public void OnSpriteTouchClick(SpriteTouch st)
    {
        // Touch targets are told apart by GameObject name.
        if (st.name == "btn_camer")
        {
            SceneManager.LoadScene("CaptureScene");
        }
        else if(st.name == "capture")
        {
            // The button is hidden before TakePhoto starts; ScheduleManager later restores the
            // toolbar, human, boy and normal background and hides the camera view.
            btnCapture.gameObject.SetActive(false);
            StartCoroutine("TakePhoto");

            ScheduleManager.Schedule(() =>
            {
                toolBar.gameObject.SetActive(true);
                cameraBody.transform.parent.gameObject.SetActive(false);
                human.gameObject.SetActive(true);
                boy.gameObject.SetActive(true);
                normalBg.gameObject.SetActive(true);
            }, 2, false, 1);
        }
        else if(st.name == "btn_illustrate")
        {
            GameData.instance.gameType = GameType.eIllustrate;
            string sceneName = GetSceneName(GameData.instance.bodyPart);

            Debug.Log("sceneName: " + sceneName);
            SceneManager.LoadScene(sceneName);
        }
    }

    public void OnSpriteTouchDown(SpriteTouch st)
    {
        // Swaps the button's "bg" child to the pressed sprite; OnSpriteTouchUp swaps it back.
        st.transform.Find("bg").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("GameSelect/UI/btn_2");
    }

    public void OnSpriteTouchUp(SpriteTouch st)
    {
        st.transform.Find("bg").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("GameSelect/UI/btn_1");
        // An unknown name keeps the earlier gameType, but the scene for the current body part
        // still loads.
        switch (st.name)
        {
            case "puzzle":
                GameData.instance.gameType = GameType.ePuzzle;
                break;
            case "game":
                GameData.instance.gameType = GameType.eMiniGame;
                break;
            case "eat":
                GameData.instance.gameType = GameType.eEat;
                break;
            case "illustrate":
                GameData.instance.gameType = GameType.eIllustrate;
                break;
            default:
                break;
        }

        string sceneName = GetSceneName(GameData.instance.bodyPart);

        Debug.Log("sceneName: " + sceneName);
        SceneManager.LoadScene(sceneName);
    }


    /// <summary>
    /// Same scene switch as OnSpriteTouchUp, for UI Buttons with their own names; an unmatched name
    /// also loads the scene with the earlier gameType.
    /// </summary>
    public void OnBtnClick(Button button)
    {
        switch (button.name)
        {
            case "puzzle":
                GameData.instance.gameType = GameType.ePuzzle;
                break;
            case "findTheSame":
                GameData.instance.gameType = GameType.eFindSame;
                break;
            case "eat":
                GameData.instance.gameType = GameType.eEat;
                break;
            case "eatFlipCard":
                GameData.instance.gameType = GameType.eEatFlipCard;
                break;
            default:
                break;
        }

        string sceneName = GetSceneName(GameData.instance.bodyPart);

        Debug.Log("sceneName: " + sceneName);
        SceneManager.LoadScene(sceneName);
    }

    string GetSkinFolderName()
    {
        // Both sexes map to the same folders; anything unmatched stays "whi".
        string folderName = "whi";

        switch (GameData.instance.sex)
        {
            case Sex.eBoy:
                switch (GameData.instance.skin)
                {
                    case SkinColour.eWhite:
                        folderName = "whi";
                        break;
                    case SkinColour.eYello:
                        folderName = "yel";
                        break;
                    case SkinColour.eBrown:
                        folderName = "bro";
                        break;
                    case SkinColour.eBlack:
                        folderName = "bla";
                        break;
                    default:
                        break;
                }
                break;
            case Sex.eGirl:
                switch (GameData.instance.skin)
                {
                    case SkinColour.eWhite:
                        folderName = "whi";
                        break;
                    case SkinColour.eYello:
                        folderName = "yel";
                        break;
                    case SkinColour.eBrown:
                        folderName = "bro";
                        break;
                    case SkinColour.eBlack:
                        folderName = "bla";
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        return folderName;
    }

    /// <summary>
    /// Returns only the prefix; callers append the two-digit frame number. Unmatched sex or skin
    /// falls back to the white girl prefix.
    /// </summary>
    string GetHandFrameName()
    {
        string handName = "Armature_common_wh_girl_";
        switch (GameData.instance.sex)
        {
            case Sex.eBoy:
                switch (GameData.instance.skin)
                {
                    case SkinColour.eWhite:
                        handName = "Armature_common_boy_wh_";
                        break;
                    case SkinColour.eYello:
                        handName = "Armature_common_boy_yel_";
                        break;
                    case SkinColour.eBrown:
                        handName = "Armature_common_boy_bro_";
                        break;
                    case SkinColour.eBlack:
                        handName = "Armature_common_boy_bla_";
                        break;
                    default:
                        break;
                }
                break;
            case Sex.eGirl:
                switch (GameData.instance.skin)
                {
                    case SkinColour.eWhite:
                        handName = "Armature_common_wh_girl_";
                        break;
                    case SkinColour.eYello:
                        handName = "Armature_common_yel_girl_";
                        break;
                    case SkinColour.eBrown:
                        handName = "Armature_common_bro_girl_";
                        break;
                    case SkinColour.eBlack:
                        handName = "Armature_common_bla_girl_";
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }
        return handName;
    }

    IEnumerator playHandAnimation()
    {
        yield return new WaitForSeconds(0.0f);
        // Frame time is added once per coroutine; when it reaches 0.1 s the frame advances and
        // wraps at 20, so frames run 0..19.
        timeAdd += Time.deltaTime;

        if (timeAdd >= 1.0f / fps)
        {
            timeAdd = 0;
            currentFrame++;

            if (currentFrame >= frameCount)
            {
                currentFrame = 0;
            }
        }
        // The eye shows only on frames 15..19, 5 of every 20, and is hidden the rest of the loop.
        if ((currentFrame % frameCount) < 15)
        {
            eye.gameObject.SetActive(false);
        }
        else
        {
            eye.gameObject.SetActive(true);
        }
        // Releases assets, such as earlier hand sprites, that nothing references any longer, on
        // every call.
        Resources.UnloadUnusedAssets();

        // The file number is twice the frame index: frame 7 loads "..._14" and frame 19 loads
        // "..._38".
        handFrameName = GetHandFrameName() + string.Format("{0:D2}", (currentFrame * 2));
        string handPath = "GameSelectPuzzle/frameAnimation/"+ GetSkinFolderName() + "/hand/" + handFrameName;

        handAnimation.sprite = Resources.Load<Sprite>(handPath);
    }
}
