/*
 * Animates food moving through a digestive tract. EatFood sends soda to Drink and three other
 * names to Chew, and both feed DigestInEsophagus, which clones hidden "food" template children as
 * moving pieces. Each piece keeps the food's name, and the public stage-end methods pass it from
 * esophagus to stomach, small intestine and big intestine, where that name chooses a reaction
 * animation. Soda stops in the stomach: its pieces are tracked in sodaInStomach, and the last one
 * to fade triggers a hiccup. When the closing animation ends, eating is cleared and GameEnd may
 * send LevelUp to the object named "Game".
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Bones2D;
using UnityEngine.Events;

namespace Digestion
{
    public class MiniGame : MonoBehaviour
    {
        /// <summary>
        /// Set true by EatFood and cleared only in OnAnimationEnd when a closing animation
        /// finishes; others read it through Eating.
        /// </summary>
        bool eating;
        /// <summary>
        /// esophagus, smallIntestine and bigIntestine each need a child named "food", which is
        /// cloned as the template for pieces in that stage.
        /// </summary>
        public Transform esophagus;

        /// <summary>
        /// Must contain children soda2_esophagus1 to soda2_esophagus3, which are shown as bubbles
        /// when the hiccup plays.
        /// </summary>
        public Transform stomach;
        public Transform smallIntestine;
        public Transform bigIntestine;
        public MiniGameUI gameUI;
        /// <summary>
        /// Its BoxCollider2D and SpriteTouch are switched on only after yoghourt reaches the big
        /// intestine, and switched off again at the first tap.
        /// </summary>
        public Transform wcDoor;
        /// <summary>
        /// Holds soda pieces created in the esophagus that have not yet faded in the stomach; the
        /// hiccup plays when it empties.
        /// </summary>
        List<Transform> sodaInStomach;

        public bool Eating
        {
            get
            {
                return eating;
            }
        }

        /// <summary>
        /// Main armature, found under the child "Armature"; armatureFront is a second armature that
        /// is shown only during the toilet animation.
        /// </summary>
        Armature armature;
        public Armature armatureFront;
        /// <summary>
        /// Chewed food sprites are spawned at this child "boy/mouth" and parented to it.
        /// </summary>
        Transform mouth;
        /// <summary>
        /// Fourth component of the drink mask's _Rect, stepped from 1.0 down to -1.0 while drinking
        /// and reset to 1.0 when the glass is empty; one value is shared by all drinks.
        /// </summary>
        float height = 1.0f;
        // Use this for initialization
        void Start()
        {
            sodaInStomach = new List<Transform>();
            armature = transform.Find("Armature").GetComponent<Armature>();
            mouth = transform.Find("boy/mouth");
            // Both armatures report animation ends to the same handler, so OnAnimationEnd receives
            // naturescall2_boy from the front armature as well as the main armature's animation
            // names.
            AnimationEventUtil aeu = armature.GetComponent<AnimationEventUtil>();
            aeu.onAnimationEnd += OnAnimationEnd;

            AnimationEventUtil aeuf = armatureFront.GetComponent<AnimationEventUtil>();
            aeuf.onAnimationEnd += OnAnimationEnd;

            // Expects a Native2DLayerScaler on this object or a parent, and switches it off when
            // the game starts.
            Native2DLayerScaler nls = GetComponentInParent<Native2DLayerScaler>();
            nls.enabled = false;
         
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Only "soda", "apple", "beans" and "yoghourt" start anything; any other name sets eating
        /// but calls neither Drink nor Chew.
        /// </summary>
        public void EatFood(string name)
        {
            eating = true;

            switch (name)
            {
                case "soda":
                    Drink(name);
                    break;
                case "apple":
                    Chew(name);
                    break;
                case "beans":
                    Chew(name);
                    break;
                case "yoghourt":
                    Chew(name);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Written by each Drink call and read by that call's repeating delegate.
        /// </summary>
        UnityAction drinkAct;
        Transform soda;
        void Drink(string name)
        {
            AudioPlayer.Instance.PlaySound("drink");
            AudioPlayer.Instance.PlaySound("fooddown",1,3);
            armature.animator.Play("drink_boy");
            // The hidden drinkPrefab child is cloned with the same parent, position and scale, so
            // the template stays untouched for later drinks.
            Transform drinkObject = transform.Find("drinkPrefab");
            Transform drink = Instantiate(drinkObject.gameObject).transform;
            drink.transform.parent = drinkObject.parent;
            drink.transform.position = drinkObject.position;
            drink.transform.localScale = drinkObject.localScale;
            drink.gameObject.SetActive(true);
            soda = drink.Find("glasses/soda");

            // Each tick lowers the mask by 0.05, so emptying the glass from 1.0 to -1.0 takes
            // about 40 ticks.
            drinkAct = delegate ()
            {
                height -= 0.05f;
                // Only the fourth component of _Rect changes; the first three stay at -1, -1 and
                // 1.
                soda.GetComponent<SpriteMask>().maskMaterials[0].SetVector("_Rect", new Vector4(-1, -1, 1, height));
                // When the mask reaches the bottom, the clone is hidden, the delegate unschedules
                // itself and the boy returns to common_boy.
                if (height <= -1.0f)
                {
                    height = 1.0f;
                    drink.gameObject.SetActive(false);
                    ScheduleManager.UnSchedule(drinkAct);
                    armature.animator.Play("common_boy");
                }
                // drinkNumber is never reset, so every tenth tick across all drinks sends one soda
                // piece down; with about 40 ticks per glass, that is about four pieces.
                drinkNumber++;
                if (drinkNumber % 10 == 0)
                {
                    DigestInEsophagus(name);
                }
            };

            // drinkAct keeps running until it unschedules itself at the bottom of the glass.
            ScheduleManager.Schedule(drinkAct, 0, true, 0.05f);
        }

        /// <summary>
        /// The three reaction animations and naturescall2_boy each end the round in the same way;
        /// naturescall1_boy does nothing, so the round stays open until the toilet door is tapped.
        /// </summary>
        public void OnAnimationEnd(AnimationEvent ae)
        {
            if (ae.stringParameter == "hiccup_eat_boy")
            {
                eating = false;
                armature.animator.Play("common_boy");
                GameEnd();
            }
            else if (ae.stringParameter == "happy_boy")
            {
                eating = false;
                armature.animator.Play("common_boy");
                GameEnd();
            }
            else if (ae.stringParameter == "awkward_boy")
            {
                eating = false;
                armature.animator.Play("common_boy");
                GameEnd();
            }
            else if (ae.stringParameter == "naturescall1_boy")
            {
               
            }
            else if (ae.stringParameter == "naturescall2_boy")
            {
                // Releases the screen lock taken in OnSpriteTouchClick and hides the front
                // armature that was shown there.
                UIManager.instance.UnlockScreen();
                armatureFront.gameObject.SetActive(false);
                eating = false;
                armature.animator.Play("common_boy");
                GameEnd();
            }
        }

        /// <summary>
        /// gameUI.GameEnd decides whether the level is finished, and LevelUp is sent to the scene
        /// object named "Game" only when it returns true.
        /// </summary>
        void GameEnd()
        {
            if (gameUI.GameEnd())
            {
                GameObject game = GameObject.Find("Game");
                game.SendMessage("LevelUp");
            }
        }

        /// <summary>
        /// Example: "apple" loads the sprite "Level4/apple" and shrinks it to nothing over one
        /// second; it then sends "apple" into the esophagus and destroys the temporary object.
        /// </summary>
        void Chew(string name)
        {
            AudioPlayer.Instance.PlaySound("eat");
            AudioPlayer.Instance.PlaySound("fooddown",1,1);
            armature.animator.Play("eat_boy");
            // The temporary object is drawn on the "Game" sorting layer at order 10 and is
            // parented to the mouth so that it follows it.
            GameObject go = new GameObject();
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sortingLayerName = "Game";
            sr.sortingOrder = 10;
            Transform food = go.transform;
            food.transform.parent = mouth;
            food.transform.position = mouth.position;
            food.localScale = Vector3.one;
            food.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level4/" + name);

            food.transform.DOScale(Vector3.zero, 1).OnComplete(delegate ()
            {
                armature.animator.Play("common_boy");
                DigestInEsophagus(name);
                Destroy(go);
            });
        }
        /// <summary>
        /// Built once and reused on each soda call; it is set back to null only after the last soda
        /// piece fades in the stomach, so the next drink builds a fresh one.
        /// </summary>
        UnityAction sodaInEsophagusAction;
        /// <summary>
        /// Counts drink ticks across all drinks; each multiple of 10 sends one soda piece to the
        /// esophagus.
        /// </summary>
        int drinkNumber;
        /// <summary>
        /// Incremented for each soda piece and reset to 0 when the hiccup plays.
        /// </summary>
        int sodaCounter;
        /// <summary>
        /// Places a clone of esophagus/food that is named after the food and uses the sprite
        /// "Level4/&lt;name&gt;_esophagus"; soda pieces go through ScheduleManager, are set to half
        /// size and are recorded in sodaInStomach.
        /// </summary>
        void DigestInEsophagus(string name)
        {
            if (name == "soda")
            {
                if (sodaInEsophagusAction == null)
                {
                    // The delegate captures name from the first call, and in this branch that name
                    // is always "soda".
                    sodaInEsophagusAction += delegate () {
                        sodaCounter++;
                        Transform food = esophagus.Find("food");
                        GameObject piece = Instantiate(food.gameObject);
                        piece.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level4/" + name + "_esophagus");
                        piece.name = name;
                        piece.transform.parent = food.parent;
                        piece.transform.position = food.position;
                        piece.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                        piece.SetActive(true);
                        sodaInStomach.Add(piece.transform);
                    };
                }
                // Each call schedules the same cached delegate again, so each call yields one more
                // soda piece.
                ScheduleManager.Schedule(sodaInEsophagusAction, 0, false, 0.5f);
            }
            else
            {
                // Other foods spawn at once and keep the template's own scale, while soda pieces
                // are set to 0.5.
                Transform food = esophagus.Find("food");
                GameObject piece = Instantiate(food.gameObject);
                piece.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level4/" + name + "_esophagus");
                piece.name = name;
                piece.transform.parent = food.parent;
                piece.transform.position = food.position;
                piece.SetActive(true);
            }
        }

        /// <summary>
        /// Public hand-off from the esophagus stage to the stomach; from here, the piece's name
        /// decides its path.
        /// </summary>
        public void OnDigestInEsophagusEnd(Transform food)
        {
            Debug.Log("OnDigestInEsophagusEnd.name: " + food.name);
            DigestInStomach(food);
        }
        /// <summary>
        /// Soda fades out in the stomach over two seconds and goes no further; any other food fades
        /// in the same way and then moves on to the small intestine.
        /// </summary>
        public void DigestInStomach(Transform food)
        {
            if (food.name == "soda")
            {
                // A zero-duration tween sets the half-size soda piece back to full scale at once.
                food.transform.DOScale(Vector3.one, 0);
                food.GetComponent<SpriteRenderer>().DOFade(0, 2).OnComplete(delegate ()
                {
                    sodaInStomach.Remove(food);
                    // The hiccup, its sound and the bubbles play only once every pending soda
                    // piece has faded; at that point the counter and the cached action are reset
                    // as well.
                    if (sodaInStomach.Count <= 0)
                    {
                        Debug.Log("气泡粒子效果，打嗝动画");
                        sodaCounter = 0;
                        sodaInEsophagusAction = null;
                        armature.animator.Play("hiccup_eat_boy");
                        AudioPlayer.Instance.PlaySound("hiccup",1,2);
                        // Each of the three bubbles is made opaque at once, grows from zero to 1.5
                        // times its size in half a second, and fades out over one second.
                        for (int i = 0; i < 3; i++)
                        {
                            Transform sodaImage = stomach.Find("soda2_esophagus" + (i + 1));
                            sodaImage.gameObject.SetActive(true);
                            sodaImage.GetComponent<SpriteRenderer>().DOFade(1, 0);
                            sodaImage.localScale = Vector3.zero;
                            sodaImage.DOScale(Vector3.one * 1.5f, 0.5f);
                            sodaImage.GetComponent<SpriteRenderer>().DOFade(0, 1);
                        }
                    }
                });
            }
            else
            {
                food.GetComponent<SpriteRenderer>().DOFade(0, 2).OnComplete(delegate ()
                {
                    DigestInSmallIntestine(food);
                });
            }
        }

        /// <summary>
        /// Spawns a fresh piece from smallIntestine/food that carries the old name; the faded
        /// stomach piece is not destroyed here.
        /// </summary>
        public void DigestInSmallIntestine(Transform food)
        {
            Transform smallIntestineFood = smallIntestine.Find("food");
            GameObject piece = Instantiate(smallIntestineFood.gameObject);
            piece.name = food.name;
            piece.transform.parent = smallIntestineFood.parent;
            piece.transform.position = smallIntestineFood.position;
            piece.SetActive(true);
        }

        public void OnDigestInSmallIntestineEnd(Transform food)
        {
            Debug.Log("OnDigestInSmallIntestineEnd.name: " + food.name);

            // The small-intestine piece is hidden before its copy enters the big intestine, so
            // only one of the two is visible.
            food.gameObject.SetActive(false);
            DigestInBigIntestine(food);
        }

        void DigestInBigIntestine(Transform food)
        {
            Transform bigIntestineFood = bigIntestine.Find("food");
            GameObject piece = Instantiate(bigIntestineFood.gameObject);
            piece.name = food.name;
            piece.transform.parent = bigIntestineFood.parent;
            piece.transform.position = bigIntestineFood.position;
            piece.SetActive(true);
        }

        /// <summary>
        /// Final stage: the food's name picks the reaction, and the end of that animation, handled
        /// in OnAnimationEnd, closes the round; soda and unknown names play nothing.
        /// </summary>
        public void OnDigestInBigIntestineEnd(Transform food)
        {
            Debug.Log("OnDigestInBigIntestineEnd.name: " + food.name);
            switch (food.name)
            {
                case "soda":
                    break;
                case "apple":
                    Debug.Log("开心动画");
                    armature.animator.Play("happy_boy");
                    break;
                case "beans":
                    AudioPlayer.Instance.PlaySound("fart");
                    Debug.Log("放屁，尴尬动画");
                    armature.animator.Play("awkward_boy");
                    break;
                case "yoghourt":
                    Debug.Log("上厕所");
                    armature.animator.Play("naturescall1_boy");
                    // Enables the door so that OnSpriteTouchClick can receive the tap that
                    // continues the toilet sequence.
                    wcDoor.GetComponent<BoxCollider2D>().enabled = true;
                    wcDoor.GetComponent<SpriteTouch>().enabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only taps on wcDoor count; the door's touch and collider are switched off so the
        /// sequence starts only once.
        /// </summary>
        public void OnSpriteTouchClick(SpriteTouch st)
        {
            if (st.transform == wcDoor)
            {
                st.enabled = false;
                st.GetComponent<BoxCollider2D>().enabled = false;

                // The screen stays locked until OnAnimationEnd sees naturescall2_boy end and
                // unlocks it.
                UIManager.instance.LockScreen(-1);
                armatureFront.gameObject.SetActive(true);
                armatureFront.animator.Play("naturescall2_boy");
                AudioPlayer.Instance.PlaySound("toilet",1,2);
                // While the front armature plays, a scheduled call separately switches the main
                // armature back to common_boy.
                ScheduleManager.Schedule(delegate ()
                {
                    armature.animator.Play("common_boy");
                }, 2, false, 1);
            }
        }
    }
}
