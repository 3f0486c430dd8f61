// Issue 4, jobs 1-8: rights, locks, stores, parental gate, settings and eye rest.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The "Game" object told of a language change.</summary>
public class LangListener : MonoBehaviour { public int changes; void OnLanguageChanged() { changes++; } }

/// <summary>A prefab button's persistent call to a method taking the Button.</summary>
public class ClickCall : MonoBehaviour
{
    public MonoBehaviour target; public string method;
    /// <summary>
    /// Awake adds the listener at once, but the lambda reads target and method only on each click,
    /// so setting them after AddComponent, as Wire does, still works. The method is found by name
    /// through reflection and is passed the Button itself.
    /// </summary>
    void Awake() { var b = GetComponent<Button>(); b.onClick.AddListener(() => target.GetType().GetMethod(method).Invoke(target, new object[] { b })); }
}

public class StoreTests
{
    /// <summary>
    /// Each test starts from a reset scene with sound and voice both on, which the settings test
    /// relies on when it toggles them.
    /// </summary>
    public StoreTests() { Scene.Reset(); AudioPlayer.Instance.OnSound = true; AudioPlayer.Instance.OnVoice = true; }

    /// <summary>
    /// Shorthand for the four product keys; Id maps a key to the id the store plugin sees.
    /// </summary>
    const string ALL = IapManager.IAPID_ALL, SKIN = IapManager.IAPID_COMPLEXION, SYS = IapManager.IAPID_SYSTEM, NOADS = IapManager.IAPID_NO_ADS;
    /// <summary>
    /// Path prefixes into the settings prefab: S for the settings tab, K for the eye-protection
    /// tab, and DATE for the gate's entered-digit text.
    /// </summary>
    const string S = "setting/setting/", K = "setting/keepeye/", DATE = "number/bg_txt/txt_date";
    static PluginManager PM { get { return PluginManager.Instance; } }
    static IapPlugin Store { get { return PM.iapPlugin; } }
    static string Id(string key) { return IapManager.instance.GetIAPID(key); }
    /// <summary>
    /// Year follows the clock, so gate answers are built as Year minus an age rather than as fixed
    /// years.
    /// </summary>
    static int Year { get { return DateTime.Now.Year; } }

    /// <summary>
    /// Find returns null on a wrong path, so these helpers fail with a null reference rather than
    /// returning a value.
    /// </summary>
    static bool Active(Transform r, string p) { return r.Find(p).gameObject.activeSelf; }
    static void Click(Transform r, params string[] paths) { foreach (var p in paths) Host.Click(r.Find(p).gameObject); }
    static string TextAt(Transform r, string p) { return r.Find(p).GetComponent<Text>().text; }
    /// <summary>
    /// Creates the node at path under the component and adds a ClickCall, turning that node's
    /// button into a call to the named method on the component.
    /// </summary>
    static void Wire(MonoBehaviour to, string path, string method) { var c = Scene.Node(to.transform, path).gameObject.AddComponent<ClickCall>(); c.target = to; c.method = method; }
    /// <summary>
    /// Each character clicks number/btn_&lt;digit&gt;, so "1980" is four clicks.
    /// </summary>
    static void Digits(Transform pad, string digits) { foreach (var d in digits) Click(pad, "number/btn_" + d); }
    /// <summary>
    /// The factory builds a UI node named after the last path segment, so Prefabs/MiniStore
    /// instances are found as MiniStore(Clone).
    /// </summary>
    static void Prefab(string path, Func<Transform, Component> build) { Host.Prefab(path, () => build(Scene.UI(path.Split('/').Last())).gameObject); }
    static Transform Popup(string name) { return GameObject.Find("PopupCanvas").transform.Find(name); }
    static AudioSource[] Sources { get { return UnityEngine.Object.FindObjectsOfType<AudioSource>(); } }

    /// <summary>
    /// Sets up both canvases plus a Game object whose LangListener counts OnLanguageChanged
    /// messages; tests read that count.
    /// </summary>
    static LangListener Ui() { Scene.Canvas("Canvas"); Scene.Canvas("PopupCanvas"); return Scene.Add<LangListener>("Game"); }

    /// <summary>
    /// Shared store setup: for Full, Complexion and System it sets the public buy&lt;name&gt; field
    /// on StoreUI by reflection, writes -- as the price so a filled price is visible, and wires
    /// btn_buy to OnBuy&lt;name&gt;Btn.
    /// </summary>
    static T Shop<T>(Transform r) where T : StoreUI
    {
        var s = r.gameObject.AddComponent<T>();
        foreach (var o in new[] { "Full", "Complexion", "System" })
        {
            typeof(StoreUI).GetField("buy" + o).SetValue(s, Scene.Node(r, "buy" + o));
            Scene.Node(r, "buy" + o + "/Price/Text").GetComponent<Text>().text = "--";
            Wire(s, "buy" + o + "/btn_buy", "OnBuy" + o + "Btn");
        }
        s.restoreText = Scene.Node(r, "btn_restore/txt").GetComponent<Text>();
        Wire(s, "btn_restore", "OnRestoreBtn"); Wire(s, "btn_close", "OnCloseBtn");
        return s;
    }

