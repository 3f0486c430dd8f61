/*
 * Runs an x-ray and bone-repair mini game. Start wires the x-ray drag, trigger and animation-end
 * callbacks, and InitGame then shows a hurt skin part and its fracture on a random side. Dragging
 * the x-ray over the fracture makes it tappable, and the tap opens the hand or leg task for the
 * injured part. Each task's end callback leads to GameEnd, and when happy_boy finishes, LevelUp is
 * sent to "Game".
 */
using UnityEngine;
using Bones2D;
using UnityEngine.Events;
using DG.Tweening;

namespace Skeleton
{
	public class MiniGame : MonoBehaviour 
	{
		/// <summary>
		/// These values are stored in PlayerPrefs as ints, so their numbers must stay 0, 1 and 2.
		/// </summary>
		public enum HurtDepart
		{
			eUnknow = 0,    
			eHand = 1,
			eLeg = 2
		}

		public SpriteDrag xray;
		public GameObject rayLine;
		public GameObject skeleton;

		/// <summary>
		/// Injured part for this session; InitGame reads it from PlayerPrefs and advances it.
		/// </summary>
		HurtDepart department;

		/// <summary>
		/// Limits the ray-line sweep to the first drag.
		/// </summary>
		bool startXRay = false;
		public TriggerEvent triggerEvent;

		private const string hurtDepartmentKey = "HurtDepartmentKey";
		void Start () 
		{
			xray.OnPrevBeginDragAction += OnPreBeginDrag;

			triggerEvent.onTriggerEnter2D = OnTriggerEventEnter;
			triggerEvent.onTriggerExit2D = OnTriggerEventExit;
			triggerEvent.onTriggerStay2D = OnTriggerEventStay;

			AnimationEventUtil aeu = transform.Find("Armature").GetComponent<AnimationEventUtil>();
			aeu.onAnimationEnd += OnAnimationEnd;

			// A girl plays "girlcry", a boy "cry".
			if (GameData.instance.sex == Sex.eGirl) {
				AudioPlayer.Instance.PlaySound ("girlcry");
			} else {
				AudioPlayer.Instance.PlaySound ("cry");
			}

			InitGame();
		}

		void Update () 
		{

		}

		public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
		{
			// A fracture collider entering the x-ray trigger makes its parent tappable, and
			// leaving switches that off again, so the tap only works while the fracture is under
			// the x-ray.
			if (other.tag == "SkeletonFracture") {
				Transform parent = other.transform.parent;

				parent.GetComponent<SpriteTouch> ().enabled = true;
				parent.GetComponent<BoxCollider2D> ().enabled = true;
			}
		}

		public void OnTriggerEventExit(TriggerEvent te, Collider2D other)
		{
			if (other.tag == "SkeletonFracture") {
				Transform parent = other.transform.parent;
				parent.GetComponent<SpriteTouch> ().enabled = false;
				parent.GetComponent<BoxCollider2D> ().enabled = false;
			}
		}

		public void OnTriggerEventStay(TriggerEvent te, Collider2D other)
		{

		}

		public void OnPreBeginDrag(SpriteDrag sd)
		{
			if (!startXRay) {
				startXRay = true;

				// The x-ray is set to scale 1 and the skeleton is hidden while the ray line moves
				// to local x 1 over one second; after that, the two swap back.
				xray.transform.localScale = new Vector3 (1, 1, 1);
				skeleton.SetActive (false);
				rayLine.SetActive (true);

				Sequence s = DOTween.Sequence ();
				s.Append (rayLine.transform.DOLocalMoveX (1, 1)).OnComplete(delegate() {
					skeleton.SetActive(true);
					rayLine.SetActive(false);
				});
			}
		}

