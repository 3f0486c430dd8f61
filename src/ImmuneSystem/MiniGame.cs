/*
 * Chains three stages: finger treatment, bacterial invasion and wound recovery. Start finds each
 * stage under this object, subscribes to its callbacks and shows only the treatment. OnStepEnd
 * tells the stages apart by the sender's name and plays a particle. After a scheduled delay of 5
 * it swaps both the scene object and the matching Canvas/UI/MiniGame panel to the next stage.
 * OnGameEnd sends LevelUp to the object named Game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace ImmuneSystem {
	public class MiniGame : MonoBehaviour {
		Transform               treatment;
		Transform               bacterialInvasion;
		Transform               woundRecovery;

		// Use this for initialization
		void Start () {
			treatment = transform.Find("Treatment");
			Finger finger = treatment.Find("finger").GetComponent<Finger>();
			finger.onStepEnd += OnStepEnd;

			bacterialInvasion = transform.Find("BacterialInvasion");
			BacterialInvasion bacterial = bacterialInvasion.GetComponent<BacterialInvasion>();
			bacterial.onStepEnd += OnStepEnd;
			bacterial.onGameEnd += OnGameEnd;
            
			woundRecovery = transform.Find("WoundRecovery");
			WoundRecovery woundrecover = woundRecovery.GetComponent<WoundRecovery>();
			woundrecover.onGameEnd += OnGameEnd;

			// WoundRecovery's active state is not changed here, so it keeps the state set in the
			// scene.
			treatment.gameObject.SetActive(true);
			bacterialInvasion.gameObject.SetActive(false);
		}

		// Update is called once per frame
		void Update () {



		}

		/// <summary>
		/// The parameter hides the component's own transform, which is why the particle uses
		/// this.transform.
		/// </summary>
		public void OnStepEnd(Transform transform) {
			if (transform.name == "finger") {
				UIManager.instance.ShowParticle(this.transform, Vector3.zero, "Particle/Prefab/InLevel");
				ScheduleManager.Schedule(() => {
					treatment.gameObject.SetActive(false);
					GameObject.Find("Canvas/UI/MiniGame/Treatment").SetActive(false);
					bacterialInvasion.gameObject.SetActive(true);
					GameObject.Find("Canvas/UI/MiniGame/BacterialInvasion").SetActive(true);
				}, 5);
			} else if (transform.name == "BacterialInvasion") {
				UIManager.instance.ShowParticle(this.transform, Vector3.zero, "Particle/Prefab/InLevel");
				ScheduleManager.Schedule(() => {
					bacterialInvasion.gameObject.SetActive(false);
					woundRecovery.gameObject.SetActive(true);
					GameObject.Find("Canvas/UI/MiniGame/BacterialInvasion").SetActive(false);
					GameObject.Find("Canvas/UI/MiniGame/WoundRecovery").SetActive(true);
				}, 5);
			}
		}

		public void OnGameEnd(Transform transform) {
			GameObject game = GameObject.Find("Game");
			game.SendMessage("LevelUp");
		}
	}
}
