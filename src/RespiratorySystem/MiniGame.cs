/*
 * Runs the blowing mini game: dragged items that touch the mouth trigger are dispatched by name to
 * a cake, bubble or balloon routine. Each routine plays the blow animation, records its step,
 * disables the item's drag, bumps playing and runs a DOTween sequence that finally re-enables the
 * drag, sends the item back and calls StepEnd. Once three distinct steps are recorded the screen
 * is locked, and the level goes up when the last running sequence finishes. Bubble clones are
 * popped separately through OnSingleTouch.
 */
using DG.Tweening;
using RespiratorySystem;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace RespiratorySystem
{
    public class MiniGame : MonoBehaviour
    {
        public Transform mouth;
        public Transform bubblePrefab;
        public Transform balloonPrefab;
        // Item sequences still running; several can overlap.
        private int playing;
        private MiniGameUI miniGameUI;

        /// <summary>
        /// Used as a set of item names; only its count matters, so repeating an item never adds a
        /// step.
        /// </summary>
        private Dictionary<string, int> playedStep;
        private Bones2D.Armature armature;

        public bool Playing { get { return playing > 0; } }

        void Awake()
        {
            // Needs an object named UI with a MiniGame child holding MiniGameUI in the scene when
            // Awake runs.
            Transform uiPanel = GameObject.Find("UI").transform;
            miniGameUI = uiPanel.Find("MiniGame").GetComponent<MiniGameUI>();

            playedStep = new Dictionary<string, int>();

            armature = transform.Find("Armature").GetComponent<Bones2D.Armature>();
        }

        void Start()
        {
            var mouthTrigger = mouth.GetComponent<TriggerEvent>();

            // Trigger enter on the mouth is the only event acted on; stay and exit are empty.
            EventUtil.Instance().AddTriggerEvent(mouthTrigger, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);
        }

        // Update is called once per frame
        void Update()
        {
        }


        void CheckStep()
        {
            // After the third distinct item the screen is locked so nothing new starts while the
            // remaining sequences finish.
            if (playedStep.Count >= 3)
            {
                UIManager.instance.LockScreen(-1);
            }
        }

        // 结束
        void StepEnd()
        {
            // The level goes up once, when three steps are done and the last sequence in play has
            // finished.
            playing--;
            if (playedStep.Count >= 3 && playing == 0)
            {
                // 完成 吹气球游戏
                GameObject game = GameObject.Find("Game");
                game.SendMessage("LevelUp");

            }
        }

        void AddGameStep(string gameName)
        {
            if (!playedStep.ContainsKey(gameName))
            {
                playedStep.Add(gameName, 1);
            }
        }

        public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
        {

            // The collider sits two levels below the dragged item's root, whose name picks the
            // routine and which holds the UGUIDrag.
            switch (other.transform.parent.parent.name)
            {
                case "cake":
                    // Called before and after recording the step, so the lock applies whether or
                    // not this cake is the third item.
                    CheckStep();
                    AudioPlayer.Instance.PlaySound("blow",1,0);
                    armature.animator.Play("blow_boy");

                    AddGameStep(other.transform.parent.parent.name);
                    CheckStep();

                    // Tells the UI how many distinct steps are now done.
                    miniGameUI.ComplateStep(playedStep.Count);


                    // Drag is off for the whole sequence and turned back on in its last callback.
                    other.transform.parent.parent.GetComponent<UGUIDrag>().enabled = false;
                    playing++;

                    // The hit collider is turned off so the same item does not trigger again
                    // mid-sequence.
                    other.GetComponent<BoxCollider2D>().enabled = false;
                    // Candle renderers are collected now so the later fade can join each of them.
                    SpriteRenderer[] candles = other.transform.parent.GetComponentsInChildren<SpriteRenderer>();

                    Sequence cakeSequence = DOTween.Sequence();
                    // Timeline: 0.5 s wait, candle fires go out, 1 s wait, the boy returns to idle
                    // with the cake sound, then a 1 s fade, about 2.5 s in all.
                    cakeSequence.AppendInterval(0.5f);
                    cakeSequence.AppendCallback(() =>
                    {
                        Debug.Log("吹蛋糕蜡烛");
                        Transform candleContainer = other.transform.parent.Find("candle");
                        // Candles are nested two levels under the candle child, each with its own
                        // FireParticle2D that is stopped and hidden.
                        foreach (Transform candleContainerT in candleContainer)
                        {
                            foreach (Transform candleT in candleContainerT)
                            {
                                candleT.Find("FireParticle2D").GetComponent<Particle2DSystem>().Stop();
                                candleT.Find("FireParticle2D").gameObject.SetActive(false);
                            }
                        }
                    });
                    cakeSequence.AppendInterval(1);
                    cakeSequence.AppendCallback(() =>
                    {
                        armature.animator.Play("common_boy");
                        AudioPlayer.Instance.PlaySound("cake", 1, 0);}
                        );
                    cakeSequence.Append(other.transform.parent.GetComponent<SpriteRenderer>().DOFade(0, 1));
                    for (int i = 0; i < candles.Length; i++)
                    {
                        // Join runs each candle fade alongside the cake fade, so all vanish
                        // together.
                        cakeSequence.Join(candles[i].DOFade(0, 1));
                    }
                    cakeSequence.AppendCallback(() =>
                    {
                        UGUIDrag drag = other.transform.parent.parent.GetComponent<UGUIDrag>();
                        drag.enabled = true;
                        drag.BackPosition();
                        StepEnd();
                    });
                    break;
                case "bubble":
                    AudioPlayer.Instance.PlaySound("blow",1,0);
                    armature.animator.Play("blow_boy");

                    AddGameStep(other.transform.parent.parent.name);
                    CheckStep();
                    miniGameUI.ComplateStep(playedStep.Count);
                    other.transform.parent.parent.GetComponent<UGUIDrag>().enabled = false;
                    playing++;

                    other.GetComponent<CircleCollider2D>().enabled = false;
                    Debug.Log("吹泡泡");
                    // The clone takes the template's parent and position, so every bubble starts
                    // at the same spot.
                    var bubbleClone = Instantiate(bubblePrefab.gameObject).transform;
                    bubbleClone.gameObject.SetActive(true);
                    bubbleClone.parent = bubblePrefab.parent;
                    bubbleClone.position = bubblePrefab.position;
                    // Random impulse of up to 0.2 per axis so each bubble drifts differently.
                    float bubbleForceX = Random.Range(-0.2f, 0.2f);
                    float bubbleForceY = Random.Range(-0.2f, 0.2f);
                    bubbleClone.GetComponent<Rigidbody2D>().AddForce(new Vector2(bubbleForceX, bubbleForceY), ForceMode2D.Impulse);


                    Sequence bubbleSequence = DOTween.Sequence();
                    // Grows to full size over 0.5 s, then the held item fades out in 0.1 s before
                    // it is sent back.
                    bubbleSequence.Append(bubbleClone.DOScale(Vector3.one, 0.5f));
                    bubbleSequence.AppendCallback(() =>
                    {
                        armature.animator.Play("common_boy");
                    });
                    bubbleSequence.Append(other.transform.parent.GetComponent<SpriteRenderer>().DOFade(0, 0.1f));
                    bubbleSequence.AppendCallback(() =>
                    {
                        UGUIDrag drag = other.transform.parent.parent.GetComponent<UGUIDrag>();
                        drag.enabled = true;
                        drag.BackPosition();
                        StepEnd();
                    });
                    break;

                case "balloon":
                    AudioPlayer.Instance.PlaySound("blow",1,0);
                    armature.animator.Play("blow_boy");

                    AddGameStep(other.transform.parent.parent.name);
                    CheckStep();
                    miniGameUI.ComplateStep(playedStep.Count);

                    Debug.Log("吹气球");
                    other.transform.parent.parent.GetComponent<UGUIDrag>().enabled = false;
                    playing++;
                    other.GetComponent<BoxCollider2D>().enabled = false;
                    var balloon = Instantiate(balloonPrefab.gameObject).transform;
                    balloon.gameObject.SetActive(true);
                    // The balloon uses the bubble template's parent and position as its spawn
                    // point.
                    balloon.parent = bubblePrefab.parent;
                    balloon.position = bubblePrefab.position;
                    float balloonForceX = Random.Range(-0.2f, 0.2f);
                    float balloonForceY = Random.Range(-0.2f, 0.2f);
                    // Zero duration hides the held item at once.
                    other.transform.parent.GetComponent<SpriteRenderer>().DOFade(0, 0);
                    Sequence balloonSequence = DOTween.Sequence();
                    // Grows over 2 s; only then is the drag restored, so the item returns while
                    // the balloon still floats.
                    balloonSequence.Append(balloon.DOScale(Vector3.one, 2f));
                    balloonSequence.OnComplete(() =>
                    {
                        armature.animator.Play("common_boy");

                        UGUIDrag drag = other.transform.parent.parent.GetComponent<UGUIDrag>();
                        drag.enabled = true;
                        drag.BackPosition();
                        balloon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level5/balloon3");
                        // free makes Balloon drift with random impulses while it shrinks to
                        // nothing over 3 s.
                        balloon.GetComponent<Balloon>().free = true;

                        AudioPlayer.Instance.PlaySound("balloon",1,0);
                        balloon.DOScale(Vector3.zero, 3f).OnComplete(() =>
                        {
                            // free is cleared before destruction and StepEnd runs only after the
                            // shrink, so the balloon step keeps playing above zero for about 5 s.
                            balloon.GetComponent<Balloon>().free = false;
                            Destroy(balloon.gameObject);
                            StepEnd();
                        });

                    });
                    break;
                default:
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
            AudioPlayer.Instance.PlaySound("bubble",1,0);
            // Swaps to the popped sprite and fades it over 0.5 s before removing the object.
            st.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level5/bubble2");
            st.GetComponent<SpriteRenderer>().DOFade(0,0.5f).OnComplete(() =>
            {
                DestroyImmediate(st.gameObject);
            });
            // Collider and touch handler go off at once so another tap cannot restart the pop.
            st.GetComponent<BoxCollider2D>().enabled = false;
            st.GetComponent<SpriteTouch>().enabled = false;
            // Removing the body stops all physics motion while the popped sprite fades.
            DestroyImmediate(st.GetComponent<Rigidbody2D>());
        }


    }
}