		void InitGame()
		{
			string direct = "left";
			// Random.Range with ints excludes the upper bound 10, so the values 0 to 9 give five
			// even (left) and five odd (right) outcomes.
			int random = Random.Range (0, 10);
			if (random % 2 == 0) {
				direct = "left";
			} else {
				direct = "right";
			}

			string depart = "hand";
			// GetInt returns 0 for a missing key, so the first run reads eUnknow and starts with
			// the hand; after that, stored values alternate hand, leg, hand. A stored value
			// outside 0 to 2 falls to default, which keeps department as read and depart as
			// "hand".
			department = (HurtDepart)PlayerPrefs.GetInt (hurtDepartmentKey);
			switch (department) {
			case HurtDepart.eUnknow:
				department = HurtDepart.eHand;
				depart = "hand";
				break;
			case HurtDepart.eHand:
				department = HurtDepart.eLeg;
				depart = "leg";
				break;
			case HurtDepart.eLeg:
				department = HurtDepart.eHand;
				depart = "hand";
				break;
			default:
				break;
			}
			PlayerPrefs.SetInt (hurtDepartmentKey, (int)department);

			// Example: "right" and "leg" give "boy/skin/rightleg_hurt" and
			// "boy/skeleton/rightleg_fracture"; both objects must exist under this object.
			string hurtPath = "boy/skin/" + direct + depart + "_hurt";
			string fracturePath = "boy/skeleton/" + direct + depart + "_fracture";

			transform.Find (hurtPath).gameObject.SetActive(true);
			transform.Find (fracturePath).gameObject.SetActive(true);
		}

		/// <summary>
		/// Handles the tap on the fracture; the x-ray component is switched off before the task for
		/// the injured part is opened.
		/// </summary>
		public void OnSingleClick(SpriteTouch st)
		{
			xray.enabled = false;

			// The end handlers are set, not added, so a second click does not make them run twice.
			switch (department) {
			case HurtDepart.eHand:
				transform.Find("hand").gameObject.SetActive(true);
				HandHurt hh = transform.Find("hand").GetComponent<HandHurt>();
				hh.onHandHurtEnd = OnHandHurtEnd;
				break;
			case HurtDepart.eLeg:				
				transform.Find("leg").gameObject.SetActive(true);
				LegPuzzle lp = transform.Find ("leg/legpuzzle").GetComponent<LegPuzzle> ();
				lp.onLegPuzzleEnd = OnLegPuzzleEnd;
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// The parameter hides the transform property, so lookups use this.transform. After a
		/// particle plays at this object, a scheduled call swaps the puzzle for the plaster step
		/// and sets that step's end callback.
		/// </summary>
		public void OnLegPuzzleEnd(Transform transform)
		{
			UIManager.instance.ShowParticle (this.transform,Vector3.zero,"Particle/Prefab/InLevel");
			ScheduleManager.Schedule (delegate() {
				this.transform.Find("leg/legpuzzle").gameObject.SetActive(false);	
				this.transform.Find("leg/legplaster").gameObject.SetActive(true);
				this.transform.Find("leg/legplaster").GetComponent<LegLaster>().onLegLasterEnd = OnLegLasterEnd;
			}, 5, false, 1);
		}
		/// <summary>
		/// The happy_boy animation started here is what OnAnimationEnd waits for before sending
		/// LevelUp.
		/// </summary>
		void GameEnd()
		{
			xray.BackPosition ();
			xray.gameObject.SetActive (false);

			transform.Find("Armature").GetComponent<Armature>().animator.Play("happy_boy");
			transform.Find("boy").gameObject.SetActive(false);
			UIManager.instance.ShowParticle (this.transform,Vector3.zero,"Particle/Prefab/LevelupStar");
		}
		public void OnLegLasterEnd(Transform transform)
		{
			this.transform.Find("leg").gameObject.SetActive(false);	
			GameEnd ();
		}
		public void OnHandHurtEnd(Transform transform)
		{
			this.transform.Find("hand").gameObject.SetActive(false);
			GameEnd ();
		}
		public void OnAnimationEnd(AnimationEvent ae)
		{
			if (ae.stringParameter == "happy_boy") {
				GameObject game = GameObject.Find ("Game");
				game.SendMessage ("LevelUp");
			}
		}
	}
}
