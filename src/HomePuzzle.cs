/*
 * Runs the home screen, which plays an intro over the four skin previews, spins in the body-system
 * buttons and lets the player page between skins and pick a system. Start sets ad, analytics and
 * game state, then takes one of two paths. Coming from the Default scene it plays the full intro
 * (DisplaySkins, then DisplayDeparts, which may finally show the newbie guide); otherwise it
 * raises the logo and shows the skin saved in GameData. Paging changes the shared page index,
 * fades skins with ShowSkin and calls SelectSkin. Shop and "more" go through a parental gate whose
 * handlers unsubscribe themselves and destroy the gate.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HomePuzzle : MonoBehaviour {

    /// <summary>
    /// Index order matters: page, skinColors and the UILock index given in CheckLock all refer to
    /// the same position in this array.
    /// </summary>
    private string[] skins = new string[] {
        "girl_whi",
        "girl_yel",
        "girl_bro",
        "girl_bla"
    };

    public Transform logo;
    public Transform[] departs;
    public Transform[] skinColors;
    public Transform popupCanvas;

    private Transform curSkin;

    public Transform btnPrePage;
    public Transform btnNextPage;

    /// <summary>
    /// Static, so it keeps counting across returns to this scene; every third Start shows an
    /// interstitial.
    /// </summary>
    private static int adCounter = 0;

    public Transform depart;

    public Transform itemsParent;
    public Transform scrollItem;
    public Transform scrollRect;
    public Button storeBtn;
    /// <summary>
    /// Index of the skin shown, always kept in 0..skins.Length-1 by the paging handlers.
    /// </summary>
    private int page;

    private ParentalGate parentalGate;

    /// <summary>
    /// Maps a skin name to its colour; an unlisted name gives eUnknow.
    /// </summary>
    public SkinColour GetColorByName(string colorName) {
        SkinColour skinColour = SkinColour.eUnknow;
        switch (colorName) {
            case "girl_yel":
                skinColour = SkinColour.eYello;
                break;
            case "girl_whi":
                skinColour = SkinColour.eWhite;
                break;
            case "girl_bla":
                skinColour = SkinColour.eBlack;
                break;
            case "girl_bro":
                skinColour = SkinColour.eBrown;
                break;
        }
        return skinColour;
    }

    /// <summary>
    /// Inverse of GetColorByName; a colour with no case gives string.Empty.
    /// </summary>
    public string GetNameByColor(SkinColour skinColour) {
        string skinName = string.Empty;
        switch (skinColour) {
            case SkinColour.eYello:
                skinName = "girl_yel";
                break;
            case SkinColour.eWhite:
                skinName = "girl_whi";
                break;
            case SkinColour.eBlack:
                skinName = "girl_bla";
                break;
            case SkinColour.eBrown:
                skinName = "girl_bro";
                break;
        }
        return skinName;
    }

    /// <summary>
    /// Each skin button loses its click listeners and gets a UILock for character item i. When that
    /// item is unlocked, OnUnlock re-runs SelectSkin, so a purchase takes effect on the skin
    /// showing.
    /// </summary>
    private void CheckLock() {
        for (int i = 0; i < skinColors.Length; i++) {
            GameObject go = skinColors[i].gameObject;
            go.GetComponent<Button>().onClick.RemoveAllListeners();
            UILock uiLock = go.AddComponent<UILock>();
            uiLock.InitLock(ItemType.eCharacters, i, new Vector2(0, 0), MiniStoreUI.StoreType.eComplexion, false);
            uiLock.onUnlock = new UnityAction(OnUnlock);
            ButtonHandle btnHandle = go.AddComponent<ButtonHandle>();
            btnHandle.needParentalGate = false;
        }
    }

    /// <summary>
    /// Loads HomePuzzle/logo_ plus the current language code, and runs again on OnLanguageChanged.
    /// </summary>
    private void ChangeLogoDisplay() {
        string lang = Localization.Instance.GetLanguage();
        string logoFileName = "logo_" + lang;
        logo.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("HomePuzzle/" + logoFileName);
    }

    void OnLanguageChanged() {
        ChangeLogoDisplay();
    }
    void Start() {
        // The store button is hidden once the everything item is owned.
        if (IapManager.instance.IsBuy(ItemType.eAll)) {
            storeBtn.gameObject.SetActive(false);
        }
        //show native icon ad
        PluginManagerAD.Instance.ShowNativeIconAd(true);
        IapManager.instance.CheckIAP();
        ADManager.instance.Showbanner();
        // Counts 1, 2, 3, ... here, so the interstitial fires on the 3rd, 6th, 9th visit and so
        // on.
        adCounter++;
        if (adCounter % 3 == 0) {
            ADManager.instance.ShowInterstitialVideoAd("homepage");
        }
        AnalyAdapter.getInstance().startLevel("Home");
        GameData.instance.isShowEvalute();
        GameData.instance.unlockedItemName = string.Empty;
        LevelBase.debug = false;

        ChangeLogoDisplay();
        CheckLock();
        curSkin = skinColors[0];
        // A first arrival plays the whole intro with page buttons and part icons hidden. A return
        // skips the intro: the logo jumps straight to y 3.5, the saved skin fades in and the page
        // buttons animate after 1 s.
        if (GameData.instance.preScene == "Default") {
            HidePageBtns();
            HideDeparts();
            DisplaySkins();
            logo.GetComponent<DOTweenAnimation>().DOPlay();
        } else {
            logo.transform.DOMoveY(3.5f, 0);
            ShowSelectSkin();
            ScheduleManager.Schedule(() => {
                btnPrePage.GetComponent<DOTweenAnimation>().DOPlay();
                btnNextPage.GetComponent<DOTweenAnimation>().DOPlay();
            }, 1f);
        }

        GameData.instance.preScene = "Home";

        switch (UNInterFace.sharePlugin.GetAdType()) {
            case "admob":
                GoogleMobileAdsScript.Instance().HideBanner();
                break;
            case "baidu":
                baidudemo.Instance().HideBanner();
                break;
        }
        GameData.instance.sex = Sex.eBoy;
        // Stores the colour of the skin on the current page, eWhite after the intro path, since
        // page is still 0 there.
        GameData.instance.skin = GetColorByName(skins[page]);
        AudioPlayer.Instance.PlayBgMusic(BgAudio.bgm_ui.ToString());

        // Starts with the guide mask off; CheckNewbieGuid may turn it on when the intro ends.
        GameObject PopupCanvas = GameObject.Find("PopupCanvas");
        Transform mask = PopupCanvas.transform.Find("NewbieGuideMask");
        mask.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the page whose skin name matches GameData's colour; if none matches, page keeps its
    /// current value.
    /// </summary>
    private void ShowSelectSkin() {
        string name = GetNameByColor(GameData.instance.skin);
        for (int i = 0; i < skins.Length; i++) {
            if (name == skins[i]) {
                page = i;
                break;
            }
        }
        ShowSkin(page);
    }

    private void CheckNewbieGuid() {
        GameObject PopupCanvas = GameObject.Find("PopupCanvas");
        Transform mask = PopupCanvas.transform.Find("NewbieGuideMask");

        if (NewbieGuide.instance.IsNewbieGuided()) {
            mask.gameObject.SetActive(false);
        } else {
            mask.gameObject.SetActive(true);
            // The guide points at the nervous-system icon: its world position is turned into this
            // object's local space because Touch takes a position relative to this transform.
            Transform nervoussystem = this.depart.Find("nervoussystem/icon");
            Vector3 pos = nervoussystem.TransformPoint(Vector3.zero);
            Vector3 localPos = this.transform.InverseTransformPoint(pos);
            NewbieGuide.instance.Touch(this.transform, localPos, 0, -0.1f);
        }
    }

    void Update() {
    }

    /// <summary>
    /// Adds an instant swap to skin idx and then a wait of rate seconds, so each call adds rate
    /// seconds to the sequence.
    /// </summary>
    private void ShowSkin(Sequence sequence, int idx, float rate = 1f) {
        sequence.AppendCallback(delegate () {
            curSkin.gameObject.SetActive(false);
            skinColors[idx].gameObject.SetActive(true);
            curSkin = skinColors[idx];
        });
        sequence.AppendInterval(rate);
    }

    /// <summary>
    /// Cross-fades from curSkin to skin idx with input locked throughout. The new image is made
    /// transparent first so it fades in from nothing, and both lock icons stay hidden until the old
    /// skin is gone. curSkin is only updated in the last callback, so the fade-out still acts on
    /// the old one.
    /// </summary>
    private void ShowSkin(int idx) {
        UIManager.instance.LockScreen();
        skinColors[idx].GetComponent<Image>().DOFade(0, 0f);
        Transform lockIcon = skinColors[idx].Find("[LOCK]");
        if (lockIcon != null) {
            lockIcon.gameObject.SetActive(false);
        }
        if (curSkin.Find("[LOCK]") != null) {
            curSkin.Find("[LOCK]").gameObject.SetActive(false);
        }
        Sequence sequence = DOTween.Sequence();
        sequence.Append(curSkin.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(delegate () {
            curSkin.gameObject.SetActive(false);
        }));
        sequence.AppendCallback(delegate () {
            skinColors[idx].gameObject.SetActive(true);
            if (lockIcon != null) {
                lockIcon.gameObject.SetActive(true);
            }
        });
        sequence.Append(skinColors[idx].GetComponent<Image>().DOFade(1, 1f));
        sequence.AppendCallback(delegate () {
            curSkin = skinColors[idx];
            UIManager.instance.UnlockScreen();
        });
    }

    private void HidePageBtns() {
        btnPrePage.gameObject.SetActive(false);
        btnNextPage.gameObject.SetActive(false);
    }

    private void ShowPageBtns() {
        btnPrePage.gameObject.SetActive(true);
        btnNextPage.gameObject.SetActive(true);
    }

    private void HideDeparts() {
        for (int i = 0; i < departs.Length; i++) {
            departs[i].GetComponentInChildren<Image>().DOFade(0, 0f);
        }
    }

    private void ShowDeparts() {
        for (int i = 0; i < departs.Length; i++) {
            departs[i].GetComponentInChildren<Image>().DOFade(1, 0f);
        }
    }

    private void DisplayDeparts() {
        // Spins the ring of parts 378 degrees, a full turn plus 18, over 3 s while the part images
        // fade in over the same time. Only when the spin ends do the page buttons appear, the
        // screen unlock (locked by DisplaySkins) and the guide check run.
        depart.DORotate(new Vector3(0, 0, 378), 3, RotateMode.FastBeyond360).OnComplete(delegate () {
            ShowPageBtns();
            btnPrePage.GetComponent<DOTweenAnimation>().DOPlay();
            btnNextPage.GetComponent<DOTweenAnimation>().DOPlay();
            UIManager.instance.UnlockScreen();
            CheckNewbieGuid();
        });
        for (int i = 0; i < departs.Length; i++) {
            departs[i].GetComponentInChildren<Image>().DOFade(1, 3f);
        }
    }

    private void DisplaySkins() {
        UIManager.instance.LockScreen();
        Sequence sequence = DOTween.Sequence();
        int index = 0;
        // With four skins, index runs 1, 2, 3, 0, so the preview cycles through all four and ends
        // on skinColors[0], which Start set as curSkin. At 1 s per step the intro takes 4 s.
        for (int i = 1; i <= skins.Length; i++) {
            index = i % skins.Length;
            ShowSkin(sequence, index);
        }
        sequence.OnComplete(delegate () {
            DisplayDeparts();
        });
    }

    /// <summary>
    /// Builds one scroll item per skin icon, named by its index. It stops at the first skin with no
    /// sprite, and it sizes the strip to the sum of the icons' native widths.
    /// </summary>
    protected void InitItems() {
        UIManager.DestroyChildren(itemsParent);

        GameObject pieceGo;
        Transform pieceTf;
        Sprite sprite;
        float iconLen = 0;
        for (int i = 0; i < skins.Length; i++) {
            sprite = GetIconSprite(i);
            if (sprite != null) {
                pieceGo = Object.Instantiate(scrollItem.gameObject);
                pieceTf = pieceGo.transform;
                pieceTf.SetParent(itemsParent);
                pieceTf.localScale = Vector3.one;
                pieceGo.name = i.ToString();
                pieceGo.SetActive(true);
                pieceGo.GetComponent<RectTransform>().SetLocalPosZ(0);
                Transform icon = pieceTf.Find("Icon");
                icon.GetComponentInChildren<Image>().sprite = sprite;
                icon.GetComponentInChildren<Image>().SetNativeSize();
                icon.name = skins[i];
                iconLen += icon.GetComponent<RectTransform>().sizeDelta.x;

                var item = pieceGo.transform.GetComponent<ScrollRectItemClickHandle>();
                if (item == null) {
                    pieceGo.AddComponent<ScrollRectItemClickHandle>();
                }
            } else {
                break;
            }
        }

        RectTransform itemsParentRectTranform = itemsParent.GetComponent<RectTransform>();
        itemsParentRectTranform.sizeDelta = new Vector2(iconLen, itemsParentRectTranform.sizeDelta.y);
    }

    /// <summary>
    /// Sets the strip at once to x = -width + viewport/2, then slides it to x = -viewport/2 over 2
    /// s. For example, a 1000 wide strip in a 400 wide viewport goes from -800 to -200.
    /// </summary>
    private void ScrollToView() {
        RectTransform itemsParentRectTranform = itemsParent.GetComponent<RectTransform>();
        float viewportWidth = scrollRect.GetComponent<RectTransform>().sizeDelta.x;
        itemsParentRectTranform.DOAnchorPosX(-itemsParentRectTranform.sizeDelta.x + viewportWidth / 2, 0);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(itemsParentRectTranform.DOAnchorPosX(-viewportWidth / 2, 2f));
    }

    /// <summary>
    /// Loads HomePuzzle/ plus the skin name; subclasses may override it.
    /// </summary>
    protected virtual Sprite GetIconSprite(int idx) {
        Sprite sprite = null;
        string folderName = "HomePuzzle/";
        string fileName = skins[idx];
        string path = folderName + fileName;
        sprite = Resources.Load<Sprite>(path);
        return sprite;
    }

    private void OnUnlock() {
        SelectSkin();
    }

    /// <summary>
    /// If character item page is owned, GameData takes that skin and every part button is enabled.
    /// Otherwise every part button is disabled, and GameData keeps the last owned skin.
    /// </summary>
    private void SelectSkin() {
        if (IapManager.instance.CheckRights(ItemType.eCharacters, page)) {
            GameData.instance.skin = GetColorByName(skins[page]);
            for (int i = 0; i < departs.Length; i++) {
                departs[i].GetComponentInChildren<Button>().interactable = true;
            }
        } else {
            for (int i = 0; i < departs.Length; i++) {
                departs[i].GetComponentInChildren<Button>().interactable = false;
            }
        }
    }

    public void OnNextPageBtnClick(Button button) {
        AudioPlayer.Instance.PlaySound(GameAudio.button.ToString());
        page++;
        page = page % skins.Length;
        ShowSkin(page);
        SelectSkin();
    }

    public void OnPrePageBtnClick(Button button) {
        AudioPlayer.Instance.PlaySound(GameAudio.button.ToString());
        // Adding skins.Length before the modulo keeps page from going negative: from page 0, -1 +
        // 4 = 3, and 3 % 4 = 3, the last skin.
        page--;
        page = page + skins.Length;
        page = page % skins.Length;
        ShowSkin(page);
        SelectSkin();
    }

    public void OnPartBtnClick(Button btn) {
        //hide native icon ad
        PluginManagerAD.Instance.ShowNativeIconAd(false);
        // The name of the button's parent picks the BodyPart and is also used as the voice clip to
        // play; a name not in the switch gives eUnknow.
        GameData.instance.bodyPart = GetBodyPartByName(btn.transform.parent.name);
        AudioPlayer.Instance.PlayVoice(btn.transform.parent.name);
        UIManager.instance.BackGameSelectScene();
    }

    private BodyPart GetBodyPartByName(string partName) {
        BodyPart bodyPart = BodyPart.eUnknow;
        switch (partName) {
            case "bodyparts":
                bodyPart = BodyPart.eBodyDepartment;
                break;
            case "muscularsystem":
                bodyPart = BodyPart.eMuscle;
                break;
            case "skeletalsystem":
                bodyPart = BodyPart.eSkeleton;
                break;
            case "digestivesystem":
                bodyPart = BodyPart.eDigestiveSystem;
                break;
            case "respiratorysystem":
                bodyPart = BodyPart.eRespiratorySystem;
                break;
            case "circulatorysystem":
                bodyPart = BodyPart.eBloodCirculation;
                break;
            case "nervoussystem":
                bodyPart = BodyPart.eNervousSystem;
                break;
            case "urinarysystem":
                bodyPart = BodyPart.eUrinarySystem;
                break;
            case "endocrinesystem":
                bodyPart = BodyPart.eEndocrineSystem;
                break;
            case "immunesystem":
                bodyPart = BodyPart.eImmuneSystem;
                break;
        }
        return bodyPart;
    }

    public void OnClickBtnShop(Button button) {
        AudioPlayer.Instance.PlaySound(GameAudio.button.ToString());
        // The shop opens only if the pay_estimate switch is on; otherwise a hint message is shown
        // and no gate appears.
        if (IapManager.instance.SwitchState("pay_estimate")) {
            parentalGate = UIManager.instance.ShowParentalGate(popupCanvas);
            parentalGate.onParentAgree += OnParentAgree;
            parentalGate.onParentNotAgree += OnParentNotAgree;
        } else {
            PluginManager.Instance.ShowHint("该计费暂不可用");
        }
    }

    /// <summary>
    /// On either answer, both handlers are removed before the gate is destroyed, so the next gate
    /// starts with no old subscribers.
    /// </summary>
    private void OnParentAgree() {
        UIManager.instance.ShowMainStoreUI(popupCanvas);
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }

    private void OnParentNotAgree() {
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }

    public void OnClickBtnParents(Button button) {
        AudioPlayer.Instance.PlaySound("button");
        UIManager.instance.ShowGameSetting(popupCanvas);
    }

    /// <summary>
    /// The gate for More uses its own handler pair, so agreeing here opens the page rather than the
    /// store.
    /// </summary>
    public void OnClickBtnMore(Button button) {
        parentalGate = UIManager.instance.ShowParentalGate(popupCanvas);
        parentalGate.onParentAgree += OnParentAgreeMore;
        parentalGate.onParentNotAgree += OnParentNotAgreeMore;
    }

    private void OnParentAgreeMore() {
        parentalGate.onParentAgree -= OnParentAgreeMore;
        parentalGate.onParentNotAgree -= OnParentNotAgreeMore;
        Destroy(parentalGate.gameObject);

        PluginManager.Instance.sharePlugin.OpenUrl("http://studio.example/apps");
    }

    private void OnParentNotAgreeMore() {
        parentalGate.onParentAgree -= OnParentAgreeMore;
        parentalGate.onParentNotAgree -= OnParentNotAgreeMore;
        Destroy(parentalGate.gameObject);
    }

    /// <summary>
    /// Bounces the logo: up 0.8 in 0.3 s, then down 0.4 from there in 0.2 s, ending 0.4 above where
    /// it started.
    /// </summary>
    public void OnLogoArrivals() {
        logo.DOLocalMoveY(logo.transform.localPosition.y + 0.8f, 0.3f).SetEase(Ease.InSine).OnComplete(delegate () {
            logo.DOLocalMoveY(logo.transform.localPosition.y - 0.4f, 0.2f).SetEase(Ease.InSine);
        });
    }
}
