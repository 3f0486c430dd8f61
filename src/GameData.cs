/*
 * A process-wide singleton holds the current session's choices, such as sex, body part, skin, game
 * type, captured texture and previous scene. It also builds per-platform save paths for photos and
 * videos. It keeps surprise unlocks, the surprise index and the flashlight setting in PlayerPrefs,
 * and maps skin colours to and from names. The rating prompt and interstitial ads are throttled by
 * in-memory counters that restart at zero on each launch. The rating timestamp and the rated flag,
 * by contrast, persist in PlayerPrefs.
 */
using DG.Tweening;
using UnityEngine;

public class GameData
{
	public Sex sex = Sex.eBoy;
	public BodyPart bodyPart  = BodyPart.eBodyDepartment;
	public SkinColour skin;
	public GameType gameType=GameType.eIllustrate;
	public Texture2D captedTexture;
	public string preScene = string.Empty;
	public const float SCROLL_DELAY_TIME = 0f;
	
	private string videoName = "tmp";
	
	/// <summary>
	/// Created on first access to instance; the private constructor keeps other code from making a
	/// second one.
	/// </summary>
	private static GameData inst = null;
	
	private GameData() {
	}
	
	public static GameData instance {
		get {
			if (inst == null) {
				inst = new GameData();
			}
			return inst;
		}
	}
	