    static void StorePrefabs()
    {
        Prefab("Prefabs/MiniStore", r =>
        {
            var s = Shop<MiniStoreUI>(r);
            // The no-ad dialog starts hidden; the mini store test expects btn_free to show it with
            // a message.
            s.noAdDialog = Scene.Node(r, "NoAdDialog").gameObject.AddComponent<MessageDialog>();
            s.noAdDialog.messageText = Scene.Node(r, "NoAdDialog/txt").GetComponent<Text>();
            Wire(s.noAdDialog, "btn_close", "OnCloseBtn");
            s.noAdDialog.gameObject.SetActive(false);
            Wire(s, "btn_mainshop", "OnMainShopBtn"); Wire(s, "btn_free", "OnGetitFreeBtn");
            return s;
        });
        Prefab("Prefabs/MainStore", r =>
        {
            var s = Shop<MainStoreUI>(r);
            // Nodes are made for the info text and the no-ads price; restore reuses the
            // btn_restore node that Shop already created.
            Scene.Node(r, "txt_info"); s.noADs = Scene.Node(r, "noADs"); Scene.Node(s.noADs, "Price"); s.restore = r.Find("btn_restore");
            Wire(s, "noADs/btn_buy", "OnNoADsBtn");
            return s;
        });
    }

    /// <summary>
    /// Builds the digit pad under number/: single characters become btn_0 to btn_9, and longer
    /// names are used as they stand.
    /// </summary>
    static void PadNodes(Transform r) { foreach (var p in "bg_txt/txt_date txt_msg1 txt_msg2 txt_msg3 btn_check btn_delete btn_quit 0 1 2 3 4 5 6 7 8 9".Split(' ')) Scene.Node(r, "number/" + (p.Length == 1 ? "btn_" + p : p)); }

    /// <summary>
    /// Registers every prefab the lock flow instantiates: the button lock, both full-screen locks,
    /// the parental gate with its pad, and the ad tip.
    /// </summary>
    static void LockPrefabs()
    {
        Scene.LockPrefab();
        Prefab("Prefabs/Lock/UILock", r => r);
        Prefab("Prefabs/Lock/FullSceenLock", r => r);
        // LockScene gets an Image and a Button; the factory returns the Button.
        Prefab("Prefabs/Lock/LockScene", r => { r.gameObject.AddComponent<Image>(); return r.gameObject.AddComponent<Button>(); });
        Prefab("Prefabs/ParentalGate", r => { PadNodes(r); return r.gameObject.AddComponent<ParentalGate>(); });
        Prefab("UIPrefab/UI_ADtip", r => r);
    }

    static UILock LockedButton(int idx)
    {
        // The UILock sits on a Canvas child and is tied to the skin store; index 0 is free by the
        // goods table, so it gets no [LOCK] child.
        var l = Scene.Node(GameObject.Find("Canvas").transform, "btn_item" + idx).gameObject.AddComponent<UILock>();
        l.InitLock(ItemType.eCharacters, idx, Vector2.zero, MiniStoreUI.StoreType.eComplexion);
        return l;
    }
    /// <summary>
    /// For index 0, which the rights test shows is free, this returns null.
    /// </summary>
    static UILock SceneLock(int idx) { return UILock.CreateSceneLock(ItemType.eBodysystems, idx, Vector2.zero, MiniStoreUI.StoreType.eSystem); }

    /// <summary>
    /// Builds three tappable skins at x = -4.5, -1.5 and 1.5, each with a collider and a
    /// SpriteTouchHandle locked through the skin store; only index 0 is free.
    /// </summary>
    static SpriteTouchHandle[] Skins()
    {
        Scene.Camera(); Ui(); LockPrefabs(); StorePrefabs();
        return Enumerable.Range(0, 3).Select(i =>
        {
            var go = Scene.Go("skin" + i, null, new Vector3(-4.5f + 3 * i, 0, 0));
            go.AddComponent<BoxCollider2D>();
            var h = go.AddComponent<SpriteTouchHandle>();
            h.InitLock(ItemType.eCharacters, i, MiniStoreUI.StoreType.eComplexion);
            return h;
        }).ToArray();
    }

