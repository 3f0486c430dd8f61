/*
 * Runs a settings panel that stays alive across scene loads, and it wires every button and toggle
 * under its own hierarchy once, in Start, by looking each one up by its child path. Four tab
 * buttons switch among four sub-panels: general settings, rating, the eye-protection timer and
 * social links. Picking a language writes it to Localization and then calls RefreshText, which
 * broadcasts the change to the "Game" object and re-texts, re-fonts and mirrors the labels. Social
 * buttons store a pending destination in currentType and open an age-check number pad. Only a
 * valid birth year reaches JumpToOther, which opens the destination that currentType holds.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using System;

/// <summary>
/// Unity's Transform.Find returns null for a path it cannot resolve, so any GetComponent or
/// gameObject access chained onto it throws. Every path string in this class must therefore match
/// the panel's child hierarchy exactly. Renaming a child in the scene breaks the listener or label
/// that refers to it.
/// </summary>
public class GameSettingCon : MonoBehaviour {

	/// <summary>
	/// These are the destinations JumpToOther and the rating confirm button open. Some entries are
	/// passed to sharePlugin.OpenUrl and others to OpenWebPage.OpenPage, depending on the case that
	/// uses them.
	/// </summary>
	const string serviceUrl = "http://www.playstudio.example/ios/Terms_of_sevrice.html";
	const string privacyUrl = "http://www.playstudio.example/ios/Privacy_policy.html";
	const string evaluationUrl = "itms-apps://itunes.apple.com/cn/app/idYOUR_APP_ID?mt=8&action=write-review";
	const string wechatUrl = "https://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=YOUR_ACCOUNT_ID&scene=124#wechat_redirect";
	const string twtterUrl = "http://twitter.com/PlayStudioGames";
	const string youkuUrl = "http://i.youku.com/playstudiogames";
	const string instaUrl = "http://www.instagram.com/playstudiogames/";
	const string facebookUrl = "http://www.facebook.com/playstudiogames";
	const string microblogUrl = "http://weibo.com/playstudiogames";
	const string youtubeUrl = "https://www.youtube.com/channel/YOUR_CHANNEL_ID";
	/// <summary>
	/// These are the kinds of pending action. A button records one in currentType, and JumpToOther
	/// later turns it into a call. The entries more, share and none make JumpToOther do nothing.
	/// </summary>
	enum confirmType{
		evalute,
		more,
		privacyPolicy,
		serviceTerms,
		share,
		twitter,
		youku,
		youtube,
		install,
		facebook,
		microblog,
		none
	}
	/// <summary>
	/// This holds the destination between a social button press and a passing age check. It is
	/// never reset after use, so it keeps its last value until another button overwrites it.
	/// </summary>
	confirmType currentType = confirmType.none;
	/// <summary>
	/// This buffers the birth-year digits typed on the number pad. The digit handlers cap it at
	/// four characters, and it is cleared on every check, on each RefreshText call and after a
	/// successful jump.
	/// </summary>
	StringBuilder date = new StringBuilder ();
	/// <summary>
	/// When true, the "china" social group is shown, and when false, the "other" group is shown.
	/// Start sets it from the current language, and each language button sets it again. It must be
	/// set before RefreshText runs, because RefreshText reads it.
	/// </summary>
	private bool isChina = true;

	LitJson.JsonData UIjsondata; 
	string shareTexPath = "Texture/Share/";

	private void Awake(){
		// Because the object survives scene loads, Start runs only once for it. That means every
		// listener below is added exactly once for the object's lifetime.
		DontDestroyOnLoad (gameObject);


	}


	// Use this for initialization
	void Start () {
		
		//模式开关监听
		transform.Find ("setting/keepeye/Model").GetComponent<Toggle> ().onValueChanged.AddListener (ModelToggleValueChanged);

		// The comparison uses the same strings that the Chinese language buttons produce through
		// SystemLanguage.ChineseSimplified.ToString() and
		// SystemLanguage.ChineseTraditional.ToString(). Those are "ChineseSimplified" and
		// "ChineseTraditional".
		if (Localization.Instance.GetLanguage () == "ChineseSimplified" || Localization.Instance.GetLanguage () == "ChineseTraditional") {
			isChina = true;
		} else {
			isChina = false;
		}

		// This runs before the listeners are attached, so the labels and social group are already
		// correct for the starting language. It also makes sure the "Game" object and every label
		// path exist before any button can be pressed.
		RefreshText ();

		// Each of the four tab buttons activates exactly one of setting, score, keepeye and social
		// and deactivates the other three. Adding a fifth panel means updating all four handlers,
		// plus the new one.
		transform.Find ("setting/btn_setting").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/setting").gameObject.SetActive (true);
				transform.Find ("setting/score").gameObject.SetActive (false);
				transform.Find ("setting/keepeye").gameObject.SetActive (false);
				transform.Find ("setting/social").gameObject.SetActive (false);
			});
		transform.Find ("setting/btn_social").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/setting").gameObject.SetActive (false);
				transform.Find ("setting/score").gameObject.SetActive (false);
				transform.Find ("setting/keepeye").gameObject.SetActive (false);
				transform.Find ("setting/social").gameObject.SetActive (true);
			});
		transform.Find ("setting/btn_keepeye").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/setting").gameObject.SetActive (false);
				transform.Find ("setting/score").gameObject.SetActive (false);
				transform.Find ("setting/keepeye").gameObject.SetActive (true);
				transform.Find ("setting/social").gameObject.SetActive (false);
			});
		transform.Find ("setting/btn_score").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/setting").gameObject.SetActive (false);
				transform.Find ("setting/score").gameObject.SetActive (true);
				transform.Find ("setting/keepeye").gameObject.SetActive (false);
				transform.Find ("setting/social").gameObject.SetActive (false);
			});

		//游戏时间选择
		transform.Find ("setting/keepeye/choosetime/GameTime/15minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			// The click sound plays whether the toggle turns on or off.
			AudioPlayer.Instance.PlayUIButtonSound();
			// Only the toggle that becomes on passes a value. A toggle turning off changes
			// nothing, so the last toggle switched on decides the playing time. Here 15*60 = 900
			// is passed.
			if(ison){
				GameManager.instance.SetGameTime(15*60);
			}
		});
		transform.Find ("setting/keepeye/choosetime/GameTime/30minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetGameTime(30*60);
			}
		});
		transform.Find ("setting/keepeye/choosetime/GameTime/45minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetGameTime(45*60);
			}
		});
		transform.Find ("setting/keepeye/choosetime/GameTime/60minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetGameTime(60*60);
			}
		});
		//休息时间选择
		transform.Find ("setting/keepeye/choosetime/RelaxTime/2minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			// The rest-time toggles follow the same pattern as the playing-time toggles. Only the
			// toggle turning on calls SetRelaxTime, with its minute count times 60. For example,
			// 2*60 = 120.
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetRelaxTime(2*60);
			}
		});
		transform.Find ("setting/keepeye/choosetime/RelaxTime/5minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetRelaxTime(5*60);
			}
		});
		transform.Find ("setting/keepeye/choosetime/RelaxTime/10minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetRelaxTime(10*60);
			}
		});
		transform.Find ("setting/keepeye/choosetime/RelaxTime/15minutes").GetComponent<Toggle> ().onValueChanged.AddListener ((bool ison)=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			if(ison){
				GameManager.instance.SetRelaxTime(15*60);
			}
		});
		// Answering "No" hides both answer buttons. This class never shows them again.
		transform.Find ("setting/score/btn_dislike").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/score/btn_dislike").gameObject.SetActive (false);
				transform.Find ("setting/score/btn_like").gameObject.SetActive (false);
			});
		// Answering "Yes" opens the bg_score confirmation box. Disagree closes it, and Agree opens
		// the review address through the share plugin.
		transform.Find ("setting/score/btn_like").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/score/bg_score").gameObject.SetActive (true);
			});
		transform.Find ("setting/score/bg_score/btn_disagree").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				transform.Find ("setting/score/bg_score").gameObject.SetActive (false);
			});
		transform.Find ("setting/score/bg_score/btn_agree").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				// This goes straight to evaluationUrl. The settings page's own rating button does
				// something different: it takes the evalute case in JumpToOther.
				PluginManager.Instance.sharePlugin.OpenUrl(evaluationUrl);
			});
		// Buying ad removal and restoring purchases are handed entirely to IapManager. This class
		// shows nothing in response.
		transform.Find ("setting/setting/btn_removeadvertising").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				IapManager.instance.BuyADs();
			});
		transform.Find ("setting/setting/btn_evaluation").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				// This sets the pending type and jumps at once, with no age check. Only the social
				// buttons route through the number pad.
				this.currentType = confirmType.evalute;
				JumpToOther();
			});
		transform.Find("setting/setting/btn_exchange").GetComponent<Button>().onClick.AddListener(()=>{
			AudioPlayer.Instance.PlayUIButtonSound();
			// The exchange and about pages are built under the object named "PopupCanvas", which
			// is found by name at click time.
			UIManager.instance.ShowExchangePage(GameObject.Find("PopupCanvas").transform);
		});
		// Whether the about button is visible is decided once here, from IapManager.SwitchState. A
		// later change in that state is not reflected until the object is recreated.
		transform.Find ("setting/setting/btn_about").gameObject.SetActive(IapManager.instance.SwitchState("kefu"));
		transform.Find ("setting/setting/btn_about").GetComponent<Button>().onClick.AddListener(() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				UIManager.instance.ShowAboutPage(GameObject.Find("PopupCanvas").transform);
			});
		transform.Find ("setting/setting/btn_chooselanguage").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				// The language list toggles: pressing the button opens the list when it is closed
				// and closes it when it is open.
				Boolean isOpen = transform.Find("setting/setting/chooseLanguage").gameObject.activeSelf;
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (!isOpen);
			});
		transform.Find ("setting/setting/btn_restore").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				IapManager.instance.Restore();
			});
		transform.Find ("setting/setting/btn_serviceTerms").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				this.currentType = confirmType.serviceTerms;
				JumpToOther();
			});
		transform.Find ("setting/setting/btn_privacypolicy").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				this.currentType = confirmType.privacyPolicy;
				JumpToOther();
			});
		// Each audio toggle writes its new state directly into the matching AudioPlayer flag. This
		// class does not set the toggles' initial states.
		transform.Find ("setting/setting/toggle_music").GetComponent<Toggle> ().onValueChanged.AddListener ((bool isOn) =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				AudioPlayer.Instance.OnBgMusic = isOn;
			});
		transform.Find ("setting/setting/toggle_voice").GetComponent<Toggle> ().onValueChanged.AddListener ((bool isOn) =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				AudioPlayer.Instance.OnVoice = isOn;
			});
		transform.Find ("setting/setting/toggle_sound").GetComponent<Toggle> ().onValueChanged.AddListener ((bool isOn) =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				AudioPlayer.Instance.OnSound = isOn;
			});
		// Every language button follows the same sequence. It stores the language name, closes the
		// list, relabels the language button, sets isChina, and then calls RefreshText, which
		// relabels everything else.
		transform.Find ("setting/setting/chooseLanguage/Content/btn_English").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				// SystemLanguage.English.ToString() yields "English". Localization receives the
				// enum name as a plain string.
				Localization.Instance.SetLanguageName (SystemLanguage.English.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				// RefreshText calls SetChooseButton again, so it runs twice per language change.
				// The result is the same either way.
				SetChooseButton ();

				//refresh the language
				isChina = false;
				// isChina is assigned just above, before RefreshText, because RefreshText uses it
				// to pick the social group.
				RefreshText ();

			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Arabic").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				// Arabic and Russian are passed as string literals instead of SystemLanguage
				// names. RefreshText and SetChooseButton compare against the same literal "Arabic"
				// to decide on mirroring.
				Localization.Instance.SetLanguageName("Arabic");
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);

				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_French").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.French.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);

				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Deutsch").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.German.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Spanish").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.Spanish.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Russian").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName("Russian");
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Italian").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.Italian.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Japanese").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.Japanese.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_SimplifiedChiese").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.ChineseSimplified.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = true;
				// Of the language buttons here, only the two Chinese ones set isChina to true.
				// Every other one sets it to false, so the "other" social group appears for them.
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_TraditionalChinese").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.ChineseTraditional.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = true;
				RefreshText ();
			});
		transform.Find ("setting/setting/chooseLanguage/Content/btn_Korean").GetComponent<Button> ().onClick.AddListener (() =>
			{
                AudioPlayer.Instance.PlayUIButtonSound();
				Localization.Instance.SetLanguageName (SystemLanguage.Korean.ToString());
				transform.Find ("setting/setting/chooseLanguage").gameObject.SetActive (false);
				
				SetChooseButton ();
				//refresh the language
				isChina = false;
				RefreshText ();
			});

		transform.Find ("setting/social/other/btn_twtter").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				// A social button does not open anything yet. It records the destination and shows
				// the "number" age-check pad, and btn_check later calls JumpToOther with this
				// stored type.
				this.currentType = confirmType.twitter;
				transform.Find ("number").gameObject.SetActive (true);
			});
		transform.Find ("setting/social/china/btn_youku").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();

				//UI确认框~
				this.currentType = confirmType.youku;
				transform.Find("number").gameObject.SetActive (true);

			});
		transform.Find ("setting/social/other/btn_insta").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();

				//UI确认框~
				this.currentType = confirmType.install;
				transform.Find("number").gameObject.SetActive (true);
			});
		transform.Find ("setting/social/other/btn_facebook").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();

				//UI确认框~
				this.currentType = confirmType.facebook;
				transform.Find("number").gameObject.SetActive (true);
			});
		transform.Find ("setting/social/china/btn_microblog").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();

				//UI确认框~
				this.currentType = confirmType.microblog;
				transform.Find("number").gameObject.SetActive (true);
			});
		transform.Find ("setting/social/other/btn_youtube").GetComponent<Button> ().onClick.AddListener (() =>
			{
				AudioPlayer.Instance.PlayUIButtonSound();

				//UI确认框~
				this.currentType = confirmType.youtube;
				transform.Find("number").gameObject.SetActive (true);
			});
		transform.Find ("setting/btn_quit").GetComponent<Button> ().onClick.AddListener (() =>
			{
				
				AudioPlayer.Instance.PlayUIButtonSound();
				// The panel is not hidden inside the click itself. The re-parenting and
				// deactivation are handed to ScheduleManager with the 0.5 value, and LockScreen is
				// given the same 0.5.
				ScheduleManager.Schedule(new UnityAction(()=>
				{
					// The panel is moved back under the UIManager's transform before it is
					// deactivated.
					transform.parent = UIManager.instance.transform;
					gameObject.SetActive (false);
				}),0.5f,false,1f);
				UIManager.instance.LockScreen(0.5f);

			});
		// Each digit button appends its digit only while fewer than four are held. For example,
		// pressing 2, 0, 1, 0 gives "2010", and a fifth press is ignored. The display text is
		// rewritten from the buffer each time.
		transform.Find ("number/btn_1").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("1");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});


		transform.Find ("number/btn_2").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("2");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_3").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("3");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_4").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("4");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_5").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("5");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_6").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("6");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_7").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("7");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_8").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("8");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_9").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("9");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});
		transform.Find ("number/btn_0").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			if(date.Length < 4){
				date.Append("0");
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});

		transform.Find ("number/btn_check").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			int birthYear;
			// The return value is ignored, so on failure birthYear simply stays 0 and the range check
			// below rejects it.
			int.TryParse(date.ToString(), out birthYear);
			// The current year is read from the device clock.
			int currentYear = DateTime.Now.Year;
			// A blank or unparsable entry leaves birthYear at 0, so currentYear - birthYear equals the
			// whole current year, which is far above 100, and the check fails. Only birth years from
			// 100 to 16 years before the current year pass, both ends included. For a current year Y,
			// Y-16 and Y-100 are accepted, but Y-15 and Y-101 are not.
			if((currentYear - birthYear) >= 16 && (currentYear - birthYear) <= 100){
				//通过网址的方式去跳出去
				JumpToOther();
				// The pad is hidden after JumpToOther, and the buffer and display are cleared, so
				// the next social button starts with an empty entry.
				transform.Find ("number").gameObject.SetActive (false);
				date.Remove(0,date.Length);
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}else{
				// On a failed check, the digits are cleared and the wrong-answer sound plays. The
				// pad stays open so the user can try again.
				date.Remove(0,date.Length);
				AudioPlayer.Instance.PlayWrongButtonSound();
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();

			}
		});
		transform.Find ("number/btn_delete").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			// Delete removes only the last digit. On an empty buffer it does nothing. For example,
			// "201" becomes "20".
			if(date.Length > 0){
				date.Remove(date.Length - 1,1);
				transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
			}
		});
		// Closing the pad hides it without clearing the digits. Any partial entry stays until a
		// check, a RefreshText call or deletion removes it.
		transform.Find ("number/btn_quit").GetComponent<Button> ().onClick.AddListener (() => {
			AudioPlayer.Instance.PlayUIButtonSound();
			transform.Find ("number").gameObject.SetActive (false);
		});

		// This is a second refresh, run after all listeners are attached. It re-applies the
		// labels, the fonts, the social group and an empty pad display.
		RefreshText ();
	}


	//语言更改的广播
	public void RefreshText(){
		// GameObject.Find returns null when no active object is named "Game", and SendMessage
		// would then throw. SendMessage also calls OnLanguageChanged on every component of that
		// object that defines it.
		GameObject Game = GameObject.Find ("Game");
		Game.SendMessage ("OnLanguageChanged");
		// A language change also wipes any half-typed birth year and its display.
		date.Remove(0,date.Length);
		transform.Find ("number/bg_txt/txt_date").GetComponent<Text> ().text = date.ToString ();
		// The language button's label is refreshed here too, so callers of RefreshText do not need
		// to call SetChooseButton themselves.
		SetChooseButton ();
		//更改界面微信和微博的显示
		if (isChina == true) {
			// Only one of the two social groups is active at a time.
			transform.Find ("setting/social/china").gameObject.SetActive (true);
			transform.Find ("setting/social/other").gameObject.SetActive (false);
		} else {
			transform.Find ("setting/social/china").gameObject.SetActive (false);
			transform.Find ("setting/social/other").gameObject.SetActive (true);
		}
		//镜像
		if (Localization.Instance.GetLanguage () == "Arabic") {
			// A 180-degree turn about the Y axis mirrors each listed text horizontally. The else
			// branch resets the same texts to zero rotation, which undoes the mirroring when the
			// language changes from Arabic to another. Both lists, and the text and font lists
			// below, name the same texts, so a label added to one list must be added to all four.
			transform.Find("setting/score/txt_like").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/score/btn_dislike/txt_dislike").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/score/btn_like/txt_like").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/score/bg_score/btn_disagree/txt_disagree").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/score/bg_score/btn_agree/txt_agree").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/score/bg_score/txt_score").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/setting/btn_removeadvertising/txt_removeadvertising").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/setting/btn_evaluation/txt_evaluation").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/setting/btn_restore/txt_restore").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/setting/btn_serviceTerms/txt_serviceTerms").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/setting/btn_privacypolicy/txt_privacypolicy").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/keepeye/txt_model").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/keepeye/choosetime/txt_gametime").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/keepeye/choosetime/txt_relaxtime").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/china/btn_wechat/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/other/btn_twtter/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/china/btn_youku/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/other/btn_insta/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/other/btn_facebook/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/china/btn_microblog/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("setting/social/other/btn_youtube/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("number/txt_msg1").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("number/txt_msg2").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
			transform.Find("number/txt_msg3").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);

		}else {
			// Every text the Arabic branch rotates is reset here to the identity rotation.
			transform.Find("setting/score/txt_like").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/score/btn_dislike/txt_dislike").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/score/btn_like/txt_like").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/score/bg_score/txt_score").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/score/bg_score/btn_disagree/txt_disagree").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/score/bg_score/btn_agree/txt_agree").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/setting/btn_removeadvertising/txt_removeadvertising").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/setting/btn_evaluation/txt_evaluation").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/setting/btn_restore/txt_restore").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/setting/btn_serviceTerms/txt_serviceTerms").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/setting/btn_privacypolicy/txt_privacypolicy").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/keepeye/txt_model").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/keepeye/choosetime/txt_gametime").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/keepeye/choosetime/txt_relaxtime").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/china/btn_wechat/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/other/btn_twtter/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/china/btn_youku/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/other/btn_insta/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/other/btn_facebook/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/china/btn_microblog/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("setting/social/other/btn_youtube/txt_attention").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("number/txt_msg1").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("number/txt_msg2").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
			transform.Find("number/txt_msg3").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);

		}
		//换字
		transform.Find("setting/score/txt_like").GetComponent<Text>().text = Localization.Instance.LocalizedString("Do you like this game?");	
		// The lookup keys passed to LocalizedString are English sentences. A label shows whatever
		// Localization returns for its key in the current language.
		transform.Find("setting/score/btn_dislike/txt_dislike").GetComponent<Text>().text = Localization.Instance.LocalizedString("No");
		transform.Find("setting/score/btn_like/txt_like").GetComponent<Text>().text = Localization.Instance.LocalizedString("Yes");
		transform.Find("setting/score/bg_score/btn_disagree/txt_disagree").GetComponent<Text>().text = Localization.Instance.LocalizedString("Disagree");
		transform.Find("setting/score/bg_score/btn_agree/txt_agree").GetComponent<Text>().text = Localization.Instance.LocalizedString("Agree");
		transform.Find("setting/score/bg_score/txt_score").GetComponent<Text>().text = Localization.Instance.LocalizedString("Great! Do you like to rate us?");
		transform.Find("setting/setting/btn_removeadvertising/txt_removeadvertising").GetComponent<Text>().text = Localization.Instance.LocalizedString("Remove Ads");
		transform.Find("setting/setting/btn_evaluation/txt_evaluation").GetComponent<Text>().text = Localization.Instance.LocalizedString("Rate Us");
		transform.Find("setting/setting/btn_restore/txt_restore").GetComponent<Text>().text = Localization.Instance.LocalizedString("Restore");
		transform.Find("setting/setting/btn_serviceTerms/txt_serviceTerms").GetComponent<Text>().text = Localization.Instance.LocalizedString("Service Terms");
		transform.Find("setting/setting/btn_privacypolicy/txt_privacypolicy").GetComponent<Text>().text = Localization.Instance.LocalizedString("Privacy Policy");
		transform.Find("setting/keepeye/txt_model").GetComponent<Text>().text = Localization.Instance.LocalizedString("Eyesight Protection");
		transform.Find("setting/keepeye/choosetime/txt_gametime").GetComponent<Text>().text = Localization.Instance.LocalizedString("Playing Time");
		transform.Find("setting/keepeye/choosetime/txt_relaxtime").GetComponent<Text>().text = Localization.Instance.LocalizedString("Break Time");
		transform.Find("setting/social/china/btn_wechat/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("setting/social/other/btn_twtter/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("setting/social/china/btn_youku/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("setting/social/other/btn_insta/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("setting/social/other/btn_facebook/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("setting/social/china/btn_microblog/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("setting/social/other/btn_youtube/txt_attention").GetComponent<Text>().text = Localization.Instance.LocalizedString("Follow Us");
		transform.Find("number/txt_msg1").GetComponent<Text>().text = Localization.Instance.LocalizedString("Are you a grown-up?");
		transform.Find("number/txt_msg2").GetComponent<Text>().text = Localization.Instance.LocalizedString("Please enter your year of birth.");
		transform.Find("number/txt_msg3").GetComponent<Text>().text = Localization.Instance.LocalizedString("Message");

		//字体
		transform.Find("setting/score/txt_like").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		// The font is set per label from Localization, so scripts that need different glyph sets
		// can use their own font. This list mirrors the text list above.
		transform.Find("setting/score/btn_dislike/txt_dislike").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/score/btn_like/txt_like").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/score/bg_score/btn_disagree/txt_disagree").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/score/bg_score/btn_agree/txt_agree").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/score/bg_score/txt_score").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/setting/btn_removeadvertising/txt_removeadvertising").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/setting/btn_evaluation/txt_evaluation").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/setting/btn_restore/txt_restore").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/setting/btn_serviceTerms/txt_serviceTerms").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/setting/btn_privacypolicy/txt_privacypolicy").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/keepeye/txt_model").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/keepeye/choosetime/txt_gametime").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/keepeye/choosetime/txt_relaxtime").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/china/btn_wechat/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/other/btn_twtter/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/china/btn_youku/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/other/btn_insta/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/other/btn_facebook/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/china/btn_microblog/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("setting/social/other/btn_youtube/txt_attention").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("number/txt_msg1").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("number/txt_msg2").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		transform.Find("number/txt_msg3").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();


	}

	/// <summary>
	/// This handles the eye-protection switch. It reports the new state at once and then animates
	/// the switch's ball to its other end. The follow-up UI changes happen only when the 0.1-second
	/// tween completes.
	/// </summary>
	private void ModelToggleValueChanged(bool isOn)
	{

		
		// GameManager learns the new state immediately, before the animation, so the setting takes
		// effect even though the visuals lag behind by 0.1 seconds.
		GameManager.instance.OpenKeepEyeModel(isOn);
		//护眼模式中选择小球移动
		if (isOn == true)
		{

			// The closed ball slides from its rest position to x = 48 and is then swapped for the
			// open ball. It is put back at x = -50, so the next time the switch is turned on the
			// slide starts from the original spot.
			transform.Find ("setting/keepeye/Model/ball_close").GetComponent<RectTransform> ().DOAnchorPosX (48f, 0.1f, false).OnComplete (()=>{
				
				transform.Find ("setting/keepeye/Model/ball_close").gameObject.SetActive (false);
				transform.Find ("setting/keepeye/Model/ball_open").gameObject.SetActive (true);
				transform.Find ("setting/keepeye/Model/ball_close").GetComponent<RectTransform>().anchoredPosition = new Vector2 (-50f, 0f);
				transform.Find ("setting/keepeye/choosetime").gameObject.SetActive (true);
				// Forcing these toggles on fires their listeners only if they were off, since
				// Unity's Toggle ignores setting isOn to its current value. In that case
				// SetGameTime(3600) and SetRelaxTime(120) follow, and turning the mode on always
				// shows 60 minutes and 2 minutes as selected.
				transform.Find ("setting/keepeye/choosetime/GameTime/60minutes").GetComponent<Toggle>().isOn = true;
				transform.Find ("setting/keepeye/choosetime/RelaxTime/2minutes").GetComponent<Toggle>().isOn = true;
			});
		}
		//护眼模式关闭
		else
		{

			// This is the reverse of the opening animation. The open ball slides to x = -50, the
			// closed ball is shown, the open ball is reset to x = 48, and the time choices are
			// hidden.
			transform.Find ("setting/keepeye/Model/ball_open").GetComponent<RectTransform> ().DOAnchorPosX (-50f, 0.1f, false).OnComplete (()=>{
				transform.Find ("setting/keepeye/Model/ball_open").gameObject.SetActive (false);
				transform.Find ("setting/keepeye/Model/ball_close").gameObject.SetActive (true);
				transform.Find ("setting/keepeye/Model/ball_open").GetComponent<RectTransform>().anchoredPosition = new Vector2 (48f, 0f);
				transform.Find ("setting/keepeye/choosetime").gameObject.SetActive (false);
			});
		}
	}

	/// <summary>
	/// This relabels, re-fonts and mirrors only the language button, using the same Arabic rule as
	/// RefreshText. It is called on its own from the language handlers and again from inside
	/// RefreshText.
	/// </summary>
	private void SetChooseButton(){
		//转换~
		transform.Find("setting/setting/btn_chooselanguage/txt_chooselanguage").GetComponent<Text>().text = Localization.Instance.LocalizedString("Language");
		//转换字体
		transform.Find("setting/setting/btn_chooselanguage/txt_chooselanguage").GetComponent<Text>().font = Localization.Instance.GetLangeuageFont();
		if (Localization.Instance.GetLanguage () == "Arabic") {
			transform.Find("setting/setting/btn_chooselanguage/txt_chooselanguage").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,180f,0f);
	
		}else {
			transform.Find("setting/setting/btn_chooselanguage/txt_chooselanguage").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f,0f,0f);
		}


	}


	/// <summary>
	/// This turns the pending currentType into an action. The social entries go through
	/// OpenWebPage, privacy and terms go through the share plugin, and evalute goes to
	/// AnalyAdapter. Types with no action, including none, fall through without effect.
	/// </summary>
	private void JumpToOther(){
		switch (currentType) {
		// The rating case calls AnalyAdapter.rateus rather than opening evaluationUrl. That
		// address is used only by the Agree button in the score box.
		case confirmType.evalute:
			AnalyAdapter.getInstance().rateus();
			break;
		case confirmType.facebook:
			OpenWebPage.instance.OpenPage(facebookUrl);
			break;
		case confirmType.install:
			OpenWebPage.instance.OpenPage(instaUrl);
			break;
		case confirmType.microblog:
			OpenWebPage.instance.OpenPage(microblogUrl);
			break;	
		// more and share are handled explicitly but do nothing.
		case confirmType.more:
			break;	
		case confirmType.privacyPolicy:
			PluginManager.Instance.sharePlugin.OpenUrl(privacyUrl);
			break;	
		case confirmType.serviceTerms:
			PluginManager.Instance.sharePlugin.OpenUrl(serviceUrl);
			break;	
		case confirmType.share:
			break;
		// Each social case opens the address constant for its own button. The install type, set by
		// the btn_insta button, maps to instaUrl.
		case confirmType.twitter:
			OpenWebPage.instance.OpenPage(twtterUrl);
			break;
		case confirmType.youku:
			OpenWebPage.instance.OpenPage(youkuUrl);
			break;
		case confirmType.youtube:
			OpenWebPage.instance.OpenPage(youtubeUrl);
			break;	
		}
	}
		

}