	public string getPhotoSaveDir(){
		string saveDir=null;
		
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			// In the editor, dataPath ends in the Assets folder, and cutting those six characters
			// puts saved files in the project folder rather than inside Assets. On devices,
			// persistentDataPath is used.
			saveDir= Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/";
		}
		else{
			saveDir= Application.persistentDataPath + "/";
		}
		return saveDir;
	}
	
	public string getVideoSaveDir(){
		string saveDir=null;
		
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			saveDir= Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/Video/";
		}
		else{
			saveDir= Application.persistentDataPath + "/Video/";
		}
		return saveDir;
	}
	
	public string getVideoDecorationSaveDir(){
		string saveDir=null;
		
		if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
			saveDir= Application.dataPath.Substring(0, Application.dataPath.Length - 6) + "/VideoDeco/";
		}
		else{
			saveDir= Application.persistentDataPath + "/VideoDeco/";
		}
		return saveDir;
	}
	
	public string generateVideoName(){
		// DateTime.Now.ToString() follows the current culture; the colons, slashes and spaces it
		// may contain are replaced below so the result can serve as a file name kept in videoName.
		videoName = System.DateTime.Now.ToString();
		Debug.Log ("videoName: " + videoName);
		videoName = videoName.Replace(":","_");
		videoName = videoName.Replace("/","_");
		videoName = videoName.Replace(" ","_");
		Debug.Log ("videoName2: " + videoName);
		return videoName;
	}
	
	public string getVideoName(){
		return videoName;
	}
	
	public string getOriVideoSavePath(){
		// Reuses videoName, which stays "tmp" until generateVideoName is called, so call that
		// first for a fresh name. This path always ends in .avi, while getVideoSavePath uses .mp4
		// on Android and iOS.
		return instance.getVideoSaveDir() + getVideoName() + ".avi";
	}
	
	public string getVideoSavePath(){
		string path = string.Empty;
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			path = instance.getVideoSaveDir() + getVideoName() + ".mp4";
		} else {
			path = instance.getVideoSaveDir() + getVideoName() + ".avi";
		}
		return path;
	}
	
	public string getPhotoSaveToSharePath() {
		return getPhotoSaveDir() + "toShare.png";
	}
	
	private Vector3 Vector3FromString(string vector3string)
	{
		Debug.Log("Vector3FromString.vector3string: " + vector3string);
		if (vector3string.Length <= 0) {
			//there are no Vector3 here
			return new Vector3(0.0f, 0.0f, 0.0f);
		}
		
		// Strips parentheses and spaces, so "(1.0, 2.5, 0.0)" becomes "1.0,2.5,0.0" and splits
		// into three floats; input with fewer than three parts throws.
		vector3string = vector3string.Replace("(", "");
		vector3string = vector3string.Replace(")", "");
		vector3string = vector3string.Replace(" ", "");
		
		char[] spliter = { ',' };
		string[] xyz = vector3string.Split(spliter);
		
		float x = float.Parse(xyz[0]);
		float y = float.Parse(xyz[1]);
		float z = float.Parse(xyz[2]);
		
		return new Vector3(x, y, z);
	}
	
	
	//==============================================
	private string surpriseUnlockKey = "SurpriseUnlockKey";
	public int maxSurpriseIndex = 7;  //惊喜等级个数都是7个
	public bool isSupriseUnlocked(int index) {
		// Each index has its own key, e.g. index 3 reads "SurpriseUnlockKey3"; a missing key reads
		// as 0, so that surprise counts as locked.
		int value = PlayerPrefs.GetInt(surpriseUnlockKey + index);
		if (value == 1) {
			return true;
		} else {
			return false;
		}
	}
	
	public void unlockSuprise(int index) {
		PlayerPrefs.SetInt(surpriseUnlockKey + index, 1);
	}
	
	private string surpriseIndexKey = "SurpriseIndexKey";
	public int getSurpriseIndex() {
		return PlayerPrefs.GetInt(surpriseIndexKey, 0);
	}
	
	public void setSurpriseIndex(int index) {
		// Only the upper bound is clamped: 9 is stored as 7, while negative values are stored as
		// given.
		if (index > maxSurpriseIndex) {
			index = maxSurpriseIndex;
		}
		
		PlayerPrefs.SetInt(surpriseIndexKey, index);
	}
	
	public bool unlockedAllSurprise() {
		return getSurpriseIndex() >= maxSurpriseIndex;
	}
	
	//flash light
	private const string flashLightOpenedKey = "FlashLightOpendKey";
	public enum FlashlightState: int {
		eOff,
		eOn,
		eAuto
	}
	
	public bool flashLightOpened() {
		// Reads the same key as getFlashLightState, so eOn (stored as 1) reads as opened, while
		// eOff (0) and eAuto (2) read as closed.
		return PlayerPrefs.GetInt(flashLightOpenedKey) == 1;
	}

	public void setFlashLightOpened(bool opened) {
		if (opened) {
			PlayerPrefs.SetInt(flashLightOpenedKey, 1);
		}
		else {
			PlayerPrefs.SetInt(flashLightOpenedKey, 0);
		}
	}
	
	public FlashlightState getFlashLightState() {
		return (FlashlightState)PlayerPrefs.GetInt(flashLightOpenedKey, 0);
	}
	public void setFlashLightState(FlashlightState state) {
		PlayerPrefs.SetInt(flashLightOpenedKey, (int)state);
	}
	
	public string unlockedItemName;//用于传递解锁的item名称
	//colorName
	
	public string GetColorName(SkinColour color) {
		string colorName = string.Empty;
		// GetColorName and GetColorByName are inverses for the four named colours; any other
		// colour gives an empty string, and any other name gives eUnknow.
		switch (color) {
		case SkinColour.eYello:
			colorName = "yello";
			break;
		case SkinColour.eWhite:
			colorName = "white";
			break;
		case SkinColour.eBlack:
			colorName = "black";
			break;
		case SkinColour.eBrown:
			colorName = "brown";
			break;
		default:
			break;
		}
		return colorName;
	}
	
	public SkinColour GetColorByName(string colorName) {
		SkinColour color = SkinColour.eUnknow;
		switch (colorName) {
		case "yello":
			color = SkinColour.eYello;
			break;
		case "white":
			color = SkinColour.eWhite;
			break;
		case "black":
			color = SkinColour.eBlack;
			break;
		case "brown":
			color = SkinColour.eBrown;
			break;
		default:
			break;
		}
		return color;
	}
	//判定是否需要显示评价
	public void isShowEvalute(){
		// All four must hold: the "showMarket" switch is on, no stored time or at least one whole
		// day since it, GameTime of 5 or more, and no recorded rating. Showing the prompt resets
		// GameTime and stores the time in a format CalculateTime parses back.
		if(IapManager.instance.SwitchState("showMarket") && CalculateTime(PlayerPrefs.GetString("EvaluteTime"))&&GameTime>4&&PlayerPrefs.GetInt("isEvalute")!=1){
			GameTime=0;
			UIManager.instance.ShowEvalute(GameObject.Find("Canvas").transform);
			PlayerPrefs.SetString("EvaluteTime",System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
		}
	}
	
	public void SetEvaluteEnd(){
		PlayerPrefs.SetInt("isEvalute",1);
	}
	//记录游戏时长，满5次才显示评价
	int GameTime;
	
	public void SetGameTime(){
		GameTime+=1;
	}
	//判断时间是否已经过了设定的时间间隔，间隔1天弹出评价界面
	bool CalculateTime(string time){
		if(time==string.Empty){
			return true;
		}
		// Days counts whole days only: 23 hours gives 0 and returns false, while 30 hours gives 1
		// and returns true.
		if(((System.DateTime.Now - System.Convert.ToDateTime(time)).Days)<1){
			return false;
		}
		return true;
	}
	//限制广告弹出频率
	int adTime;
	
	public void GetisShowAd(){
		// adTime alternates between 0 and 1: one call only counts, the next resets it and shows
		// the interstitial, so every second call shows an ad, starting over at 0 each launch.
		if(adTime<1){
			adTime+=1;
		}
		else{
			adTime=0;
			ADManager.instance.showInterstital("main");
		}
	}
}
