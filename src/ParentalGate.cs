/*
 * Runs a birth-year parental gate. Ten digit buttons build up to four digits in the shared `date`
 * buffer, and each change is mirrored into the txt_date label. The check button compares the
 * digits with the current year and calls `onParentAgree` or clears the entry. Delete removes the
 * last digit, and quit calls `onParentNotAgree`. `RefreshText` empties the entry and reloads every
 * message label for the current language, flipping the labels for Arabic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Text;

public class ParentalGate : MonoBehaviour {
	/// <summary>
	/// Digits typed so far. Every handler and `RefreshText` share this buffer. It holds at most
	/// four characters, because the digit handlers append only while `Length` is below 4.
	/// </summary>
	StringBuilder date = new StringBuilder();

	/// <summary>
	/// Called when the check passes; if it is null, the check does nothing on success and leaves
	/// the entry in place.
	/// </summary>
	public UnityEngine.Events.UnityAction onParentAgree;
	/// <summary>
	/// Called by the quit button; if it is null, the button only plays its click sound.
	/// </summary>
	public UnityEngine.Events.UnityAction onParentNotAgree;
	void Start () {
		// The ten digit handlers differ only in the digit they append. For example, pressing 1, 9,
		// 8, 0 shows "1980", and a fifth press only plays the click sound.
		transform.Find("number/btn_1").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("1");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_2").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("2");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_3").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("3");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_4").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("4");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_5").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("5");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_6").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("6");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_7").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("7");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_8").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("8");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_9").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("9");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		transform.Find("number/btn_0").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length<4)
				{
					date.Append("0");
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		// Accepts the entry when the age it implies is between 16 and 100 inclusive; on any other
		// result it clears the entry.
		transform.Find("number/btn_check").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				int result;
				// An empty buffer fails `TryParse`, so `parsed` is false and the else branch runs.
				bool parsed = Int32.TryParse(date.ToString(), out result);
				int now = Int32.Parse(DateTime.Now.Year.ToString());
				// With current year Y, the entry Y-16 passes, Y-15 fails and Y-101 fails. A future
				// year gives a negative difference and also fails.
				if(parsed && now-result>=16 && now-result <=100)
				{
                    if (onParentAgree != null)
                        onParentAgree.Invoke();
                }
				else
				{
					// Clearing before the label update means the next attempt starts from an empty
					// field and the label shows nothing.
					date.Remove(0,date.Length);
					AudioPlayer.Instance.PlayWrongButtonSound();
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
		// Removes the last digit; an empty buffer is left unchanged.
		transform.Find("number/btn_delete").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
				if(date.Length>0)
				{
					date.Remove(date.Length-1,1);
					transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
				}
			});
			// Quitting does not clear the entry; only a failed check or `RefreshText` does that.
			transform.Find("number/btn_quit").GetComponent<Button>().onClick.AddListener(()=>
			{
				AudioPlayer.Instance.PlayUIButtonSound();
                if (onParentNotAgree != null)
                    onParentNotAgree.Invoke();
            });
	}
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// `GameObject.Find` returns null when no active object named "Game` exists, so the
	/// `SendMessage` call would then throw before the labels are refreshed.
	/// </summary>
	public void RefreshText()
	{
		GameObject game= GameObject.Find("Game");
		game.SendMessage("OnLanguageChanged");
		date.Remove(0,date.Length);
		transform.Find("number/bg_txt/txt_date").GetComponent<Text>().text=date.ToString();
		// A 180 degree Y rotation mirrors the three labels for Arabic. The else branch resets them
		// to zero so that switching back to another language undoes the flip.
		if (Localization.Instance.GetLanguage() == "Arabic") {
            transform.Find("number/txt_msg1").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180f, 0);
            transform.Find("number/txt_msg2").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180f, 0);
            transform.Find("number/txt_msg3").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 180f, 0);
        } else {
            transform.Find("number/txt_msg1").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            transform.Find("number/txt_msg2").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
            transform.Find("number/txt_msg3").GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, 0);
        }
        // Each message is looked up by its English text as the key, and each font is taken from
        // the current language.
        transform.Find("number/txt_msg1").GetComponent<Text>().text=Localization.Instance.LocalizedString("Are you a grown-up?");
		transform.Find("number/txt_msg2").GetComponent<Text>().text=Localization.Instance.LocalizedString("Please enter your year of birth.");
		transform.Find("number/txt_msg3").GetComponent<Text>().text=Localization.Instance.LocalizedString("Message");
		transform.Find("number/txt_msg1").GetComponent<Text>().font=Localization.Instance.GetLangeuageFont();
		transform.Find("number/txt_msg2").GetComponent<Text>().font=Localization.Instance.GetLangeuageFont();
		transform.Find("number/txt_msg3").GetComponent<Text>().font=Localization.Instance.GetLangeuageFont();
	}




}
