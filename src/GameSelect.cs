/*
 * Runs the selection screen for the chosen body part. Start loads a see-through sprite and a
 * figure sprite from Resources according to GameData, and wires the magnifier's drag events so
 * that dragging it previews the inner view. Taps on sprite buttons do one of two things: switch to
 * a camera layout and save a cropped render as a JPEG, or store a game type in GameData and load
 * the scene for the current body part. The show/hide calls in OnPrevBeginDrag and OnEndDrag mirror
 * each other, as do the two branches of OnSpriteTouchClick, so a change to one side needs the
 * matching change on the other.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameSelect : MonoBehaviour {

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
	public Transform quadCameraObj;

	/// <summary>
	/// Static, so the count keeps growing across scene loads while the app runs; it decides when
	/// Start shows an interstitial.
	/// </summary>
	static int adCounter = 0;

	void Awake()
	{
		human.gameObject.SetActive (true);
		AudioPlayer.Instance.PlayBgMusic("bgm_ui");
	}

	// Use this for initialization
	void Start () {

		adCounter ++;
		// Example: counts 1 and 2 show nothing, count 3 shows the ad, and so do 6, 9 and so on.
		if (adCounter % 3 == 0) {
            ADManager.instance.ShowInterstitialVideoAd("categorypage");
		}

		string flouroscopyName = GetFluoroscopyName (GameData.instance.bodyPart);
		// An empty name, from eBodyDepartment or any unlisted part, hides the magnifier because
		// there is no inner view to preview.
		if (flouroscopyName.Length > 0) {
			fluoroscopy.sprite = Resources.Load<Sprite> ("GameSelect/" + flouroscopyName);
			// The same sprite goes to the camera-mode body so the photo shows the same inner view
			// as the magnifier.
			cameraBody.sprite = Resources.Load<Sprite> ("GameSelect/" + flouroscopyName);
		} else {
			magnifier.gameObject.SetActive (false);
		}

		// If sex is neither eBoy nor eGirl, the name stays empty and the load path is just
		// "BodyPartSelect/". Example: eGirl with eBrown gives "BodyPartSelect/girl_bro".
		string figureName = string.Empty;
		string color = GetColorName (GameData.instance.skin);
		if (GameData.instance.sex == Sex.eBoy) {
			figureName = "boy_" + color;
		} else if (GameData.instance.sex == Sex.eGirl) {
			figureName = "girl_" + color;
		}
		boy.sprite = Resources.Load<Sprite> ("BodyPartSelect/" + figureName);

        // Only the begin and end drag handlers are set. OnTweenBack is registered separately and
        // runs when the magnifier tweens back.
        EventUtil.Instance ().AddSpriteDragAction (magnifier, OnPrevBeginDrag, null, null, OnEndDrag);
		magnifier.OnTweenBackAction += OnTweenBack;

	}

	/// <summary>
	/// Maps the skin to a file-name suffix; an unlisted value gives an empty suffix. The switch
	/// reads GameData.instance.skin.
	/// </summary>
	string GetColorName (SkinColour color)
	{
		string colorName = string.Empty;
		switch (GameData.instance.skin) {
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
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Hides the camera button and toolbar, then swaps the magnifier's own sprite for its "display"
	/// child and turns on the ray effect. It also swaps the animated human armature for the static
	/// figure sprite. OnEndDrag reverses all of this except the ray effect, which OnTweenBack turns
	/// off.
	/// </summary>
	public void OnPrevBeginDrag(SpriteDrag sd)
	{
		btnCamera.gameObject.SetActive (false);
		toolBar.gameObject.SetActive (false);
		fluoroscopy.gameObject.SetActive (true);
		//预览光透图
		sd.GetComponent<SpriteRenderer> ().enabled = false;
		sd.transform.Find("display").GetComponent<SpriteRenderer> ().enabled = true;
		sd.transform.Find ("xRay/rayShow").gameObject.SetActive(true);

		//隐藏小人
		transform.Find ("human/Armature").gameObject.SetActive (false);
		transform.Find ("boy").GetComponent<SpriteRenderer> ().enabled = true;
	}

	/// <summary>
	/// Ends by calling SexAndSkinSelect.ChangeSkin, so that component must sit on the same
	/// GameObject.
	/// </summary>
	public void OnEndDrag(SpriteDrag sd)
	{
		btnCamera.gameObject.SetActive (true);
		toolBar.gameObject.SetActive (true);
		fluoroscopy.gameObject.SetActive (false);
		//回到正常图片
		sd.GetComponent<SpriteRenderer> ().enabled = true;
		sd.transform.Find("display").GetComponent<SpriteRenderer> ().enabled = false;

		//显示小人
		transform.Find ("human/Armature").gameObject.SetActive (true);
		transform.Find ("boy").GetComponent<SpriteRenderer> ().enabled = false;

		GetComponent<SexAndSkinSelect>().ChangeSkin ();
	}

	public void OnTweenBack(SpriteDrag sd)
	{
		sd.transform.Find ("xRay/rayShow").gameObject.SetActive (false);
	}

	public void OnSpriteDrag()
	{
		
	}

	/// <summary>
	/// Gives a sprite name under "GameSelect/". The endocrine case picks the girl variant only when
	/// sex is eGirl and the boy variant otherwise.
	/// </summary>
	string GetFluoroscopyName (BodyPart part)
	{
		string name = string.Empty;
		switch (part) {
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
	/// An unlisted part leaves the name empty, and that empty string is what the touch and button
	/// handlers pass to LoadScene.
	/// </summary>
	string GetSceneName(BodyPart part)
	{
		string sceneName = string.Empty;
		switch (part) {
		case BodyPart.eBodyDepartment:
			sceneName = "BodyDepartment";
			break;
		case BodyPart.eMuscle:
			sceneName = "Muscle";
			break;
		case BodyPart.eSkeleton:
			sceneName = "Skeleton";
			break;
		case BodyPart.eDigestiveSystem:
			sceneName = "Digestion";
			break;
		case BodyPart.eRespiratorySystem:
			sceneName = "RespiratorySystem";
			break;
		case BodyPart.eBloodCirculation:
			sceneName = "BloodCirculation";
			break;
		case BodyPart.eNervousSystem:
			sceneName = "NervousSystem";
			break;
		case BodyPart.eUrinarySystem:
			sceneName = "UrinarySystem";
			break;
		case BodyPart.eEndocrineSystem:
			sceneName = "EndocrineSystem";
			break;
		case BodyPart.eImmuneSystem:
			sceneName = "ImmuneSystem";
			break;
		default:
			break;
		}
		return sceneName;
	}

    public void OnBackBtnClick(Button btn)
    {
		AudioPlayer.Instance.PlaySound("button");
        // The puzzle projects go home and the mini game returns to BodyPartSelect; any other
        // project only plays the click sound.
        switch (UIManager.instance.project)
        {
            case Project.eProjectGirlPuzzle:
            case Project.eProjectBoyPuzzle:
				UIManager.instance.GoHomeScene(0);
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
		UIManager.instance.GoHomeScene(0);
	}

	IEnumerator TakePhoto()
	{
		// 等待渲染线程结束  
		yield return new WaitForEndOfFrame();
		
		Camera camera = quadCameraObj.GetComponent<Camera> ();
		// The camera targets this texture for this photo only; it is released once read.
		RenderTexture rt = new RenderTexture (Screen.width, Screen.height, 0);  
		camera.targetTexture = rt;  
		camera.Render ();  
		
		// Capture's ReadPixels reads from the active render texture, so this must be set before
		// the call.
		RenderTexture.active = rt;
		Texture2D texture = Capture ();
		byte[] jpgBytes = texture.EncodeToJPG (90);
		Destroy (texture);

		// The callback is set before RequestPermission so a handler exists when the answer
		// arrives. It keeps its own reference to jpgBytes, so the texture and render texture can
		// be destroyed right away. A refusal saves nothing.
		PluginManager.Instance.OnPermissionAction = (bool value) => {
			if (value)
			{
				PluginManager.Instance.sharePlugin.SaveImage("HumanBody" , jpgBytes , jpgBytes.Length);
			}
			else
			{
				if (Application.platform == RuntimePlatform.Android)
				{
				}
			}
		};

		PluginManager.Instance.RequestPermission ();
		
		// Clearing both lets the quad camera and later reads go back to the screen.
		RenderTexture.active = null;  
		camera.targetTexture = null;
		Destroy (rt);
	}

	/// <summary>
	/// Crops the area between the LeftBottom and RightTop objects, as seen by the main camera, and
	/// clamps it to the screen. Example on a 1920x1080 screen: leftBottom (-50,100) becomes
	/// (0,100); rightTop (2000,900) gives width 1920-0=1920 and height 900-100=800.
	/// </summary>
	Texture2D Capture()
	{
		GameObject leftPosition = GameObject.Find("LeftBottom");
		GameObject rightPosition = GameObject.Find("RightTop");
		GameObject bgRoot = GameObject.Find("Root");
		
		Vector3 leftBottom = Camera.main.WorldToScreenPoint(leftPosition.transform.position);
		leftBottom.x = leftBottom.x < 0 ? 0 : leftBottom.x;
		leftBottom.y = leftBottom.y < 0 ? 0 : leftBottom.y;
		Vector3 rightTop = Camera.main.WorldToScreenPoint(rightPosition.transform.position);
		float width = rightTop.x > Screen.width ? Screen.width - leftBottom.x : rightTop.x - leftBottom.x;
		float height = rightTop.y > Screen.height ? Screen.height - leftBottom.y : rightTop.y - leftBottom.y;

		Debug.Log ("Ori: " + leftBottom.x + ", " + leftBottom.y + "width: " + width + " height: " + height);
		Debug.Log ("Screen size: width " + Screen.width + " hegiht " + Screen.height);
		
		// Width and height are cut to whole pixels.
		Texture2D screenShot = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
		Rect rect = new Rect(leftBottom.x,leftBottom.y, width, height);
		screenShot.ReadPixels(rect,0,0,false);
		screenShot.Apply();           
		
		return screenShot;
	}

	public void OnSpriteTouchClick (SpriteTouch st)
	{
		// Hides the normal layout and shows the camera body. The capture button starts at scale
		// zero and grows to full size over 0.5 s after a 2 s wait.
		if (st.name == "btn_camer")
		{
			magnifier.gameObject.SetActive(false);
			toolBar.gameObject.SetActive(false);
			cameraBody.transform.parent.gameObject.SetActive(true);
			human.gameObject.SetActive(false);
			boy.gameObject.SetActive(false);
			normalBg.gameObject.SetActive(false);
			btnCamera.gameObject.SetActive(false);
			btnCapture.gameObject.SetActive(true);
			btnCapture.localScale = Vector3.zero;

			Sequence s = DOTween.Sequence ();
			s.AppendInterval (2);
			s.Append(btnCapture.DOScale(Vector3.one,0.5f));
		}
		else if (st.name == "capture")
		{
			btnCapture.gameObject.SetActive(false);
			// Started by its name as a string, so renaming TakePhoto breaks this call.
			StartCoroutine ("TakePhoto");
			
			// Restores every object hidden by the camera branch except btnCapture, which stays
			// hidden until the camera button is tapped again.
			ScheduleManager.Schedule(()=>{
				magnifier.gameObject.SetActive(true);
				toolBar.gameObject.SetActive(true);
				cameraBody.transform.parent.gameObject.SetActive(false);
				human.gameObject.SetActive(true);
				boy.gameObject.SetActive(true);
				normalBg.gameObject.SetActive(true);
				btnCamera.gameObject.SetActive(true);
			},2f,false,1f);
		}
	}

	public void OnSpriteTouchDown (SpriteTouch st)
	{
		// Touch down shows the pressed image btn_2; OnSpriteTouchUp puts back btn_1.
		st.transform.Find ("bg").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite>("GameSelect/UI/btn_2");
	}

	public void OnSpriteTouchUp (SpriteTouch st)
	{
		st.transform.Find ("bg").GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite>("GameSelect/UI/btn_1");

		// A name not listed leaves the earlier gameType in place, but the scene still loads.
		switch (st.name) {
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

		string sceneName = GetSceneName (GameData.instance.bodyPart);

		Debug.Log ("sceneName: " + sceneName);

		SceneManager.LoadScene (sceneName);
	}

	/// <summary>
	/// Does the same as OnSpriteTouchUp for UI Buttons, without swapping a background sprite.
	/// </summary>
	public void OnBtnClick(Button button)
	{
		switch (button.name) {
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


		string sceneName = GetSceneName (GameData.instance.bodyPart);

		Debug.Log ("sceneName: " + sceneName);

		SceneManager.LoadScene (sceneName);
	}
}
