/*
 * Runs a level-up screen with a koala drawn frame by frame from Resources and balloons that pop
 * when touched. A coroutine started every frame advances a timer and loads the current koala
 * sprite by frame number. ShowLevelUp clones the hidden balloon template, and OnSingleTouch swaps
 * a touched balloon to its popped sprite, fades it out and destroys it.
 */
using System.Collections;
using Bones2D;
using DG.Tweening;
using UnityEngine;

public class LevelUp2 : MonoBehaviour
{
	public Transform bubblePrefab;
	public Armature armature;
	public SpriteRenderer koala;
	string frameName = string.Empty;
	private int frameCount = 15;
	private int fps = 10;
	private int currentFrame;
	private float timeAdd;
	private Texture2D lastTexture;

	void Start()
	{
		StartCoroutine(playFrameAnimation());
		bubblePrefab.gameObject.SetActive(false);
		UIManager.instance.LockScreen();
		// Calls the scene return with an argument of 5.
		UIManager.instance.BackGameSelectScene(5);
	}
	void Update()
	{
		// Each frame starts a fresh coroutine, which adds one frame's deltaTime to the shared
		// timer after its yield.
		StartCoroutine(playFrameAnimation());
	}
	public void ShowLevelUp()
	{
		// The integer Random.Range excludes its upper bound, so this creates 20 to 25 balloons.
		int balloonCount = Random.Range(20, 26);
		for (int i = 0; i < balloonCount; i++)
		{
			Transform bubble = Instantiate(bubblePrefab.gameObject).transform;

			// Balloon number 1 to 7; it is stored as the object name so OnSingleTouch can load the
			// matching "-2" popped sprite.
			string randomName = Random.Range(1, 8).ToString();
			string imgPath = string.Format("Prefabs/LevelUp2/LevelUp/balloon{0}-1", randomName);
			bubble.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(imgPath);
			bubble.name = randomName;
			bubble.gameObject.SetActive(true);
			bubble.parent = bubblePrefab.parent;
			// The x value falls in [-2, 2], and y falls between a third of the template's height
			// and its full height.
			bubble.position = new Vector3(Random.Range(-2f, 2f), Random.Range(bubblePrefab.position.y / 3, bubblePrefab.position.y), 0f);
			float finalx = Random.Range(-0.2f, 0.2f);
			float finaly = Random.Range(1f, 3f);
			bubble.GetComponent<Rigidbody2D>().AddForce(new Vector2(finalx, finaly), ForceMode2D.Impulse);
			bubble.GetComponent<Rigidbody2D>().velocity = new Vector2(0, Random.Range(1, 6));
			var sequence = DOTween.Sequence();
			sequence.Append(bubble.DOScale(Vector3.one, 0.5f))
				.AppendCallback(() =>
				 {
				 });
		}
	}
	public void OnSingleTouch(SpriteTouch st)
	{
		AudioPlayer.Instance.PlaySound("bubble");
		string imgPath = string.Format("Prefabs/LevelUp2/LevelUp/balloon{0}-2", st.name);
		st.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(imgPath);
		// The object is destroyed only after the 0.5 s fade completes.
		st.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(()=>
		{
			DestroyImmediate(st.gameObject);
		});
		// Collider and touch are disabled so a balloon that is fading can't be popped again, and
		// removing the Rigidbody2D stops it moving.
		st.GetComponent<BoxCollider2D>().enabled = false;
		st.GetComponent<SpriteTouch>().enabled = false;
		DestroyImmediate(st.GetComponent<Rigidbody2D>());
	}
	IEnumerator playFrameAnimation()
	{
		yield return new WaitForSeconds(0);
		timeAdd += Time.deltaTime;
		// With fps 10, the frame advances once timeAdd reaches 0.1 s and wraps to 0 after frame
		// 14; for example, frame 7 loads "Armature_newAnimation_07".
		if (timeAdd >= 1f / fps)
		{
			timeAdd = 0;
			currentFrame++;
			if (currentFrame >= frameCount)
			{
				currentFrame = 0;
			}
		}
		Resources.UnloadUnusedAssets();
		frameName = string.Format("Armature_newAnimation_{0:D2}", currentFrame);
		{
			string imgPath = "Prefabs/LevelUp2/koalaFrame/" + frameName;
			koala.sprite = Resources.Load<Sprite>(imgPath);
		}
	}
}
