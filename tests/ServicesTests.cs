// Issue 4, jobs 9-16: popups, language, the Excel readers, audio, ads, the web cam, GameData helpers, OpenWebPage.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BD = baidu;

/// <summary>
/// Exercises the app's service layer through a scripted host: popup pages, localisation, two
/// spreadsheet readers, audio, the AdMob and Baidu ad wrappers, the web-cam helper, GameData
/// helpers and the web-page opener. Each test starts from a reset scene and registers the prefabs,
/// workbooks or clips it needs with the small builders at the top. It then opens pages through
/// UIManager and wires buttons to their handlers with Wire, as a prefab's inspector would. After
/// clicking and stepping the host, it checks the scene, PlayerPrefs, the debug log and the plugin
/// recorders. Destroyed Unity objects compare equal to null, and Destroy only takes effect at the
/// end of a frame, so every "== null" check comes after a Host.Step.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// xUnit builds a fresh instance of the class for each test method, so Scene.Reset runs before
    /// every test and each one starts from an empty scene.
    /// </summary>
    public ServicesTests() { Scene.Reset(); }

    // ---------- builders (the host's part: prefabs as the project holds them) ----------

    static Button Btn(string name, Transform parent)
    {
        // Each button gets an Image beside it, the usual Unity pairing that gives the button a
        // graphic, and is named so that page.Find can reach it by path.
        var rt = Scene.UI(name, parent);
        rt.gameObject.AddComponent<Image>();
        return rt.gameObject.AddComponent<Button>();
    }

    /// <summary>A page prefab: a UI root with the component and a button per name.</summary>
    static void Page<T>(string path, params string[] buttons) where T : Component
    {
        // Registers a factory under the Resources path the opener loads, so the page exists only
        // in the form the test builds.
        Host.Prefab(path, () =>
        {
            // The root takes the last path segment as its name: "UIPrefab/UI_ADtip" gives
            // LastIndexOf 8, so Substring(9) is "UI_ADtip"; a path with no slash gives -1 + 1 = 0
            // and keeps the whole string.
            var rt = Scene.UI(path.Substring(path.LastIndexOf('/') + 1));
            rt.gameObject.AddComponent<T>();
            foreach (var b in buttons) Btn(b, rt);
            return rt.gameObject;
        });
    }

    /// <summary>Wires a page button to its handler as the prefab's inspector entry does (handler(button)).</summary>
    static GameObject Wire(Transform page, string path, Action<Button> handler)
    {
        // Find takes a slash path relative to the page, so nested buttons such as
        // "bg1/btn_confirm" work; the lambda captures b so the handler receives its own button,
        // matching the single-argument inspector call.
        var b = page.Find(path).GetComponent<Button>();
        b.onClick.AddListener(() => handler(b));
        return b.gameObject;
    }

    /// <summary>
    /// Lays out the gate in the shape ParentalGate is expected to search: ten digit buttons plus
    /// check, delete and quit under "number", a date text nested in bg_txt, and three message
    /// texts.
    /// </summary>
    static void ParentalGatePrefab()
    {
        Host.Prefab("Prefabs/ParentalGate", () =>
        {
            var root = Scene.UI("ParentalGate");
            var number = Scene.UI("number", root);
            foreach (var n in new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "check", "delete", "quit" }) Btn("btn_" + n, number);
            Scene.UI("txt_date", Scene.UI("bg_txt", number)).gameObject.AddComponent<Text>();
            for (int i = 1; i <= 3; i++) Scene.UI("txt_msg" + i, number).gameObject.AddComponent<Text>();
            root.gameObject.AddComponent<ParentalGate>();
            return root.gameObject;
        });
    }

    /// <summary>
    /// Presses one digit button per character, so "375" clicks btn_3, btn_7 and btn_5; a character
    /// with no matching button makes Find return null and the access throw.
    /// </summary>
    static void Type(Transform gate, string digits)
    {
        foreach (var c in digits) Host.Click(gate.Find("number/btn_" + c).gameObject);
    }

    static UI_EvaluteCon OpenEvalute(RectTransform canvas)
    {
        // The evaluate flow needs both the gate and the page prefab, so both are registered before
        // ShowEvalute runs.
        Scene.Go("Game");
        ParentalGatePrefab();
        Page<UI_EvaluteCon>("UIPrefab/UI_EvalutePage", "btn_yes", "btn_no", "btn_quit");
        UIManager.instance.ShowEvalute(canvas);
        Host.Step();
        // The page is looked up under "Evalute", not under its prefab root name, so the test
        // expects ShowEvalute to rename the instance it adds.
        return canvas.Find("Evalute").GetComponent<UI_EvaluteCon>();
    }

    /// <summary>A minimal .xlsx (a zip of XML parts) with one sheet of inline-string cells; null leaves a cell blank.</summary>
    static void Xlsx(string path, string sheet, params string[][] rows)
    {
        // The three namespaces the OOXML parts use: the spreadsheet main namespace, package
        // relationships, and office-document relationship types.
        const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        const string rel = "http://schemas.openxmlformats.org/package/2006/relationships";
        const string odr = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        var data = new StringBuilder();
        for (int i = 0; i < rows.Length; i++)
        {
            data.Append("<row r=\"" + (i + 1) + "\">");
            // Rows are numbered from 1 and cells are named by column letter plus row, so the third
            // cell of the second row is C2; the single-letter scheme limits a row to 26 columns,
            // and cell text must hold no XML special characters because it is written as is.
            for (int j = 0; j < rows[i].Length; j++)
                if (rows[i][j] != null)
                    data.Append("<c r=\"" + (char)('A' + j) + (i + 1) + "\" t=\"inlineStr\"><is><t>" + rows[i][j] + "</t></is></c>");
            data.Append("</row>");
        }
        // ZipArchiveMode.Create opens the file as a new one, so any workbook left by an earlier
        // run has to be removed first.
        if (File.Exists(path)) File.Delete(path);
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
        {
            // Each part starts with an XML declaration; the writer is disposed before the next
            // entry is created because a Create-mode archive allows only one open entry at a time.
            Action<string, string> part = (name, xml) =>
            {
                using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + xml);
            };
            // The default entry covers both .rels files, and the overrides give the workbook and
            // sheet parts their content types.
            part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
            // Readers follow the chain from the package relationship to workbook.xml, then via
            // rId1 in workbook.xml.rels to sheet1.xml.
            part("_rels/.rels", "<Relationships xmlns=\"" + rel + "\"><Relationship Id=\"rId1\" Type=\"" + odr + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            // The sheet name lives only in workbook.xml, which is where a reader that logs it has
            // to take it from.
            part("xl/workbook.xml", "<workbook xmlns=\"" + main + "\" xmlns:r=\"" + odr + "\"><sheets><sheet name=\"" + sheet + "\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>");
            part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"" + rel + "\"><Relationship Id=\"rId1\" Type=\"" + odr + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
            part("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"" + main + "\"><sheetData>" + data + "</sheetData></worksheet>");
        }
    }

    /// <summary>The scene's audio sources playing the clip loaded from this Resources path.</summary>
    static int Playing(string path)
    {
        // Matches by reference against the loaded clip, so it relies on Resources.Load returning
        // the one asset registered for the path; stopped or paused sources are not counted.
        var clip = Resources.Load<AudioClip>(path);
        int n = 0;
        foreach (var s in UnityEngine.Object.FindObjectsOfType<AudioSource>()) if (s.clip == clip && s.isPlaying) n++;
        return n;
    }

    /// <summary>Sound assets of one second at these Resources paths.</summary>
    static void Clips(params string[] paths)
    {
        // Registers a one-second clip per path, so the player's load and Playing's load resolve to
        // the same object.
        foreach (var p in paths) Host.RegisterAsset(p, new AudioClip(p, 1f));
    }

    // ---------- job 9: popups ----------

    [Fact]
    public void EvaluteYesGoesThroughTheGateThenRatesAndClosesBoth()
    {
        var canvas = Scene.Canvas();
        var ev = OpenEvalute(canvas);
        // The builder adds no listeners, so each test wires only the buttons it clicks.
        Wire(ev.transform, "btn_yes", ev.YesBtnClcik);
        Host.Click(ev.transform.Find("btn_yes").gameObject);
        Host.Step();
        // The gate is spawned as a clone of its prefab under the same canvas as the page.
        var gate = canvas.Find("ParentalGate(Clone)");
        Assert.True(gate.gameObject.activeSelf);
        var pg = gate.GetComponent<ParentalGate>();
        // Enters a birth year thirty years back; deriving it from the current year keeps the
        // answer the same whenever the test runs.
        Type(gate, (DateTime.Now.Year - 30).ToString());
        Host.Click(gate.Find("number/btn_check").gameObject);
        Host.Step();
        // One agreed check makes exactly one rate request and sets isEvalute, the flag that later
        // stops isShowEvalute from prompting again.
        Assert.Equal(1, AnalyAdapter.getInstance().RateusRequests);
        Assert.Equal(1, PlayerPrefs.GetInt("isEvalute"));
        // Closing must clear both callbacks as well as destroy the gate, so a reference still held
        // to the component cannot fire them.
        Assert.True(gate == null && pg.onParentAgree == null && pg.onParentNotAgree == null);
        Assert.True(ev == null);
        Scene.NoErrors();
    }

    [Fact]
    public void EvaluteGateRefusalClosesOnlyTheGateAndQuitClosesThePage()
    {
        var canvas = Scene.Canvas();
        var ev = OpenEvalute(canvas);
        Wire(ev.transform, "btn_yes", ev.YesBtnClcik);
        var quit = Wire(ev.transform, "btn_quit", ev.QuitBtnClcik);
        Host.Click(ev.transform.Find("btn_yes").gameObject);
        Host.Step();
        var gate = canvas.Find("ParentalGate(Clone)");
        var pg = gate.GetComponent<ParentalGate>();
        // The gate's quit button is the refusal path: it closes only the gate, the evaluate page
        // stays and no rating is requested.
        Host.Click(gate.Find("number/btn_quit").gameObject);
        Host.Step();
        Assert.True(gate == null && pg.onParentAgree == null && pg.onParentNotAgree == null);
        Assert.False(ev == null);
        Assert.Equal(0, AnalyAdapter.getInstance().RateusRequests);
        // Only the page's own quit button closes the page.
        Host.Click(quit);
        Host.Step();
        Assert.True(ev == null);
        Scene.NoErrors();
    }

    [Fact]
    public void EvalutePromptShowsOnceADayAfterFiveGamesWhenTheMarketSwitchIsOn()
    {
        var canvas = Scene.Canvas();
        Page<UI_EvaluteCon>("UIPrefab/UI_EvalutePage");
        Scene.LevelUpAssets();
        var level = Scene.Add<UrinarySystemGame>("Game");
        Host.Step();
        // A game counts as won when LevelUp is sent to the level object, as a finished level
        // would.
        void Win(int games) { for (int i = 0; i < games; i++) level.gameObject.SendMessage("LevelUp"); }
        // Four wins stay below the five-game threshold even with the market switch on.
        Win(4);
        PluginManager.Instance.iapPlugin.SetSwitch("showMarket", true);
        GameData.instance.isShowEvalute();
        Assert.Null(canvas.Find("Evalute"));    // four games
        // The fifth win meets the count, but the market switch is off, which is enough on its own
        // to block the prompt.
        Win(1);
        PluginManager.Instance.iapPlugin.SetSwitch("showMarket", false);
        GameData.instance.isShowEvalute();
        Assert.Null(canvas.Find("Evalute"));    // switch off

        PluginManager.Instance.iapPlugin.SetSwitch("showMarket", true);
        GameData.instance.isShowEvalute();
        // With both conditions met the page opens and EvaluteTime is stamped with a non-empty
        // time.
        Assert.NotNull(canvas.Find("Evalute"));
        Assert.NotEqual("", PlayerPrefs.GetString("EvaluteTime"));

        // The page is closed by hand; five more wins still show nothing, because the stamp is less
        // than a day old.
        UnityEngine.Object.Destroy(canvas.Find("Evalute").gameObject);
        Host.Step();
        Win(5);
        GameData.instance.isShowEvalute();
        Assert.Null(canvas.Find("Evalute"));    // shown less than a day ago

        // The stamp moves two days back in the "yyyy/MM/dd HH:mm:ss" form the code is expected to
        // parse, so only the rated flag set by SetEvaluteEnd can block the next call.
        PlayerPrefs.SetString("EvaluteTime", DateTime.Now.AddDays(-2).ToString("yyyy/MM/dd HH:mm:ss"));
        GameData.instance.SetEvaluteEnd();
        GameData.instance.isShowEvalute();
        Assert.Null(canvas.Find("Evalute"));    // already rated
        // Clearing isEvalute while the day rule is still met brings the prompt back.
        PlayerPrefs.SetInt("isEvalute", 0);
        GameData.instance.isShowEvalute();
        Assert.NotNull(canvas.Find("Evalute"));
        Scene.NoErrors();
    }

    [Fact]
    public void ExchangeSendsTheTypedCodeAndQuits()
    {
        var popup = Scene.Canvas("PopupCanvas");
        Host.Prefab("UIPrefab/UI_Exchange", () =>
        {
            var rt = Scene.UI("UI_Exchange");
            rt.gameObject.AddComponent<UI_Exchange>();
            Scene.UI("InputField", rt).gameObject.AddComponent<InputField>();
            Btn("btn_confirm", rt); Btn("btn_quit", rt);
            return rt.gameObject;
        });
        UIManager.instance.ShowExchangePage(popup);
        var page = popup.Find("UI_Exchange").GetComponent<UI_Exchange>();
        var confirm = Wire(page.transform, "btn_confirm", page.ConfirmBtnClick);
        var quit = Wire(page.transform, "btn_quit", page.QuitBrnClick);
        // The typed text is passed unchanged to the IAP plugin, which records each code it
        // receives.
        page.transform.Find("InputField").GetComponent<InputField>().text = "GIFT-2024";
        Host.Click(confirm);
        Assert.Equal(new[] { "GIFT-2024" }, PluginManager.Instance.iapPlugin.RedemptionCodes);
        Host.Click(quit);
        Host.Step();
        Assert.True(page == null);
        Scene.NoErrors();
    }

    [Fact]
    public void AboutUsShowsWechatOnlyWithTheSwitchCopiesThenGoesAndDialsThePhone()
    {
        var popup = Scene.Canvas("PopupCanvas");
        Host.Prefab("UIPrefab/UI_AboutUs", () =>
        {
            var rt = Scene.UI("UI_AboutUs");
            rt.gameObject.AddComponent<UI_AboutUs>();
            foreach (var b in new[] { "btn_wechat", "btn_phone", "btn_quit" }) Btn(b, rt);
            var bg = Scene.UI("bg1", rt);
            Btn("btn_confirm", bg); Btn("btn_close", bg);
            // bg1 starts hidden, and only the wechat button is expected to reveal it.
            bg.gameObject.SetActive(false);
            return rt.gameObject;
        });
        UIManager.instance.ShowAboutPage(popup);
        Host.Step();
        var off = popup.Find("AboutUs");
        // Without the wechat switch the page opens with the wechat button hidden; that page is
        // destroyed, and a step runs before the second page is looked up.
        Assert.False(off.Find("btn_wechat").gameObject.activeSelf);
        UnityEngine.Object.Destroy(off.gameObject);

        PluginManager.Instance.iapPlugin.SetSwitch("wechat", true);
        UIManager.instance.ShowAboutPage(popup);
        Host.Step();
        var page = popup.Find("AboutUs").GetComponent<UI_AboutUs>();
        var wechat = Wire(page.transform, "btn_wechat", page.WeChatBrnClick);
        Assert.True(wechat.activeSelf);
        Host.Click(wechat);
        // The wechat button copies the account name to the clipboard and opens bg1; confirming
        // there then makes one wechat request.
        Assert.Equal(new[] { "Demo-Studio" }, PluginManager.Instance.iapPlugin.Clipboard);
        var bg = page.transform.Find("bg1");
        Assert.True(bg.gameObject.activeSelf);
        Host.Click(Wire(page.transform, "bg1/btn_confirm", page.ConfirmBtnClick));
        Assert.Equal(1, PluginManager.Instance.iapPlugin.WechatRequests);
        Host.Click(Wire(page.transform, "bg1/btn_close", page.CloseBgClick));
        Assert.False(bg.gameObject.activeSelf);
        Host.Click(Wire(page.transform, "btn_phone", page.PhoneBrnClick));
        // The phone button opens a tel: URL through Application.OpenURL.
        Assert.Equal(new[] { "tel://0000-00000000" }, Application.openedURLs);
        Host.Click(Wire(page.transform, "btn_quit", page.QuitBrnClick));
        Host.Step();
        Assert.True(page == null);
        Scene.NoErrors();
    }

    [Fact]
    public void AdTipQuitPlaysTheButtonAndCloses()
    {
        var canvas = Scene.Canvas();
        Page<UI_ADtip>("UIPrefab/UI_ADtip", "btn_quit");
        UIManager.instance.ShowADPage(canvas);
        var tip = canvas.Find("ADTip").GetComponent<UI_ADtip>();
        Host.Click(Wire(tip.transform, "btn_quit", tip.QuitBtnClick));
        // The button sound is already playing straight after the click, before the step that
        // destroys the tip.
        Assert.Equal(1, Playing("button"));
        Host.Step();
        Assert.True(tip == null);
        Scene.NoErrors();
    }

    [Fact]
    public void PageOpenersFillTheCanvasAndIgnoreANullOne()
    {
        var canvas = Scene.Canvas();
        Page<UI_ADtip>("UIPrefab/UI_ADtip");
        Page<UI_Exchange>("UIPrefab/UI_Exchange");
        Page<MessageDialog>("Prefabs/NoAdsDialog");
        // A null canvas makes the openers do nothing: ShowADPage must not throw and ShowNoAds
        // returns null.
        UIManager.instance.ShowADPage(null);
        Assert.Null(UIManager.instance.ShowNoAds(null));

        UIManager.instance.ShowADPage(canvas);
        UIManager.instance.ShowExchangePage(canvas);
        var dialog = UIManager.instance.ShowNoAds(canvas);
        // Each opener adds exactly one child; all three are active and stretched over the canvas
        // with zero offsets.
        Assert.Equal(3, canvas.childCount);
        Assert.Same(canvas, dialog.transform.parent);
        foreach (Transform page in canvas)
        {
            var rt = (RectTransform)page;
            Assert.True(page.gameObject.activeSelf);
            Assert.Equal(Vector2.zero, rt.offsetMin);
            Assert.Equal(Vector2.zero, rt.offsetMax);
        }
        Scene.NoErrors();
    }

    // ---------- job 10: language ----------

    [Fact]
    public void LocalizedStringsFollowTheChosenLanguage()
    {
        var loc = Localization.Instance;
        // With the host's starting system language and no language chosen, the English text comes
        // back.
        Assert.Equal("Restore", loc.LocalizedString("Restore"));
        // With no explicit choice the system language selects the column; SetLanguageName then
        // overrides it.
        Application.systemLanguage = SystemLanguage.ChineseSimplified;
        Assert.Equal("恢复购买", loc.LocalizedString("Restore"));
        loc.SetLanguageName(Language.ChineseTraditional);
        Assert.Equal("ChineseTraditional", loc.GetLanguage());
        Assert.Equal("恢復購買", loc.LocalizedString("Restore"));
        Assert.StartsWith("免疫系統", loc.LocalizedString("10"));
        loc.SetLanguageName(Language.French);
        // French returns the English text, so a language without its own entries falls back to
        // English.
        Assert.StartsWith("The immune system", loc.LocalizedString("10"));
        // An unknown key yields an empty string, not the key and not an exception.
        Assert.Equal("", loc.LocalizedString("No such key"));
    }

    [Fact]
    public void FoldersAndFontsFollowTheLanguage()
    {
        var loc = Localization.Instance;
        Application.systemLanguage = SystemLanguage.Polish;
        Assert.Equal("Polish", loc.GetLanguage());
        // Voices exist only as English and Chinese, and both Chinese variants share "Chinese/";
        // images follow each language; only Arabic and Simplified Chinese have their own fonts.
        Assert.Equal("English/", loc.GetVoiceFolder());
        Assert.Equal("English/", loc.GetImageFolder());
        Assert.Same(Resources.Load<Font>("Font/English"), loc.GetLangeuageFont());
        loc.SetLanguageName(Language.ChineseTraditional);
        Assert.Equal("Chinese/", loc.GetVoiceFolder());
        Assert.Equal("ChineseTraditional/", loc.GetImageFolder());
        Assert.Same(Resources.Load<Font>("Font/English"), loc.GetLangeuageFont());
        loc.SetLanguageName(Language.Arabic);
        Assert.Equal("English/", loc.GetVoiceFolder());
        Assert.Equal("Arabic/", loc.GetImageFolder());
        Assert.Same(Resources.Load<Font>("Font/Arabic"), loc.GetLangeuageFont());
        loc.SetLanguageName(Language.ChineseSimplified);
        Assert.Same(Resources.Load<Font>("Font/SimplifiedChinese"), loc.GetLangeuageFont());
    }

    [Fact]
    public void ShowXmlLogsTheSheetNameAndEveryCellOfHumanbody()
    {
        // Writes a Humanbody workbook into streaming assets with a blank cell between "Yes" and
        // "Oui"; the expected log holds the sheet name, then each cell row by row, with "" for the
        // blank.
        Xlsx(Application.streamingAssetsPath + "/Humanbody.xlsx", "Texts",
            new[] { "Key", "English" }, new[] { "Yes", null, "Oui" });
        Localization.Instance.ShowXml();
        Assert.Equal(new[] { "Texts", "Key", "English", "", "Yes", "", "Oui" }, Debug.logs.ToArray());
        // Opening with FileShare.None fails while any handle is still open, so this line checks
        // that ShowXml released the workbook.
        File.Open(Application.streamingAssetsPath + "/Humanbody.xlsx", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();   // let go
    }

    // ---------- job 11: NewBehaviourScript ----------

    [Fact]
    public void NewBehaviourScriptLogsEveryCellOfTheFirstSheet()
    {
        // NewBehaviourScript reads UserLevel.xlsx from dataPath; after one step the cells are
        // logged row by row without the sheet name, unlike ShowXml, and blanks again appear as "".
        Xlsx(Application.dataPath + "/UserLevel.xlsx", "Levels",
            new[] { "Level", "Score" }, new[] { "1", null }, new[] { "2", "30" });
        Scene.Add<NewBehaviourScript>("Reader");
        Host.Step();
        Assert.Equal(new[] { "Level", "Score", "1", "", "2", "30" }, Debug.logs.ToArray());
        File.Open(Application.dataPath + "/UserLevel.xlsx", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();   // let go
        Scene.NoErrors();
    }

    // ---------- job 12: audio ----------

    [Fact]
    public void AudioPlaysAndStopsByPathWithTheVoiceFolderOfTheLanguage()
    {
        Clips("Sound/Effect/click", "Sound/Voice/Chinese/hello");
        var ap = AudioPlayer.Instance;
        ap.PlayBgMusic("bgm_game");
        // PlayBgMusic loads from Sound/BgMusic, PlaySound and PlayMusic both from Sound/Effect,
        // and PlayVoice from Sound/Voice plus the language's voice folder, so ChineseSimplified
        // gives Sound/Voice/Chinese/hello.
        ap.PlaySound("click", 0.5f);
        ap.PlayMusic("rain");
        Localization.Instance.SetLanguageName(Language.ChineseSimplified);
        ap.PlayVoice("hello");
        Assert.Equal(1, Playing("Sound/BgMusic/bgm_game"));
        Assert.Equal(1, Playing("Sound/Effect/click"));
        Assert.Equal(1, Playing("Sound/Effect/rain"));
        Assert.Equal(1, Playing("Sound/Voice/Chinese/hello"));
        // Stopping uses the same short names; StopMusicByPath stops the rain clip that PlayMusic
        // started.
        ap.StopSound("click");
        ap.StopMusicByPath("rain");
        ap.StopVoice("hello");
        Assert.Equal(0, Playing("Sound/Effect/click") + Playing("Sound/Effect/rain") + Playing("Sound/Voice/Chinese/hello"));
        Scene.NoErrors();
    }

    [Fact]
    public void SwitchesGateTheirSoundsAndMusicBackOnPlaysBgmUi()
    {
        var ap = AudioPlayer.Instance;
        try
        {
            ap.PlayBgMusic("bgm_game");
            // Turning background music off stops the track already playing, and while a switch is
            // off each later Play call for it starts nothing.
            ap.OnBgMusic = false;
            ap.OnSound = false;
            ap.OnVoice = false;
            Assert.Equal(0, Playing("Sound/BgMusic/bgm_game"));
            ap.PlayBgMusic("bgm_game");
            ap.PlaySound("click");
            ap.PlayMusic("rain");
            ap.PlayVoice("hello");
            Assert.Equal(0, Playing("Sound/BgMusic/bgm_game") + Playing("Sound/Effect/click") + Playing("Sound/Effect/rain") + Playing("Sound/Voice/English/hello"));
            ap.OnBgMusic = true;
            // Switching music back on starts bgm_ui, not the bgm_game that was playing before.
            Assert.Equal(1, Playing("Sound/BgMusic/bgm_ui"));
        }
        finally { ap.OnBgMusic = true; ap.OnSound = true; ap.OnVoice = true; }
        Scene.NoErrors();
    }

    // ---------- job 13: ads ----------

    [Fact]
    public void AdmobScriptInitialisesRequestsAndCallsBack()
    {
        var share = PluginManager.Instance.sharePlugin;
        // The script reads its IDs from the share plugin, so they are set before it starts.
        share.AppID = "app"; share.BannerID = "banner"; share.InterstitialID = "inter";
        var ads = Scene.Add<GoogleMobileAdsScript>("Ads");
        // Instance() already returns the component before its Start, and ShowRewardBasedVideo can
        // be called at that point.
        Assert.Same(ads, GoogleMobileAdsScript.Instance());  // found before its Start
        ads.ShowRewardBasedVideo();
        Host.Step();
        // After one step Start has initialised MobileAds with the app ID and turned on
        // pause-on-background.
        Assert.Equal("app", MobileAds.AppId);
        Assert.True(MobileAds.PauseOnBackground);
        Assert.Same(ads, GoogleMobileAdsScript.Instance());

        int interFailed = 0, rewardFailed = 0, interClosed = 0, rewardClosed = 0;
        ads.OnInterstitialLoadFailed = () => interFailed++;
        ads.OnRewardLoadFailed = () => rewardFailed++;
        ads.OnInterstitialClosed = () => interClosed++;
        ads.OnRewardClosed = () => rewardClosed++;
        // In the host each load fails, so each request fires its failure hook once, and the reward
        // request reaches the SDK once.
        ads.RequestInterstitial();
        ads.RequestRewardBasedVideo();
        Assert.Equal(1, interFailed);
        Assert.Equal(1, rewardFailed);
        Assert.Equal(1, RewardBasedVideoAd.Instance.LoadRequests);
        // ShowInterstitial returns false when no interstitial is loaded.
        Assert.False(ads.ShowInterstitial());
        // The close handlers are called directly, as the SDK events would call them; each forwards
        // to its hook once.
        ads.HandleInterstitialClosed(null, EventArgs.Empty);
        ads.HandleRewardBasedVideoClosed(RewardBasedVideoAd.Instance, EventArgs.Empty);
        Assert.Equal(1, interClosed);
        Assert.Equal(1, rewardClosed);
        UnityEngine.Object.Destroy(ads.gameObject);
        Host.Step();
        // A reward load failure raised after the destroy leaves the count at one, so the destroyed
        // script no longer receives SDK events, while Instance() must still return a live object.
        RewardBasedVideoAd.Instance.LoadAd(null, "");
        Assert.Equal(1, rewardFailed);  // a destroyed script hears no more
        Assert.True(GoogleMobileAdsScript.Instance() != null);
        Scene.NoErrors();
    }

    [Fact]
    public void AdmobBannerHidesShowsAndIsNotRequestedWhileHidden()
    {
        var ads = Scene.Add<GoogleMobileAdsScript>("Ads");
        Host.Step();
        // bannerView is private, so reflection reads it to follow one BannerView object across the
        // calls.
        var field = typeof(GoogleMobileAdsScript).GetField("bannerView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        ads.RequestBanner();
        var banner = (BannerView)field.GetValue(ads);
        // The first request creates a banner at the top of the screen and loads it once.
        Assert.Equal(AdPosition.Top, banner.Position);
        Assert.Equal(1, banner.LoadRequests);
        ads.HideBanner();
        Assert.False(banner.Visible);
        // While the banner is hidden, a new request keeps the same banner.
        ads.RequestBanner();
        Assert.Same(banner, field.GetValue(ads));
        ads.ShowBanner();
        Assert.True(banner.Visible);
        // Once it is shown again, a request destroys the old banner and replaces it.
        ads.RequestBanner();
        Assert.True(banner.Destroyed);
        Assert.NotSame(banner, field.GetValue(ads));
        Scene.NoErrors();
    }

    [Fact]
    public void BaiduInitsForwardsEventsAndLoadsWhenNoInterstitialIsReady()
    {
        PluginManager.Instance.sharePlugin.AppID = "bd-app";
        var bd = Scene.Add<baidudemo>("Baidu");
        // As with the AdMob script, Instance() finds the component before its Start.
        Assert.Same(bd, baidudemo.Instance());
        Host.Step();
        var sdk = BD.Baidu.Instance();
        // Start hands the share plugin's AppID to the SDK.
        Assert.Equal("bd-app", sdk.AppID);
        int failed = 0, closed = 0;
        bd.OnInterstitialLoadFailed = () => failed++;
        bd.OnInterstitialClosed = () => closed++;
        sdk.RaiseInterstitialEvent(BD.BaiduEvent.onAdClose, "");
        Assert.Equal(1, closed);
        // With no interstitial ready, showing triggers one load request; the host fails it, which
        // fires the failure hook.
        bd.ShowInterstitial();
        Assert.Equal(1, sdk.InterstitialLoadRequests);
        Assert.Equal(1, failed);
        bd.ShowBanner();
        Assert.Equal(1, sdk.BannerRequests);
        bd.HideBanner();
        Assert.True(sdk.BannerRemoved);
        UnityEngine.Object.Destroy(bd.gameObject);
        Host.Step();
        // After the destroy a close event no longer reaches the script, so the count stays at one.
        sdk.RaiseInterstitialEvent(BD.BaiduEvent.onAdClose, "");
        Assert.Equal(1, closed);
        Scene.NoErrors();
    }

    [Fact]
    public void AnInterstitialShowsOnEverySecondCall()
    {
        // InterstitialRequests is a live list, so it can be read after each call: the first call
        // requests nothing, the second requests "main", and after four calls there are two
        // requests.
        var shown = ADManager.instance.InterstitialRequests;
        GameData.instance.GetisShowAd();
        Assert.Empty(shown);
        GameData.instance.GetisShowAd();
        Assert.Equal(new[] { "main" }, shown);
        GameData.instance.GetisShowAd();
        GameData.instance.GetisShowAd();
        Assert.Equal(2, shown.Count);
    }

    // ---------- job 14: web cam ----------

    static WebCamTextureHelper WebCam(bool front)
    {
        // Two devices are offered with the back one first, so the front one can only be found by
        // its front-facing flag and not by list order.
        Host.SetWebCams(new WebCamDevice("back", false), new WebCamDevice("front", true));
        var go = Scene.Go("Camera Quad");
        // The object is built inactive so that the mask and the front flag are set before the
        // helper wakes; two steps follow before it is returned.
        go.SetActive(false);
        go.AddComponent<MeshRenderer>();
        var cam = go.AddComponent<WebCamTextureHelper>();
        cam.requestIsFrontFacing = front;
        cam.mask = Scene.Go("mask", go.transform).transform;
        cam.mask.gameObject.SetActive(false);
        go.SetActive(true);
        Host.Step(2);
        return cam;
    }

    [Fact]
    public void TheFrontCameraPlaysOntoTheQuadAndTheMaskShows()
    {
        var cam = WebCam(true);
        // The helper puts a playing WebCamTexture for the chosen device on the quad's material.
        var tex = (WebCamTexture)cam.GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal("front", tex.deviceName);
        Assert.True(tex.isPlaying);
        Assert.Equal("front", cam.requestDeviceName);
        Assert.True(cam.mask.gameObject.activeSelf);
        // A matched device shows the mask and turns the quad 90 degrees about z, checked to three
        // decimal places.
        Assert.Equal(90f, cam.transform.eulerAngles.z, 3);

        // the photo series takes one photo per 0.3 s of game time and, like a single photo, frees each texture
        int made = Host.LiveTextures<Texture2D>();
        // Both coroutines run for 0.6 seconds; the log filter counts entries ending in
        // "(UnityEngine.Texture2D)", the form Unity gives a texture object's ToString.
        cam.StartCoroutine(cam.SeriousPhotoes());
        cam.StartCoroutine(cam.GetTexture());
        Host.StepSeconds(0.6f);
        Assert.Equal(2, Debug.logs.FindAll(l => l.EndsWith("(UnityEngine.Texture2D)")).Count);
        Assert.Equal(made, Host.LiveTextures<Texture2D>());
        Scene.NoErrors();
    }

    [Fact]
    public void TheBackCameraIsChosenWhenAskedAndNoMatchLeavesTheMaskOff()
    {
        Assert.Equal("back", WebCam(false).requestDeviceName);
        Scene.Reset();
        // Here only a back device exists and the object is active from the start; the expected
        // result is no match, so the mask stays off and the material has no texture.
        Host.SetWebCams(new WebCamDevice("back", false));
        var go = Scene.Go("Camera Quad");
        go.AddComponent<MeshRenderer>();
        var cam = go.AddComponent<WebCamTextureHelper>();
        cam.mask = Scene.Go("mask", go.transform).transform;
        cam.mask.gameObject.SetActive(false);
        Host.Step(2);
        Assert.False(cam.mask.gameObject.activeSelf);
        Assert.Null(cam.GetComponent<MeshRenderer>().material.mainTexture);
        Scene.NoErrors();
    }

    // ---------- job 15: GameData helpers ----------

    [Fact]
    public void SavePathsAndVideoNamesFollowThePlatform()
    {
        var gd = GameData.instance;
        string persistent = Application.persistentDataPath;
        // By default every path sits under persistentDataPath with a fixed file name.
        Assert.Equal(persistent + "/Video/tmp.mp4", gd.getVideoSavePath());
        Assert.Equal(persistent + "/Video/tmp.avi", gd.getOriVideoSavePath());
        Assert.Equal(persistent + "/VideoDeco/", gd.getVideoDecorationSaveDir());
        Assert.Equal(persistent + "/toShare.png", gd.getPhotoSaveToSharePath());
        string name = gd.generateVideoName();
        Assert.Equal(name, gd.getVideoName());
        // generateVideoName stores the name it returns, and that name holds no colon, slash or
        // space, so it can stand as a file name.
        Assert.Equal(-1, name.IndexOfAny(new[] { ':', '/', ' ' }));

        // In the Windows editor the photo directory moves to the project folder, dataPath without
        // its trailing "Assets", and the video path uses the generated name with .avi.
        Application.platform = RuntimePlatform.WindowsEditor;
        string project = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length);
        Assert.Equal(project + "/", gd.getPhotoSaveDir());
        Assert.Equal(project + "/Video/" + name + ".avi", gd.getVideoSavePath());
    }

    [Fact]
    public void SurpriseAndFlashlightPrefsAndColourNames()
    {
        var gd = GameData.instance;
        Assert.False(gd.isSupriseUnlocked(3));
        gd.unlockSuprise(3);
        Assert.True(gd.isSupriseUnlocked(3));
        gd.setSurpriseIndex(5);
        Assert.False(gd.unlockedAllSurprise());
        gd.setSurpriseIndex(12);
        // setSurpriseIndex(12) reads back as 7, so the index is capped, and reaching that cap
        // counts as all unlocked, while 5 does not.
        Assert.Equal(7, gd.getSurpriseIndex());
        Assert.True(gd.unlockedAllSurprise());

        Assert.False(gd.flashLightOpened());
        // setFlashLightOpened(true) stores state eOn, and eAuto does not count as opened.
        gd.setFlashLightOpened(true);
        Assert.True(gd.flashLightOpened());
        Assert.Equal(GameData.FlashlightState.eOn, gd.getFlashLightState());
        gd.setFlashLightState(GameData.FlashlightState.eAuto);
        Assert.False(gd.flashLightOpened());

        foreach (var c in new[] { SkinColour.eYello, SkinColour.eWhite, SkinColour.eBlack, SkinColour.eBrown })
            Assert.Equal(c, gd.GetColorByName(gd.GetColorName(c)));
        Assert.Equal("", gd.GetColorName(SkinColour.normal));
        Assert.Equal(SkinColour.eUnknow, gd.GetColorByName("green"));
    }

    // ---------- job 16: OpenWebPage ----------

    [Fact]
    public void OpenPageHandsTheUrlToTheSharePluginAndIgnoresNull()
    {
        // A null URL is dropped before the plugin, so only the real URL is recorded.
        OpenWebPage.instance.OpenPage(null);
        OpenWebPage.instance.OpenPage("http://example.com/a");
        Assert.Equal(new[] { "http://example.com/a" }, PluginManager.Instance.sharePlugin.OpenedUrls);
    }
}