    // ---- job 1: rights ----
    [Fact]
    public void RightsFollowTheGoodsTableAndOnlyARaisedPurchaseGrantsThem()
    {
        var iap = IapManager.instance;
        // Only character 0 is free among the first four, and body systems 0 to 9 alternate free
        // and locked.
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, 4).Where(i => iap.CheckRights(ItemType.eCharacters, i)));
        Assert.Equal(new[] { 0, 2, 4, 6, 8 }, Enumerable.Range(0, 10).Where(i => iap.CheckRights(ItemType.eBodysystems, i)));
        // The buy calls only send requests: all four reach the plugin in order, and no right is
        // granted until the plugin raises success.
        iap.BuyAll(); iap.BuyComplexion(); iap.BuySystem(); iap.BuyADs();
        var ids = new[] { ALL, SKIN, SYS, NOADS }.Select(Id).ToArray();
        Assert.Equal(ids, Store.Purchases.Select(p => p.productId));
        // The four ids are distinct and non-empty, so each key maps to its own product.
        Assert.Equal(4, ids.Where(id => id != "").Distinct().Count());
        Assert.False(iap.IsBuy(ItemType.eCharacters) || iap.IsBuy(ItemType.eAll) || iap.CheckRights(ItemType.eCharacters, 1));

        int raised = 0;
        iap.onPurchaseItemsSuccess += () => raised++;
        // A raised skin purchase fires onPurchaseItemsSuccess once and unlocks every character,
        // but not body systems and not ad removal.
        PM.RaisePurchaseSuccess(Id(SKIN));
        Assert.Equal(1, raised);
        Assert.True(iap.IsBuy(ItemType.eCharacters) && iap.CheckRights(ItemType.eCharacters, 3));
        Assert.False(iap.CheckRights(ItemType.eBodysystems, 3) || PM.IsAdRemovedByIAP);
        // Buying an owned product sends no new request, so the count stays at four.
        iap.BuyComplexion();
        Assert.Equal(4, Store.Purchases.Count);
        Scene.NoErrors();
    }

    [Fact]
    public void SavedRightsPricesAdsRestoreAndPluginCalls()
    {
        var iap = IapManager.instance;
        // SetRights refuses a free index, and for a locked one returns true only the first time.
        Assert.False(iap.SetRights(ItemType.eBodysystems, 0));
        Assert.True(iap.SetRights(ItemType.eBodysystems, 3) && !iap.SetRights(ItemType.eBodysystems, 3));
        // Index 3 is saved under eBodysystems_4, one past the index; characters follow the same
        // pattern below, with index 1 saved as eCharacters_2.
        Assert.Equal(1, PlayerPrefs.GetInt("eBodysystems_4"));
        // Destroying the manager and reading instance again gives a manager whose rights can only
        // come from the saved prefs.
        UnityEngine.Object.DestroyImmediate(iap.gameObject);
        iap = IapManager.instance;
        Assert.True(iap.CheckRights(ItemType.eBodysystems, 3) && !iap.CheckRights(ItemType.eBodysystems, 9));

        iap.GetIAPInfo();
        // GetIAPInfo requests info for four distinct products.
        Assert.Equal(4, Store.InfoRequests.Distinct().Count());
        // Before any reply the full pack already reports $1.99 and no-ads reports an empty price;
        // a raised info event then fills it.
        Assert.Equal("$1.99|", iap.GetIAPPrice(ALL) + "|" + iap.GetIAPPrice(NOADS));
        PM.RaiseIAPInfo(Id(NOADS), "¥6");
        Assert.Equal("¥6", iap.GetIAPPrice(NOADS));

        // Restore sends a single request; rights arrive with each restore-success event.
        iap.Restore();
        Assert.Equal(1, Store.RestoreRequests);
        Assert.False(iap.CheckADRights());
        PM.RaiseRestoreQuerySuccess(Id(NOADS));
        // A restored no-ads product enables ad rights and the plugin's ad-removed flag; a restored
        // full pack grants everything, up to body system 9.
        Assert.True(iap.CheckADRights() && PM.IsAdRemovedByIAP);
        Assert.False(iap.CheckRights(ItemType.eCharacters, 1));
        PM.RaiseRestoreQuerySuccess(Id(ALL));
        Assert.True(iap.IsBuy(ItemType.eAll) && iap.CheckRights(ItemType.eCharacters, 1) && iap.CheckRights(ItemType.eBodysystems, 9));

        // Codes and clipboard text are handed to the plugin; GoWechat returns false here, while
        // SwitchState reflects that only kefu is on.
        iap.UseRedemptionCode("CODE1"); iap.CopyToClip("wx"); Store.SetSwitch("kefu", true);
        Assert.True(!iap.GoWechat() && iap.SwitchState("kefu") && !iap.SwitchState("wechat") && Store.WechatRequests == 1);
        Assert.Equal(new[] { "CODE1", "wx" }, Store.RedemptionCodes.Concat(Store.Clipboard));
        Scene.NoErrors();
    }

    // ---- job 2: UILock ----
    [Fact]
    public void APurchaseUnlocksTheButtonLockAndTheSceneLockOnTheNextFrame()
    {
        Ui(); LockPrefabs();
        var free = LockedButton(0);
        var locked = LockedButton(1);
        // Character 0 gets no [LOCK] child and character 1 does; a scene lock for body system 3 is
        // parented to Canvas and carries its own [LOCK].
        Assert.True(free.transform.Find("[LOCK]") == null && locked.transform.Find("[LOCK]") != null);
        Assert.Null(SceneLock(0));
        var scene = SceneLock(3);
        Assert.Equal("Canvas", scene.transform.parent.name);
        Assert.NotNull(scene.transform.Find("[LOCK]"));
        int unlocked = 0;
        locked.onUnlock = () => unlocked++;
        Host.Step(1);

        PM.RaisePurchaseSuccess(Id(SKIN));
        // The purchase event alone leaves the lock in place; it goes on the next frame.
        Assert.NotNull(locked.transform.Find("[LOCK]"));
        Host.Step(1);
        // scene == null uses Unity's overloaded equality, which is true once the object is
        // destroyed; onUnlock has fired exactly once by then.
        Assert.True(locked.transform.Find("[LOCK]") == null && scene == null && unlocked == 1);
        Assert.True(IapManager.instance.CheckRights(ItemType.eCharacters, 1));
        Scene.NoErrors();
    }

    [Fact]
    public void AnAdCloseUnlocksForTheSessionOnlyAndActiveHooksTheAdType()
    {
        Ui(); LockPrefabs();
        var scene = SceneLock(3);
        // An ad-unlocked scene lock records its item name when the reward arrives.
        scene.unlockByAds = true; scene.lockItemName = "Skeleton";
        Scene.Add<GoogleMobileAdsScript>("Admob"); Scene.Add<baidudemo>("Baidu");
        Host.Step(1);
        PluginManagerAD.Instance.RaiseAdVideoReward();
        Host.Step(1);
        // The reward removes the lock and stores Skeleton as the unlocked name, but saves no
        // right, so the unlock holds for the session only.
        Assert.True(scene == null && GameData.instance.unlockedItemName == "Skeleton");
        Assert.False(IapManager.instance.CheckRights(ItemType.eBodysystems, 3));

        var admob = GoogleMobileAdsScript.Instance();
        var l = LockedButton(1);
        // Clearing the handler first lets the null check show that Active hooks nothing while
        // AdType is unset.
        admob.OnInterstitialClosed = null;
        l.Active();  // no ad type: nothing hooked
        Assert.Null(admob.OnInterstitialClosed);
        PM.sharePlugin.AdType = "admob";
        l.Active();
        // Closing the interstitial unlocks character 1 after a frame and saves it as
        // eCharacters_2.
        admob.HandleInterstitialClosed(null, EventArgs.Empty);
        Host.Step(1);
        Assert.Null(l.transform.Find("[LOCK]"));
        Assert.Equal(1, PlayerPrefs.GetInt("eCharacters_2"));

        var b = LockedButton(2);
        PM.sharePlugin.AdType = "baidu";
        b.Active();
        // With AdType baidu, the close comes from the baidudemo instance instead.
        baidudemo.Instance().OnInterstitialClosed();
        Host.Step(1);
        Assert.Null(b.transform.Find("[LOCK]"));
        Scene.NoErrors();
    }

    // ---- job 3: SpriteTouchHandle ----
    [Fact]
    public void ALockedSkinOpensTheMiniStoreItsAdCloseUnlocksItAndAPurchaseUnlocksTheRest()
    {
        var skins = Skins();
        Scene.Add<GoogleMobileAdsScript>("Admob");
        SpriteTouch touched = null;
        // Every handle reports taps through onTouchItem; a locked handle must swallow its tap.
        foreach (var s in skins) s.onTouchItem = t => touched = t;
        Host.Step(1);
        Scene.Tap(skins[0].transform);
        Assert.Same(skins[0].GetComponent<SpriteTouch>(), touched);

        touched = null;
        // Tapping locked skin 1 reports nothing and opens the mini store showing only the skin
        // product.
        Scene.Tap(skins[1].transform);
        Assert.Null(touched);
        var store = Popup("MiniStore(Clone)");
        Assert.True(Active(store, "buyComplexion") && !Active(store, "buySystem"));
        // An interstitial close unlocks just the skin that opened the store; skin 2 keeps its
        // lock.
        GoogleMobileAdsScript.Instance().HandleInterstitialClosed(null, EventArgs.Empty);
        Host.Step(1);
        Assert.True(skins[1].transform.Find("[LOCK]") == null && skins[2].transform.Find("[LOCK]") != null);
        Assert.True(IapManager.instance.CheckRights(ItemType.eCharacters, 1));

        PM.RaisePurchaseSuccess(Id(SYS));   // another product: the skins stay locked
        Host.Step(1);
        Assert.NotNull(skins[2].transform.Find("[LOCK]"));
        Assert.Equal(0, PlayerPrefs.GetInt("eCharacters_3"));
        // The skin product unlocks the remaining skin and saves eCharacters_3; after that, skin 2
        // reports taps.
        PM.RaisePurchaseSuccess(Id(SKIN));
        Host.Step(1);
        Assert.Null(skins[2].transform.Find("[LOCK]"));
        Assert.Equal(1, PlayerPrefs.GetInt("eCharacters_3"));
        Scene.Tap(skins[2].transform);
        Assert.Same(skins[2].GetComponent<SpriteTouch>(), touched);
        Scene.NoErrors();
    }

    // ---- job 4: ButtonHandle ----
    static ButtonHandle Handle(int idx, bool gate = false)
    {
        // Stacks a ButtonHandle on a LockedButton, so index 0 is free and index 1 locked; gate
        // decides whether a parent must answer first.
        var h = LockedButton(idx).gameObject.AddComponent<ButtonHandle>(); h.needParentalGate = gate; return h;
    }

    [Fact]
    public void AFreeButtonRunsItsActionALockedOneAsksAParentThenShowsTheMiniStore()
    {
        var game = Ui(); LockPrefabs(); StorePrefabs();
        var free = Handle(0, true);
        var locked = Handle(1, true);
        Button clicked = null;
        free.onClickButton = b => clicked = b;
        Host.Step(1);
        // A free button passes its Button to onClickButton even when the gate is required.
        Host.Click(free.gameObject);
        Assert.Same(free.GetComponent<Button>(), clicked);

        // A locked button opens the parental gate, and the Game object is told of one language
        // change.
        Host.Click(locked.gameObject);
        var gate = Popup("ParentalGate(Clone)");
        Assert.True(gate.gameObject.activeInHierarchy);
        Assert.Equal(1, game.changes);
        Host.Step(1);
        // A year thirty years back is entered and checked; a frame later the gate is gone and the
        // mini store shows the skin product.
        Digits(gate, Year - 30 + "");
        Click(gate, "number/btn_check");
        Host.Step(1);
        Assert.True(gate == null);
        Assert.True(Active(Popup("MiniStore(Clone)"), "buyComplexion"));
        Scene.NoErrors();
    }

    [Fact]
    public void ALockedButtonFollowsTheSwitches()
    {
        Ui(); LockPrefabs(); StorePrefabs();
        var pay = Handle(1).gameObject;
        var ad = Handle(2);
        ad.GetComponent<UILock>().unlockByAds = true;
        Host.Step(1);
        // With every switch off, the pay button gives a hint through PluginManager and the ad
        // button a toast through SSCInternalAdapter; the texts are compared as they stand.
        Host.Click(pay);
        Assert.Equal(new[] { "该计费暂不可用" }, PM.Hints);
        Host.Click(ad.gameObject);
        Assert.Equal(new[] { "该模块暂未开放" }, SSCInternalAdapter.getInstance().Toasts);

        // Turning on pay_estimate makes the pay button open the main store instead.
        Store.SetSwitch("pay_estimate", true);
        Host.Click(pay);
        Assert.NotNull(Popup("MainStore(Clone)"));
        // With incentive_ad_2 on but no reward ad ready, the ad button shows ADTip under Canvas;
        // once ready, it requests a reward ad tagged free.
        Store.SetSwitch("incentive_ad_2", true);
        Host.Click(ad.gameObject);
        Assert.NotNull(GameObject.Find("Canvas/ADTip"));
        ADManager.instance.RewardAdReady = true;
        Host.Click(ad.gameObject);
        Assert.Equal(new[] { "free" }, ADManager.instance.RewardAdRequests);
        Scene.NoErrors();
    }

    // ---- job 5: stores ----
    [Fact]
    public void TheMainStoreShowsPricesBuysRestoresAndClosesBehindALock()
    {
        Ui(); StorePrefabs();
        // Prices raised before the store opens show at once; complexion gets none and keeps the --
        // placeholder.
        PM.RaiseIAPInfo(Id(SYS), "$0.99");
        PM.RaiseIAPInfo(Id(NOADS), "$0.49");
        // NoAdAmount 6, AdTip and ad removal together make txt_info show, with the amount in its
        // text.
        ADManager.instance.NoAdAmount = 6; ADManager.instance.AdTip = true; PM.IsAdRemovedByIAP = true;
        UIManager.instance.ShowMainStoreUI(GameObject.Find("PopupCanvas").transform);
        Host.Step(1);
        var s = Popup("MainStore(Clone)");
        Assert.True(Active(s, "txt_info") && TextAt(s, "txt_info") == "付费6元移除强制广告");
        Assert.Equal(new[] { "$1.99", "--", "$0.99", "$0.49", "Restore" },
            new[] { "buyFull/Price/Text", "buyComplexion/Price/Text", "buySystem/Price/Text", "noADs/Price", "btn_restore/txt" }.Select(p => TextAt(s, p)));

        // One second in, a buy click sends nothing; after 1.1 s more, each buy sends its product
        // in order and restore sends one request.
        Host.StepSeconds(1f);
        Click(s, "buyFull/btn_buy");
        Assert.Empty(Store.Purchases);  // the store opens behind a 2 s lock
        Host.StepSeconds(1.1f);
        Click(s, "buyFull/btn_buy", "buyComplexion/btn_buy", "buySystem/btn_buy", "noADs/btn_buy", "btn_restore");
        Assert.Equal(new[] { ALL, SKIN, SYS, NOADS }.Select(Id), Store.Purchases.Select(p => p.productId));
        Assert.Equal(1, Store.RestoreRequests);

        // While closing, UI input is off and the store still exists at 0.2 s; by 0.6 s it is
        // destroyed and input is back.
        Click(s, "btn_close");
        Host.StepSeconds(0.2f);
        Assert.True(!Host.UIInputEnabled && s != null);
        Host.StepSeconds(0.4f);
        Assert.True(s == null && Host.UIInputEnabled);
        Scene.Add<UIManager>("UIManager");
        UIManager.instance.CloseMainStoreUI();  // a placed manager that opened no store
        Scene.NoErrors();
    }

    [Fact]
    public void TheMiniStoreOffersOneProductSwapsToTheMainStoreAndHasNoFreeAd()
    {
        Ui(); StorePrefabs();
        // A system store shows only buySystem; asking for eUnknow afterwards leaves that choice in
        // place.
        UIManager.ShowMiniStoreUI(GameObject.Find("PopupCanvas").transform, MiniStoreUI.StoreType.eSystem);
        var s = Popup("MiniStore(Clone)");
        Assert.True(!Active(s, "buyComplexion") && Active(s, "buySystem"));
        s.GetComponent<MiniStoreUI>().ShowStore(MiniStoreUI.StoreType.eUnknow);
        Assert.True(Active(s, "buySystem"));
        // 2.1 seconds clears the opening lock before any button is pressed.
        Host.StepSeconds(2.1f);

        // With no video ready, btn_free shows the no-ad dialog and its message, and the dialog's
        // close button hides it.
        Click(s, "btn_free");
        Assert.True(Active(s, "NoAdDialog"));
        Assert.Equal("No video is ready right now. Please try again later.", TextAt(s, "NoAdDialog/txt"));
        Click(s, "NoAdDialog/btn_close");
        Assert.False(Active(s, "NoAdDialog"));

        // Two clicks a frame apart still leave a single MainStoreUI under PopupCanvas, and the
        // mini store is destroyed within 0.6 s.
        Click(s, "btn_mainshop");
        Host.Step(1);
        Click(s, "btn_mainshop");
        Host.StepSeconds(0.6f);
        Assert.True(s == null);
        Assert.Single(GameObject.Find("PopupCanvas").GetComponentsInChildren<MainStoreUI>());
        Scene.NoErrors();
    }

    // ---- job 6: parental gate ----
    [Fact]
    public void TheGateTakesFourDigitsAndAgreesOnlyForAnAdultYear()
    {
        var game = Ui(); LockPrefabs();
        // ShowParentalGate returns the gate, so the test can count onParentAgree and
        // onParentNotAgree calls.
        var gate = UIManager.instance.ShowParentalGate(GameObject.Find("PopupCanvas").transform);
        int agree = 0, refuse = 0;
        gate.onParentAgree += () => agree++; gate.onParentNotAgree += () => refuse++;
        Host.Step(1);
        var t = gate.transform;
        // The fifth digit is dropped, leaving 1980; delete then removes the last digit, giving
        // 198.
        Digits(t, "19801");
        Assert.Equal("1980", TextAt(t, DATE));
        Click(t, "number/btn_delete");
        Assert.Equal("198", TextAt(t, DATE));
        // The first pass checks the leftover 198, which is too short; the next two are 15 and 101
        // years back. Each check clears the date and none calls agree.
        foreach (var y in new[] { "", Year - 15 + "", Year - 101 + "" })
        {
            Digits(t, y);
            Click(t, "number/btn_check");
            Assert.Equal("", TextAt(t, DATE));
        }
        Assert.Contains(Sources, a => a.clip != null && a.clip.name == "Effect");
        Assert.Equal(0, agree);
        // Sixteen years back is accepted and kept, and a hundred years back is also accepted, so
        // 16 and 100 both pass while 15 and 101 fail.
        Digits(t, Year - 16 + "");
        Click(t, "number/btn_check");
        Assert.Equal(Year - 16 + "", TextAt(t, DATE));
        // Four deletes empty the kept year before the next entry.
        Click(t, "number/btn_delete", "number/btn_delete", "number/btn_delete", "number/btn_delete");
        Digits(t, Year - 100 + "");
        // After the accepted check, quit counts as the single refusal.
        Click(t, "number/btn_check", "number/btn_quit");
        Assert.True(agree == 2 && refuse == 1);

        Digits(t, "12");
        // RefreshText after switching CustomLanguage clears the typed digits, notifies the Game
        // object once more, turns txt_msg2 180 degrees on Y and sets the Arabic font.
        PlayerPrefs.SetString("CustomLanguage", "Arabic");
        gate.RefreshText();
        Assert.True(game.changes == 2 && TextAt(t, DATE) == "");
        Assert.Equal("Are you a grown-up?", TextAt(t, "number/txt_msg1"));
        Assert.Equal(180f, t.Find("number/txt_msg2").localEulerAngles.y, 1);
        Assert.Equal("Arabic", t.Find("number/txt_msg3").GetComponent<Text>().font.name);
        Scene.NoErrors();
    }

    // ---- job 7: settings ----
    static readonly string[] Langs = "English Arabic French Deutsch Spanish Russian Italian Japanese SimplifiedChiese TraditionalChinese Korean".Split(' ');
    static void SettingPrefab()
    {
        // Builds the settings prefab: tabs, rating, language and region-split social buttons, and
        // two toggle groups. GameTime offers 15 to 60 minutes with 60 on, and RelaxTime 2 to 15
        // with 2 on. The close ball sits at x -50 and the open ball at 48.
        Prefab("UIPrefab/GameSetting", r =>
        {
            PadNodes(r);
            foreach (var p in "btn_keepeye btn_quit btn_score btn_setting btn_social keepeye/Model/ball_close keepeye/Model/ball_open keepeye/txt_model keepeye/choosetime/txt_gametime keepeye/choosetime/txt_relaxtime score/txt_like setting/btn_about setting/btn_exchange setting/toggle_music setting/toggle_sound setting/toggle_voice".Split(' '))
                Scene.Node(r, "setting/" + p);
            foreach (var p in "score/btn_like/txt_like score/btn_dislike/txt_dislike score/bg_score/btn_agree/txt_agree score/bg_score/btn_disagree/txt_disagree score/bg_score/txt_score".Split(' '))
                Scene.Node(r, "setting/" + p);
            foreach (var b in "chooselanguage evaluation privacypolicy removeadvertising restore serviceTerms".Split(' ')) Scene.Node(r, S + "btn_" + b + "/txt_" + b);
            // Each entry turns region/name into region/btn_name, so china/wechat becomes
            // setting/social/china/btn_wechat/txt_attention.
            foreach (var b in "china/wechat china/youku china/microblog other/twtter other/insta other/facebook other/youtube".Split(' '))
                Scene.Node(r, "setting/social/" + b.Replace("/", "/btn_") + "/txt_attention");
            foreach (var l in Langs) Scene.Node(r, S + "chooseLanguage/Content/btn_" + l);
            foreach (var g in new[] { "GameTime 15 30 45 60", "RelaxTime 2 5 10 15" })
            {
                var w = g.Split(' ');
                var group = Scene.Node(r, K + "choosetime/" + w[0]).gameObject.AddComponent<ToggleGroup>();
                for (int i = 1; i < 5; i++) { var t = Scene.Node(group.transform, w[i] + "minutes").GetComponent<Toggle>(); t.isOn = w[i] == "60" || w[i] == "2"; t.group = group; }
            }
            ((RectTransform)r.Find(K + "Model/ball_close")).anchoredPosition = new Vector2(-50, 0);
            ((RectTransform)r.Find(K + "Model/ball_open")).anchoredPosition = new Vector2(48, 0);
            // The pad, sub-tabs, rating dialog, language list and close ball start hidden.
            foreach (var p in "number setting/score setting/keepeye setting/social setting/score/bg_score setting/setting/chooseLanguage setting/keepeye/Model/ball_close".Split(' '))
                r.Find(p).gameObject.SetActive(false);
            return r.gameObject.AddComponent<GameSettingCon>();
        });
    }

    /// <summary>
    /// Places a GameManager, registers the settings and lock prefabs, opens settings on PopupCanvas
    /// and steps one frame.
    /// </summary>
    static Transform Settings()
    {
        Scene.Add<GameManager>("GameManager");
        SettingPrefab(); LockPrefabs();
        UIManager.instance.ShowGameSetting(GameObject.Find("PopupCanvas").transform);
        Host.Step(1);
        return Popup("GameSetting(Clone)");
    }
    /// <summary>
    /// Reads a private instance field by name, so GameManager state can be checked directly.
    /// </summary>
    static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
    /// <summary>
    /// Opens the settings tab, then the language list, and picks language l.
    /// </summary>
    static void Language(Transform r, string l) { Click(r, "setting/btn_setting", S + "btn_chooselanguage", S + "chooseLanguage/Content/btn_" + l); }

    [Fact]
    public void SettingsTabsEyeProtectionTimesAudioAndLanguage()
    {
        var game = Ui();
        var r = Settings();
        // Settings opens on the settings tab, with the pad and btn_about hidden.
        Assert.True(Active(r, "setting/setting") && !Active(r, "number") && !Active(r, S + "btn_about"));
        Click(r, "setting/btn_keepeye");
        Assert.True(Active(r, "setting/keepeye") && !Active(r, "setting/setting"));

        var gm = GameManager.instance;
        // Choosing 15 minutes of play and 5 of rest gives 900 and 300 seconds.
        Click(r, K + "choosetime/GameTime/15minutes", K + "choosetime/RelaxTime/5minutes");
        Assert.Equal(900f, Field<float>(gm, "GameTime"));
        Assert.Equal(300f, gm.GetRelaxReminTime());
        // Clicking Model turns eye mode off at once; 0.2 s later the close ball shows and the time
        // choices hide.
        Click(r, K + "Model");
        Assert.False(Field<bool>(gm, "isKeepEyeMode"));
        Host.StepSeconds(0.2f);
        Assert.True(Active(r, K + "Model/ball_close") && !Active(r, K + "Model/ball_open") && !Active(r, K + "choosetime"));
        // Turning it back on takes a frame and brings back 3600 s of play and 120 s of rest,
        // matching the 60 and 2 minute toggles; the close ball keeps its -50 position.
        Click(r, K + "Model");
        Host.Step(1);
        Assert.True(Field<bool>(gm, "isKeepEyeMode"));
        Host.StepSeconds(0.2f);
        Assert.True(Active(r, K + "Model/ball_open") && Active(r, K + "choosetime"));
        Assert.Equal(-50f, ((RectTransform)r.Find(K + "Model/ball_close")).anchoredPosition.x);
        Assert.Equal(3600f, Field<float>(gm, "GameTime"));
        Assert.Equal(120f, gm.GetRelaxReminTime());

        var a = AudioPlayer.Instance;
        // Voice off leaves sound on, while sound off also turns voice off.
        Click(r, "setting/btn_setting", S + "toggle_voice");
        Assert.True(a.OnSound && !a.OnVoice);
        Click(r, S + "toggle_sound");
        Assert.False(a.OnSound || a.OnVoice);
        // Voice and sound come back on and music goes off; turning music on leaves all three on
        // and plays bgm_ui.
        Click(r, S + "toggle_voice", S + "toggle_sound", S + "toggle_music");
        Assert.False(a.OnBgMusic);
        Click(r, S + "toggle_music");
        Assert.True(a.OnBgMusic && a.OnSound && a.OnVoice);
        Assert.Contains(Sources, s => s.clip != null && s.clip.name == "bgm_ui" && s.isPlaying);

        int changes = game.changes;
        Click(r, S + "btn_chooselanguage");
        Assert.True(Active(r, S + "chooseLanguage"));
        // Picking SimplifiedChiese stores ChineseSimplified, closes the list, relabels the
        // buttons, switches the eye-tab font, shows the china social group and notifies the Game
        // object once.
        Click(r, S + "chooseLanguage/Content/btn_SimplifiedChiese");
        Assert.False(Active(r, S + "chooseLanguage"));
        Assert.Equal("ChineseSimplified", PlayerPrefs.GetString("CustomLanguage"));
        Assert.Equal("去除广告|语言", TextAt(r, S + "btn_removeadvertising/txt_removeadvertising") + "|" + TextAt(r, S + "btn_chooselanguage/txt_chooselanguage"));
        Assert.Equal("SimplifiedChinese", r.Find(K + "txt_model").GetComponent<Text>().font.name);
        Assert.True(Active(r, "setting/social/china") && !Active(r, "setting/social/other") && game.changes == changes + 1);
        // Cycling through every language ends on Korean, which shows the other social group.
        foreach (var l in Langs) Language(r, l);
        Assert.True(!Active(r, S + "chooseLanguage") && PlayerPrefs.GetString("CustomLanguage") == "Korean");
        Assert.True(Active(r, "setting/social/other") && !Active(r, "setting/social/china"));
        Scene.NoErrors();
    }

    [Fact]
    public void SettingsScorePurchasesPagesSocialAndQuit()
    {
        Ui();
        Store.SetSwitch("kefu", true);
        Prefab("UIPrefab/UI_Exchange", x => x);
        Prefab("UIPrefab/UI_AboutUs", x => x);
        var r = Settings();
        var urls = PM.sharePlugin.OpenedUrls;
        // Liking opens the rating dialog and agreeing opens a review URL; disagree and then
        // dislike hide the dialog and both rating buttons.
        Click(r, "setting/btn_score", "setting/score/btn_like");
        Assert.True(Active(r, "setting/score/bg_score"));
        Click(r, "setting/score/bg_score/btn_agree");
        Assert.Contains("action=write-review", urls.Last());
        Click(r, "setting/score/bg_score/btn_disagree", "setting/score/btn_dislike");
        Assert.False(Active(r, "setting/score/bg_score") || Active(r, "setting/score/btn_like") || Active(r, "setting/score/btn_dislike"));

        Click(r, "setting/btn_setting");
        // Only removeadvertising buys here, the no-ads product. Evaluation asks for one rating and
        // restore sends one request. Terms and privacy open pages in that order, and exchange and
        // about open their popups.
        foreach (var b in "removeadvertising evaluation restore serviceTerms privacypolicy exchange about".Split(' ')) Click(r, S + "btn_" + b);
        Assert.Equal(Id(NOADS), Store.Purchases.Single().productId);
        Assert.True(AnalyAdapter.getInstance().RateusRequests == 1 && Store.RestoreRequests == 1);
        Assert.EndsWith("Terms_of_sevrice.html", urls[urls.Count - 2]);
        Assert.EndsWith("Privacy_policy.html", urls.Last());
        Assert.True(Popup("UI_Exchange") != null && Popup("AboutUs") != null);

        // A social button first shows the pad, and quit hides it.
        Click(r, "setting/btn_social", "setting/social/other/btn_twtter");
        Assert.True(Active(r, "number"));
        Click(r, "number/btn_quit");
        Assert.False(Active(r, "number"));
        // Clicks a social button, enters the year age years back, checks it, and returns the last
        // opened URL.
        string Follow(string button, int age)
        {
            Click(r, "setting/social/" + button);
            Digits(r, Year - age + "");
            Click(r, "number/btn_check");
            return urls.Last();
        }
        int opened = urls.Count;
        // A ten-year-old's answer opens nothing and clears the date; at forty the page opens and
        // the pad hides.
        Follow("other/btn_twtter", 10);
        Assert.True(Active(r, "number") && TextAt(r, DATE) == "" && urls.Count == opened);
        Assert.Equal("http://twitter.com/PlayStudioGames", Follow("other/btn_twtter", 40));
        Assert.False(Active(r, "number"));
        Assert.Equal("http://www.instagram.com/playstudiogames/", Follow("other/btn_insta", 40));
        Assert.Equal("http://www.facebook.com/playstudiogames", Follow("other/btn_facebook", 40));
        Assert.Equal("https://www.youtube.com/channel/YOUR_CHANNEL_ID", Follow("other/btn_youtube", 40));
        // After switching to SimplifiedChiese, the china buttons are the ones followed.
        Language(r, "SimplifiedChiese");
        Click(r, "setting/btn_social");
        Assert.Equal("http://weibo.com/playstudiogames", Follow("china/btn_microblog", 40));
        Assert.Equal("http://i.youku.com/playstudiogames", Follow("china/btn_youku", 40));

        // Quit hides the settings and moves them under UIManager; showing them on Canvas reparents
        // them and reopens the settings tab with the pad hidden.
        Click(r, "setting/btn_quit");
        Host.StepSeconds(0.6f);
        Assert.True(!r.gameObject.activeSelf && r.parent == UIManager.instance.transform);
        UIManager.instance.ShowGameSetting(GameObject.Find("Canvas").transform);
        Assert.True(r.gameObject.activeInHierarchy && Active(r, "setting") && !Active(r, "number") && r.parent.name == "Canvas");
        Scene.NoErrors();
    }

    // ---- job 8: eye rest ----
    static GameManager EyeRest(bool popup)
    {
        // With popup false only Canvas exists, which the last test uses to see the break placed
        // there.
        if (popup) Ui(); else Scene.Canvas("Canvas");
        Prefab("Prefabs/Releax/Releax", r =>
        {
            var x = r.gameObject.AddComponent<Releax>();
            x.relaxTime = Scene.Node(r, "txt_time").GetComponent<Text>();
            Wire(x, "btn_close", "OnBtnClose");
            return x;
        });
        return Scene.Add<GameManager>("GameManager");
    }

    [Fact]
    public void AfterAnHourOfPlayTheBreakCountsDownThenClosesAndTheCycleRestarts()
    {
        var gm = EyeRest(true);
        SettingPrefab(); LockPrefabs();
        // At one second per frame, each step is one second of play.
        Host.deltaTime = 1f;
        Host.Step(3600);
        Assert.Null(Popup("Releax(Clone)"));
        // The break is not up at 3600 frames; five frames later it shows 1:55 of the two-minute
        // rest.
        Host.Step(5);
        var x = Popup("Releax(Clone)");
        Assert.Equal("1:55", TextAt(x, "txt_time"));
        // 110 more seconds bring it to 0:05, and six more close it and reset rest to 120.
        Host.Step(110);
        Assert.Equal("0:05", TextAt(x, "txt_time"));
        Host.Step(6);
        Assert.True(x == null && gm.GetRelaxReminTime() == 120f);
        // The next break is not up after 3599 more frames, but two further frames bring it.
        Host.Step(3599);
        Assert.Null(Popup("Releax(Clone)"));
        Host.Step(2);
        x = Popup("Releax(Clone)");

        // Closing the break opens the settings; turning eye mode off then removes the break within
        // a frame.
        Click(x, "btn_close");
        Assert.True(Popup("GameSetting(Clone)").gameObject.activeInHierarchy);
        gm.OpenKeepEyeModel(false);
        Host.Step(1);
        Assert.True(x == null);
        // Holding Escape for a frame quits the application.
        Host.SetKey(KeyCode.Escape, true);
        Host.Step(1);
        Assert.True(Application.quitCalled);
        Scene.NoErrors();
    }

    [Fact]
    public void WithoutAPopupCanvasTheBreakShowsOnCanvas()
    {
        // A game time of 1 brings the break within 1.1 s, placed under Canvas since no PopupCanvas
        // exists.
        EyeRest(false).SetGameTime(1);
        Host.StepSeconds(1.1f);
        Assert.NotNull(GameObject.Find("Canvas/Releax(Clone)"));
        Scene.NoErrors();
    }
}
