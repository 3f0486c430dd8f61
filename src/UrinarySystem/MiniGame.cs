/*
 * Drives the drink-and-toilet scene. A cup's straw trigger touching the mouth starts a drink: the
 * cup moves to the mouth, a scheduled tick empties its drink mask, and when it is empty the urine
 * mask starts growing and the UI lights a star. On a separate timeline the cup fades and returns
 * refilled. Once the urine mask reaches maxHeight, the WC door becomes clickable, and the end of
 * its animation sends LevelUp to the Game object.
 */
using Bones2D;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UrinarySystem
{
    public class MiniGame : MonoBehaviour
    {
        public Transform pop;
        public Transform mouth;
        public Transform urine;
        /// <summary>
        /// MiniGameUI reads this to ignore hover matches while any cup is busy.
        /// </summary>
        public bool Playing { get { return playing > 0; } }
        // Cups still drinking or going back; several can overlap.
        int playing;
        public Armature armature;
        public Armature armatureFront;
        public Transform wcDoor;
        public Transform digestion;
        void Start()
        {
            var te = mouth.GetComponent<TriggerEvent>();
            EventUtil.Instance().AddTriggerEvent(te, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);
            // Object.Instantiate gives the urine renderer its own copy of the loaded material, and
            // the mask's first material slot is pointed at that same copy.
            urine.GetComponent<SpriteRenderer>().material = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<Material>("Mat/SpriteMaskMat"));
            urine.GetComponent<SpriteMask>().maskMaterials[0] = urine.GetComponent<SpriteRenderer>().material;
            // This replaces the inspector-assigned armature with the Armature child. End events
            // from it and from armatureFront both go to OnAnimationEnd.
            armature = transform.Find("Armature").GetComponent<Armature>();
            var armatureEvents = armature.GetComponent<AnimationEventUtil>();
            armatureEvents.onAnimationEnd += OnAnimationEnd;
            var frontEvents = armatureFront.GetComponent<AnimationEventUtil>();
            frontEvents.onAnimationEnd += OnAnimationEnd;
        }
        void Update()
        {
        }

        public MiniGameUI miniUI;
        UnityAction secreteUrineAction;
        /// <summary>
        /// At 0.05 per tick, one drink adds 0.15 (three ticks), so three drinks add up to the 0.45
        /// limit.
        /// </summary>
        const float maxHeight = 0.45f;
        const float unitHeight = 0.15f;
        const float deltaHeight = 0.05f;
        float height;
        void SecreteUrine()
        {
            // Each tick grows the counter and the mask together. The counter resets after one unit
            // so the screen unlocks once per drink, while the mask keeps the running total across
            // drinks.
            secreteUrineAction = () => {
                height += deltaHeight;
                urine.GetComponent<SpriteMask>().maskSize.height += deltaHeight;
                if (height >= unitHeight)
                {
                    ScheduleManager.UnSchedule(secreteUrineAction);
                    height = 0;
                    UIManager.instance.UnlockScreen();
                }
                // If both limits are met on the same tick, the unlock above is undone at once by
                // this lock before the door is enabled.
                if(urine.GetComponent<SpriteMask>().maskSize.height >= maxHeight)
                {
                    UIManager.instance.LockScreen();
                    armature.animator.Play("naturescall1_boy");
                    wcDoor.GetComponent<BoxCollider2D>().enabled = true;
                    wcDoor.GetComponent<SpriteTouch>().enabled = true; 
                    digestion.gameObject.SetActive(false);
                }
       };
            ScheduleManager.Schedule(secreteUrineAction, 0, true, deltaHeight);
        }
        UnityAction drinkJuice;
        public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
        {
            if (other.name == "wc")
                return;
            // The hit collider is the straw trigger at cup/target/traw/trigger, which MiniGameUI
            // enables. Three parents up is the cup, and two parents up is target, which holds the
            // drink child.
            switch (other.transform.parent.parent.parent.name)
            {
                case "cup":
                    UIManager.instance.LockScreen();
                    AudioPlayer.Instance.PlaySound("drink");
                    Debug.Log("喝饮料");
                    other.transform.parent.parent.parent.transform.DOMove(new Vector3(-0.39f, -1.1f, 0), 0.5f);
                    armature.animator.Play("drink_boy");
                    // Turning off the drag and the straw collider stops the cup from being moved
                    // or re-entering the mouth until the reset callback below.
                    other.transform.parent.parent.parent.GetComponent<UGUIDrag>().enabled = false;
                    playing++;
                    other.GetComponent<BoxCollider2D>().enabled = false;
                    // Each tick removes 0.05 of drink, so the 1.4 set on reset lasts 28 ticks. At
                    // empty the urine starts, the idle animation returns and the UI records the
                    // cup.
                    drinkJuice = () =>
                    {
                        var drink = other.transform.parent.parent.Find("drink");
                        drink.GetComponent<SpriteMask>().maskSize.height -= deltaHeight;
                        if (drink.GetComponent<SpriteMask>().maskSize.height <= 0)
                        {
                            SecreteUrine();
                            ScheduleManager.UnSchedule(drinkJuice);
                            armature.animator.Play("common_boy");
                            miniUI.ShowStat();
                        }
                    };
                    ScheduleManager.Schedule(drinkJuice, 0, true, deltaHeight);

                    var sprs = other.transform.parent.parent.GetComponentsInChildren<SpriteRenderer>();
                    // This runs on its own clock, apart from the drink ticks. After 2 s, target
                    // and all its sprites fade out over 1 s. Then the drink is refilled to 1.4,
                    // the drag turns back on, playing drops and the cup goes back.
                    var sq = DOTween.Sequence();
                    sq.AppendInterval(2);
                    sq.Append(other.transform.parent.parent.GetComponent<SpriteRenderer>().DOFade(0, 1));
                    for(int i = 0; i < sprs.Length; i ++)
                    {
                        sq.Join(sprs[i].DOFade(0, 1));
                    }
                    sq.AppendCallback(() => {
                        var drink = other.transform.parent.parent.Find("drink");
                        drink.GetComponent<SpriteMask>().maskSize.height = 1.4f;

                        var drag = other.transform.parent.parent.parent.GetComponent<UGUIDrag>();
                        drag.enabled = true;
                        playing--;
                        drag.BackPosition();
                    });
                    break;
            }
        }
        public void OnTriggerEventExit(TriggerEvent te, Collider2D other)
        {

        }
        public void OnTriggerEventStay(TriggerEvent te, Collider2D other)
        {

        }

        public void OnSingleTouch(SpriteTouch st)
        {
            // The tapped object swaps to the bubble2 sprite and fades over 0.5 s before it is
            // destroyed. Its collider, touch and Rigidbody2D are removed at once, so it can't be
            // tapped twice.
            st.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level5/bubble2");
            st.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() =>
            {
                GameObject.DestroyImmediate(st.gameObject);
            });
            st.GetComponent<BoxCollider2D>().enabled = false;
            st.GetComponent<SpriteTouch>().enabled = false;
            GameObject.DestroyImmediate(st.GetComponent<Rigidbody2D>());
        }

        public void OnWCClick(SpriteTouch st)
        {
            st.enabled = false;
            armatureFront.gameObject.SetActive(true);
            armatureFront.animator.Play("naturescall2_boy");
            UIManager.instance.LockScreen();
            AudioPlayer.Instance.PlaySound("toilet", 1f, 2f);
            ScheduleManager.Schedule(() => {
                armature.animator.Play("common_boy");
            }, 2, false, 1);
        }

        public void OnAnimationEnd(AnimationEvent ae)
        {
            // Only the end of naturescall2_boy finishes the level. SendMessage calls LevelUp on
            // the components of the object named Game.
            if(ae.stringParameter == "naturescall2_boy")
            {
                armature.animator.Play("common_boy");
                var game = GameObject.Find("Game");
                game.SendMessage("LevelUp");
                armatureFront.gameObject.SetActive(false);
            }
        }

    }
}
