/*
 * Base behaviour for a level scene. InitGame hides every known mini-game panel, then picks one
 * from GameData.instance.gameType, lowers the top of the button bar and game area by that type's
 * offset, and shows the chosen panel again. While debug is true, InitGame returns before doing any
 * of this. LevelUp plays a sound, records game time and spawns a level-up prefab under this
 * object.
 */
using UnityEngine;

public class LevelBase : MonoBehaviour
{
	/// <summary>
	/// Static, so the count is shared by all instances and only grows on InitGame calls that get
	/// past the debug check; the third, sixth and ninth such calls request an ad.
	/// </summary>
	private static int adCounter = 0;

	public static bool debug = true;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void ShowLevelUp()
	{
		UIManager.instance.ShowParticle (this.transform, Vector3.zero, "Particle/Prefab/InLevel");

		GameObject levelUpPrefab = Resources.Load<GameObject>("Prefabs/LevelUp2/LevelUp2");
		GameObject levelUp = Instantiate(levelUpPrefab);
		levelUp.SetActive(true);
		levelUp.transform.SetParent(transform);
		levelUp.transform.localScale = Vector3.one;
		// This sets the world position to the origin, not the local one.
		levelUp.transform.position = Vector3.zero;

		// Adds the component when the prefab lacks it, so the ShowLevelUp call below always has a
		// target.
		LevelUp2 levelUp2 = levelUp.GetComponent<LevelUp2>();
		if(levelUp2 == null)
			levelUp2 = levelUp.AddComponent<LevelUp2>();

		levelUp2.ShowLevelUp();
	}

	protected void LevelUp()
	{
		AudioPlayer.Instance.PlaySound("gamesuccess");
		GameData.instance.SetGameTime();
		ShowLevelUp ();
	}

	protected void InitGame()
	{
		// Since debug starts true, InitGame does nothing until it is set false.
		if(debug)
			return;

		adCounter++;
		if(adCounter % 3 == 0)
		{
			//show adv
			ADManager.instance.ShowInterstitialVideoAd("detailpage");
		}

		AnalyAdapter.getInstance().startLevel("GamePlay");

		AudioPlayer.Instance.PlayBgMusic("bgm_game");

		string[] gameNames = new string[]{"Splicing", "MiniGame", "Food", "FindSame", "FoodFlipCard"};
		
		// Each panel is looked up both under Canvas/UI and among this object's children, since it
		// may sit in either place.
		for(int i=0; i<gameNames.Length; ++i)
		{
			Debug.Log("gameNames[i]: " + gameNames[i]);
			if(GameObject.Find("Canvas/UI/"+gameNames[i]) != null)
				GameObject.Find("Canvas/UI/"+gameNames[i]).gameObject.SetActive(false);
			if(transform.Find(gameNames[i]) != null)
				transform.Find(gameNames[i]).gameObject.SetActive(false);
		}

		string activeGameName = string.Empty;
		
		float buttonsTop = 0; // 顶部菜单栏起始点
		switch (GameData.instance.gameType)
		{
		case GameType.ePuzzle:
			buttonsTop = 100;
			activeGameName = "Splicing";
			break;
		case GameType.eMiniGame:
			activeGameName = "MiniGame";
			buttonsTop = 100;
			break;
		case GameType.eEat:
			buttonsTop = 100;
			activeGameName = "Food";
			break;
		case GameType.eFindSame:
			buttonsTop = 0;
			activeGameName = "FindSame";
			break;
		case GameType.eEatFlipCard:
			buttonsTop = 100;
			activeGameName = "FoodFlipCard";
			break;
		case GameType.eIllustrate:
			activeGameName = "Description";
			buttonsTop = 100;
			// "Description" is not in gameNames, so this panel is created new on each call rather
			// than hidden and reshown.
			Transform trans = Instantiate(Resources.Load<GameObject>("Prefabs/Description")).transform;
			Transform ui = GameObject.Find("Canvas/UI").transform;
			trans.parent = ui;
			trans.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			trans.name = "Description";
			trans.GetComponent<RectTransform>().offsetMin = new Vector2(-1000f, -1000f);
			trans.GetComponent<RectTransform>().offsetMax = new Vector2(1000f, 1000f);
			trans.GetComponent<RectTransform>().SetLocalPosZ(0f);
			DescriptionUIBase descriptionUI = trans.gameObject.AddComponent<DescriptionUIBase>();
			descriptionUI.ShowDescription(GetLevel());
			break;
		default:
			break;
		}
		// ! "顶部菜单栏"高度过高时，将影响游戏主体高度的显示效果
		Debug.Log("buttonsTop: " + buttonsTop);
		// A negative y in offsetMax moves the top edge down; with buttonsTop 100 the top edge
		// drops by 100 units, and with 0 it stays where it is.
		GameObject.Find("Canvas/Buttons").GetComponent<RectTransform>().offsetMax = new Vector2(0, -buttonsTop); // "顶部菜单栏"向下偏移
		GameObject.Find("Canvas/UI").GetComponent<RectTransform>().offsetMax = new Vector2(0, -buttonsTop); // "游戏场景"向下偏移

		// This stays empty for the default case, so no panel is reactivated.
		if(activeGameName.Length > 0)
		{
			Debug.Log("activeGameName: " + activeGameName);
			if(GameObject.Find("Canvas/UI/"+activeGameName) != null)
				GameObject.Find("Canvas/UI/"+activeGameName).gameObject.SetActive(true);
			if(transform.Find(activeGameName) != null)
				transform.Find(activeGameName).gameObject.SetActive(true);
		}
	}

	public void OnClickBtnBack(UnityEngine.UI.Button button) 
	{
		AudioPlayer.Instance.PlaySound ("button");

		BackGameSelect ();
	}

	protected void BackGameSelect()
	{
		UIManager.instance.BackGameSelectScene (0);
	}

	protected virtual int GetLevel()
	{
		// Subclasses override this to pass their level number to the description panel.
		return 0;
	}
}
