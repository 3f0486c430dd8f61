/*
 * Runs a food memory-matching round: it builds a character armature, deals shuffled pairs of food
 * cards into placeholder slots, lets the player turn up two at a time, and on a match flies both
 * foods into the character's mouth. Start calls ShowIcons and then HideIcons to lay the cards face
 * down. Touches go through OnSingleTouch to FlipCard, and the second card's flip callback runs
 * CheckMatch. leftIcon and rightIcon hold the pair being judged, while matchNumber and step track
 * progress. When the eat clip ends after the last pair, OnAnimationEnd deals the next round, or
 * sends LevelUp once step passes 5.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;
using Bones2D;

public class FoodFlipCard : MonoBehaviour {

	/// <summary>
	/// Sprite names under FlipCard/Food/; the list is reshuffled in place each round and its first
	/// entries become that round's pairs.
	/// </summary>
	List<string> allIconNames = new List<string>() {
		"apple", "avocado", "banana", "beans", "berries", "blackberry-cranberry", "blueberry",
		"bread", "broccoli", "carrot", "cheese", "cherry", "chicken", "CoconutOil", "cranberry", "egg",
		"garlic", "ginger", "grapes", "hamburger", "kiwifruit", "nuts", "pickles", "RedPeppers", "salmon",
		"spinach", "steak", "tomatoes", "yoghurt"
	};
	List<string> iconNames;
	/// <summary>
	/// Round number starting at 1. ShowIcons deals 2^(step-1) pairs capped at 10, so rounds one to
	/// five hold 1, 2, 4, 8 and 10 pairs. The shake hint only appears while step is 1.
	/// </summary>
	int step = 1;

	Armature armature;

	Transform game;
	void Awake() {
		game = GameObject.Find("Game").transform;

		// The character is instantiated under Game/FoodFlipCard, and the existing Food/boy sprite
		// is hidden further down so only this armature shows.
		GameObject asset = Resources.Load<GameObject>("Animation/boy_girl2_ske_1/Armature");
		GameObject armatureObject = Instantiate(asset);
		armatureObject.transform.parent = game.Find("FoodFlipCard");
		armatureObject.transform.position = new Vector3(0, 0.9f, 0);
		armatureObject.transform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
		this.armature = armatureObject.GetComponent<Armature>();
		AnimationEventUtil aeUtil = armatureObject.GetComponent<AnimationEventUtil>();
		// The prefab may already carry AnimationEventUtil, so it is added only when missing; its
		// end event drives OnAnimationEnd.
		if(aeUtil == null) {
			aeUtil = armatureObject.AddComponent<AnimationEventUtil>();
		}
		aeUtil.animationLenthDelta = -0.1f;
		aeUtil.onAnimationEnd += OnAnimationEnd;


		armatureObject.AddComponent<SexAndSkinSelect>();

		game.Find("Food/boy").GetComponent<SpriteRenderer>().enabled = false;

		this.armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();

		this.armature.sortingLayerName = "Game";
	}

	/// <summary>
	/// ShowIcons writes sprites and sorting orders, and HideIcons must run after it so the brand
	/// art ends up drawn over every icon.
	/// </summary>
	void Start() {
		ShowIcons();
		HideIcons();
	}

	void OnEnable() {
		GameObject bg = GameObject.Find("bg");
		bg.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/bgFood");
		bg.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
	}

	void Update() {
		
	}

	public void OnAnimationEnd(AnimationEvent ae) {
		Debug.Log("OnAnimationEnd with clip: " + ae.stringParameter);
		// Only the eat clip matters. A new round is dealt only when CheckMatch has reset
		// matchNumber to 0 after the round's last pair.
		if(ae.stringParameter == "eat_boy") {
			this.armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
			if(matchNumber == 0) {
				if(step <= 5) {
					ShowIcons();
					HideIcons();
				} else {
					GameObject game = GameObject.Find("Game");
					game.SendMessage("LevelUp");
				}
			}
		}
	}

	List<Transform> displayItems = new List<Transform>();
	List<Sequence> sequencesHint = new List<Sequence>();

	/// <summary>
	/// Reveals dealt cards one by one, each after a random 0 to 0.1 s delay. A card is nudged up to
	/// ±1 unit off its slot and tweened back in 0.1 s, while its renderers fade to full alpha and
	/// its scale drops from the 5 to 8 set in ShowIcons down to 1 over 0.2 s.
	/// </summary>
	IEnumerator DisplayIcons() {
		AudioPlayer.Instance.PlaySound("cards_out");
		float displayTime = 0.2f;
		for(int i = 0; i < displayItems.Count; i ++) {
			float deltaTime = Random.Range(0, 0.1f);
			float deltaPos = 1.0f;
			float deltaPos2 = 3.0f;
			yield return new WaitForSeconds(deltaTime);
			Transform foodItem = displayItems[i];
			foodItem.gameObject.SetActive(true);
			Vector3 pos = foodItem.position;

			foodItem.position += new Vector3(Random.Range(-deltaPos, deltaPos), Random.Range(-deltaPos, deltaPos), 0);
			Vector3 pos2 = new Vector3(Random.Range(-deltaPos2, deltaPos2), Random.Range(-deltaPos2, deltaPos2), 0);
			Sequence sequence = DOTween.Sequence();
			sequence.Append(foodItem.DOMove(pos, 0.1f));
			SpriteRenderer[] sr = foodItem.GetComponentsInChildren<SpriteRenderer>();
			for(int j = 0; j < sr.Length; j ++) {
				sr[j].DOFade(1.0f, displayTime);
			}
			foodItem.DOScale(1.0f, displayTime);
		}
	}

	void ShowIcons() {
		allIconNames = MathUtil.RandomSort(allIconNames);

		// Example: step 3 gives 2^2 = 4 names, which the duplication below turns into 8 cards.
		int count = (int)Mathf.Pow(2, step - 1);
		if(count > 10) {
			count = 10;
		}
		iconNames = allIconNames.GetRange(0, count);

		// Adding the list to itself makes every chosen name appear exactly twice, which is what
		// makes the cards pair up.
		iconNames.AddRange(iconNames);
		iconNames = MathUtil.RandomSort(iconNames);

		Transform iconPanel = this.transform.Find("FoodFlipCardFrame");
		List<Transform> iconPlaceHolders = new List<Transform>();
		// Every placeholder is reset to hidden, unit scale and touchable, and slots left unused
		// this round stay inactive.
		foreach(Transform itemPlaceholder in iconPanel) {
			itemPlaceholder.gameObject.SetActive(false);
			itemPlaceholder.localScale = Vector3.one;
			itemPlaceholder.GetComponent<SpriteTouch>().enabled = true;
			iconPlaceHolders.Add(itemPlaceholder);
		}
		displayItems.Clear();

		for(int i = 0; i < iconNames.Count; i ++) {
			string iconName = iconNames[i];
			// Each card takes a random free slot, and that slot is removed so no two cards share
			// one. The frame therefore needs at least twice as many children as pairs dealt, up to
			// 20.
			int selectedItemPlaceholderIndex = Random.Range(0, iconPlaceHolders.Count);
			Transform foodItem = iconPlaceHolders[selectedItemPlaceholderIndex];
			iconPlaceHolders.Remove(foodItem);

			Transform item = foodItem.Find("icon");
			item.localScale = Vector3.one;
			SpriteRenderer sr = item.GetComponent<SpriteRenderer>();
			sr.sprite = Resources.Load<Sprite>("FlipCard/Food/" + iconName);
			sr.sortingOrder = i + 101;
			// Renaming the slot to its food name is what CheckMatch compares to decide a match.
			foodItem.name = iconName;
			displayItems.Add(foodItem);


			float scale = Random.Range(5.0f, 8.0f);
			foodItem.localScale = new Vector3(scale, scale, 1.0f);

			SpriteRenderer[] cardRenderers = foodItem.GetComponentsInChildren<SpriteRenderer>();
			for(int j = 0; j < cardRenderers.Length; j ++) {
				cardRenderers[j].DOFade(0, 0);
			}
			foodItem.gameObject.SetActive(false);

		}
		// The reveal starts 0.1 s later, and only if this object is still active, since a
		// coroutine cannot be started on an inactive object.
		ScheduleManager.Schedule(delegate() {
			if(gameObject.activeSelf) {
				StartCoroutine(DisplayIcons());
			}
		}, 0.1f);

		// For the first three plays of round one, as counted in PlayerPrefs, every card shakes on
		// an endless loop until CheckMatch kills the loops on the first match.
		int hintTimes = PlayerPrefs.GetInt("HintFlipCardTimes");
		if(hintTimes < 3 && step == 1) {
			ScheduleManager.Schedule(delegate() {
				for(int i = 0;  i < displayItems.Count; i ++) {
					Transform displayItem = displayItems[i];
					Sequence sequence = DOTween.Sequence();
					sequence.Append(displayItem.DOShakeRotation(2, 45, 5, 45, true));
					sequence.AppendInterval(2);
					sequence.SetLoops(-1);
					sequencesHint.Add(sequence);
				}
				hintTimes ++;
				PlayerPrefs.SetInt("HintFlipCardTimes", hintTimes);
			}, 1);
		}
	}

	/// <summary>
	/// Puts every card face down: brand sorting 305 is above icon 303, and the back sprite brand2
	/// is shown.
	/// </summary>
	void HideIcons() {
		Transform iconPanel = this.transform.Find("FoodFlipCardFrame");
		foreach(Transform itemPlaceholder in iconPanel) {
			Transform icon = itemPlaceholder.Find("icon");

			SpriteRenderer iconRenderer = icon.GetComponent<SpriteRenderer>();
			iconRenderer.sortingOrder = 303;

			Transform brand = itemPlaceholder.Find("brand");

			SpriteRenderer brandRenderer = brand.GetComponent<SpriteRenderer>();
			brandRenderer.sprite = Resources.Load<Sprite>("FlipCard/brand2");
			brandRenderer.sortingOrder = 305;
		}
	}

	/// <summary>
	/// Turns the card to 90° on Y, swaps sorting orders and the brand sprite while it is edge-on,
	/// then finishes at 180°, so the face change is hidden mid-turn. The hide branch calls
	/// onFlipEnd without a null check, so callers must always pass one there.
	/// </summary>
	void FlipCard(Transform card, bool showCard = false, UnityAction onFlipEnd = null) {
		if(showCard == true) {
			card.DOLocalRotate(new Vector3(0, 90, 0), 0.2f).OnComplete(delegate() {
				SpriteRenderer iconRenderer = card.Find("icon").GetComponent<SpriteRenderer>();
				iconRenderer.sortingOrder = 305;

				SpriteRenderer brandRenderer = card.Find("brand").GetComponent<SpriteRenderer>();
				brandRenderer.sprite = Resources.Load<Sprite>("FlipCard/brand1");
				brandRenderer.sortingOrder = 303;
				card.DOLocalRotate(new Vector3(0, 180, 0), 0.2f).OnComplete(delegate() {
					if(onFlipEnd != null) {
						onFlipEnd();
					}
				});
			});
		} else {
			card.DOLocalRotate(new Vector3(0, 90, 0), 0.2f, RotateMode.LocalAxisAdd).OnComplete(delegate() {
				SpriteRenderer iconRenderer = card.Find("icon").GetComponent<SpriteRenderer>();
				iconRenderer.sortingOrder = 303;

				SpriteRenderer brandRenderer = card.Find("brand").GetComponent<SpriteRenderer>();
				brandRenderer.sprite = Resources.Load<Sprite>("FlipCard/brand2");
				brandRenderer.sortingOrder = 305;
				card.DOLocalRotate(new Vector3(0, 180, 0), 0.2f).OnComplete(delegate() {
					onFlipEnd();
				});
			});
		}
		
	}



	/// <summary>
	/// Cards match when their slot names, set in ShowIcons, are equal.
	/// </summary>
	void CheckMatch() {
		if(leftIcon.name == rightIcon.name) {

			foreach(Sequence sequence in sequencesHint) {
				sequence.Kill();
			}

			AudioPlayer.Instance.PlaySound("cards_sucess_eat");
			leftIcon.GetComponent<SpriteTouch>().enabled = false;
			rightIcon.GetComponent<SpriteTouch>().enabled = false;

			// Clones sorted at 401 to 412 draw above every card and carry the animation. The
			// originals are hidden and the pair slots cleared at once so the player can keep
			// flipping.
			Transform foodItem1 = Instantiate(leftIcon);
			foodItem1.position = leftIcon.position;
			foodItem1.localScale = leftIcon.localScale;
			foodItem1.Find("brand").GetComponent<SpriteRenderer>().sortingOrder = 401;
			foodItem1.Find("icon").GetComponent<SpriteRenderer>().sortingOrder = 402;

			Transform foodItem2 = Instantiate(rightIcon);
			foodItem2.position = rightIcon.position;
			foodItem2.localScale = rightIcon.localScale;
			foodItem2.Find("brand").GetComponent<SpriteRenderer>().sortingOrder = 411;
			foodItem2.Find("icon").GetComponent<SpriteRenderer>().sortingOrder = 412;

			leftIcon.gameObject.SetActive(false);
			leftIcon = null;
			rightIcon.gameObject.SetActive(false);
			rightIcon = null;

			Transform mouth = armature.transform.Find("slots/mouth");

			// Both icons meet at the midpoint of the two cards before flying to the mouth.
			Vector3 newPos = new Vector3((foodItem1.position.x + foodItem2.position.x) / 2, (foodItem1.position.y + foodItem2.position.y) / 2, 0);
			Transform icon1 = foodItem1.Find("icon");
			Transform icon2 = foodItem2.Find("icon");
			Transform brand1 = foodItem1.Find("brand");
			Transform brand2 = foodItem2.Find("brand");
			brand1.DOScale(Vector3.zero, 0.2f);
			brand2.DOScale(Vector3.zero, 0.2f);
			icon1.DOMove(newPos, 0.2f);
			icon2.DOMove(newPos, 0.2f).OnComplete(delegate() {
				Destroy(foodItem2.gameObject);
				Sequence sequence = DOTween.Sequence();
				sequence.AppendInterval(0.5f);
				sequence.AppendCallback(delegate() {
					icon1.DOScale(0, 0.5f);
					armature.animator.Play("eat_boy");
					matchNumber ++;
					// Progress is counted when eating starts. Example: with 4 pairs, the fourth
					// match resets matchNumber to 0 and raises step, and OnAnimationEnd then deals
					// the next round.
					if(matchNumber >= iconNames.Count / 2) {
						matchNumber = 0;
						step ++;
					}

					icon1.DOMove(mouth.position, 0.5f).OnComplete(delegate() {
						Destroy(foodItem1.gameObject);
						AudioPlayer.Instance.PlaySound("koala_eat");
					});
				});
			});
		} else {
			// On a mismatch, both cards are untouchable while they turn back. Each callback
			// re-enables its card and clears its slot, and OnSingleTouch ignores touches until
			// both slots are clear.
			AudioPlayer.Instance.PlaySound("turnover");
			leftIcon.GetComponent<SpriteTouch>().enabled = false;
			rightIcon.GetComponent<SpriteTouch>().enabled = false;
			FlipCard(leftIcon, false, delegate() {
				leftIcon.GetComponent<SpriteTouch>().enabled = true;
				leftIcon = null;
			});
			FlipCard(rightIcon, false, delegate() {
				rightIcon.GetComponent<SpriteTouch>().enabled = true;
				rightIcon = null;
			});
		}
	}

	int matchNumber = 0;
	Transform leftIcon = null;
	Transform rightIcon = null;
	/// <summary>
	/// Fills leftIcon first and then rightIcon. A second tap on the left card is ignored, and only
	/// the second card's finished flip triggers CheckMatch.
	/// </summary>
	public void OnSingleTouch(SpriteTouch st) {
		if(leftIcon != null && rightIcon != null) {
			return;
		}

		AudioPlayer.Instance.PlaySound("button");
		if(leftIcon == null) {
			leftIcon = st.transform;
			FlipCard(leftIcon, true);
		} else if(rightIcon == null && leftIcon != st.transform) {
			rightIcon = st.transform;
			FlipCard(rightIcon, true, delegate() {
				CheckMatch();	
			});
		}
	}
}
