/*
 * Runs a feeding mini-game in which a character shows a bubble with a randomly chosen wanted food,
 * and the player drags either a table sprite or a scroll-strip icon onto the mouth. Awake builds
 * the bubble, the character and curtain armatures and finds the scroll strip. Start takes the
 * wanted foods from a subclass through GetFoodNames, fills the food list, builds the table and
 * queues the first bubble. A correct match plays eat_boy, hides the bubble and counts the meal,
 * and the end of eat_boy decides what follows: another bubble, the toilet break after the fourth
 * meal, or a LevelUp message once seven have been eaten. wantFood, wantEatFood and foodEatNumber
 * are the state shared by the bubble, the two drop paths and the animation callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Bones2D;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Subclasses supply the wanted foods through GetFoodNames and may extend OnDestroy; the base class
/// drives the round.
/// </summary>
public class FoodUIBase : MonoBehaviour
{
    /// <summary>
    /// Root Game object; the bubble, character, curtain and table are all parented under its Food
    /// child.
    /// </summary>
    Transform game;
    /// <summary>
    /// Door on the current table; it is reassigned whenever InitFoodTable builds a new table and is
    /// made clickable after the fourth meal.
    /// </summary>
    Transform wcDoor;
    /// <summary>
    /// Curtain armature, hidden except while it plays naturescall2_boy during the toilet break.
    /// </summary>
    Armature armatureFront;

    /// <summary>
    /// Inner sprite of the bubble that shows the wanted food's picture.
    /// </summary>
    GameObject popFood;
    
    /// <summary>
    /// Content of the scroll strip, rebuilt by InitItems.
    /// </summary>
    Transform itemsParent;
    /// <summary>
    /// Hidden template that InitItems clones for each strip icon.
    /// </summary>
    Transform scrollItem;
    public UnityAction<Transform, int> onClickItem;
    Transform scrollRect;

    RectTransform selectedItem;

    /// <summary>
    /// Start replaces this list with the wanted foods plus random fillers; its order is the slot
    /// order for both the table (food1, food2, ...) and the strip.
    /// </summary>
    protected List<string> allFoods = new List<string>() {
        "apple",
        "avocado",
        "banana",
        "beans",
        "berries",
        "blackberry-cranberry",
        "blueberry",
        "bread",
        "broccoli",
        "cake",
        "carrot",
        "cheese",
        "cherry",
        "chicken",
        "chips",
        "CoconutOil",
        "cranberry",
        "doughnut",
        "egg",
        "garlic",
        "ginger",
        "grapes",
        "hamburger",
        "icecream",
        "kiwifruit",
        "lollipop",
        "nuts",
        "pickles",
        "RedPeppers",
        "salmon",
        "spinach",
        "steak",
        "tomatoes",
        "yoghurt",
    };
    /// <summary>
    /// Foods still to be asked for; ShowFoodPop picks from here and each correct feed removes one.
    /// </summary>
    List<string> wantFoods;

    /// <summary>
    /// Food in the current bubble; it is cleared once a correct feed's sprite has finished
    /// shrinking.
    /// </summary>
    private string wantFood = null;

    /// <summary>
    /// Correct feeds so far, incremented when the eaten sprite finishes shrinking; OnAnimationEnd
    /// and the stats bar read it.
    /// </summary>
    private int foodEatNumber = 0;

    /// <summary>
    /// When foodEatNumber equals this at the end of eat_boy, the toilet break starts instead of a
    /// new bubble.
    /// </summary>
    private const int toiletFoodNumber = 4;

    /// <summary>
    /// Bubbles keep coming while foodEatNumber is below this; at or above it the round sends
    /// LevelUp.
    /// </summary>
    private const int maxFoodNumber = 7;

    Armature armature;

    /// <summary>
    /// Eaten sprites are parented here while they shrink.
    /// </summary>
    Transform mouth;

    GameObject popFoodRoot;

    /// <summary>
    /// Pool of foods not yet in allFoods; each pick into allFoods removes its entry here, so no
    /// food is drawn twice.
    /// </summary>
    List<string> foodLib = new List<string>()
    {
        "apple",
        "avocado",
        "banana",
        "beans",
        "berries",
        "blackberry-cranberry",
        "blueberry",
        "bread",
        "broccoli",
        "cake",
        "carrot",
        "cheese",
        "cherry",
        "chicken",
        "chips",
        "CoconutOil",
        "cranberry",
        "doughnut",
        "egg",
        "garlic",
        "ginger",
        "grapes",
        "hamburger",
        "icecream",
        "kiwifruit",
        "lollipop",
        "nuts",
        "pickles",
        "RedPeppers",
        "salmon",
        "spinach",
        "steak",
        "tomatoes",
        "yoghurt",
    };

    UnityAction checkFoodPopStat;

    /// <summary>
    /// True while a bubble waits for a feed; the table path ignores drops while it is false, and
    /// checkFoodPopStat only reacts while it is true.
    /// </summary>
    bool wantEatFood = false;

    /// <summary>
    /// Voice started by the previous drag, so the next drag can stop it before playing its own.
    /// </summary>
    string prevVoiceName = string.Empty;

    GameObject foodTable;


    /// <summary>
    /// Builds the scene objects once; Start relies on game, popFoodRoot, armature and the strip
    /// fields set here.
    /// </summary>
    void Awake()
    {

        game = GameObject.Find("Game").transform;

        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/popRoot"));
        popFoodRoot = go;
        popFood = go.transform.Find("pop/food").gameObject;
        go.transform.parent = game.Find("Food");
        go.transform.position = new Vector3(-1.56f, 2.6f, 0);
        go.transform.localScale = Vector3.one;
        
        // The strip's ScrollRect reports scrolling to OnScrollRect, and its content becomes the
        // parent for InitItems' clones.
        scrollRect = transform.Find("FoodItemView/box1/ScrollRect");
        ScrollRect scrollView = scrollRect.GetComponent<ScrollRect>();
        scrollView.onValueChanged.AddListener(OnScrollRect);
        itemsParent = scrollView.content;
        scrollItem = scrollRect.Find("ItemPrefab");
        // The template is hidden so only the clones made by InitItems are visible.
        scrollItem.gameObject.SetActive(false);

        GameObject boy = Instantiate(Resources.Load<GameObject>("Animation/boy_girl2_ske_1/Armature"));
        boy.transform.parent = game.Find("Food");
        boy.transform.position = Vector3.zero;
        boy.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        armature = boy.GetComponent<Armature>();

        // Adds the event relay if the prefab lacks one, so the character's clip ends reach
        // OnAnimationEnd.
        AnimationEventUtil aeu = boy.GetComponent<AnimationEventUtil>();
        if (aeu == null)
        {
            aeu = boy.AddComponent<AnimationEventUtil>();
        }
        aeu.animationLenthDelta = -0.1f;
        aeu.onAnimationEnd += OnAnimationEnd;

        boy.AddComponent<SexAndSkinSelect>();

        // The scene's own character sprite is hidden so only the armature shows; Food/boy is still
        // used for its mouth child.
        game.Find("Food/boy").GetComponent<SpriteRenderer>().enabled = false;

        armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();

        armature.sortingLayerName = "Game";
        armature.transform.Find("slots/pop1/pop").localPosition = new Vector3(-4.24f, 6.34f, 0);

        GameObject curtain = Instantiate(Resources.Load<GameObject>("Animation/curtain/ArmatureCurtain"));
        armatureFront = curtain.GetComponent<Armature>();
        // Curtain clip ends also go to OnAnimationEnd, which is where the end of naturescall2_boy
        // is handled.
        aeu = armatureFront.gameObject.GetComponent<AnimationEventUtil>();
        aeu.onAnimationEnd += OnAnimationEnd;
        game.Find("Food/boy").GetComponent<SpriteRenderer>().enabled = false;
        curtain.transform.parent = game.Find("Food");
        curtain.transform.position = new Vector3(0, -3.3f, 0);
        curtain.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        // The Pop layer at order 1000 draws the curtain above the table and the character.
        armatureFront.sortingLayerName = "Pop";
        armatureFront.sortingOrder = 1000;

        mouth = game.Find("Food/boy/mouth");
        mouth.transform.position = new Vector3(0, 1.1f, 0);
    }

    /// <summary>
    /// Asks ScheduleManager to drop scheduled callbacks, since the ones queued here reference this
    /// component's objects.
    /// </summary>
    protected virtual void OnDestroy()
    {
        ScheduleManager.UnScheduleAll();
    }

    /// <summary>
    /// Swaps the shared bg object's sprite to the food background and centres it each time the
    /// component is enabled.
    /// </summary>
    void OnEnable()
    {
        GameObject bg = GameObject.Find("bg");
        bg.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/bgFood");
        bg.transform.position = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Subclasses override this to name the foods the character will ask for; Start makes each a
    /// wanted food.
    /// </summary>
    protected virtual string[] GetFoodNames()
    {
        return null;
    }

    /// <summary>
    /// Turns dragging and collision on or off for every table slot, looking them up as food1 to
    /// foodN where N is the child count of dining_table, so the children must carry those names.
    /// </summary>
    private void EnableFoods(bool enable = true)
    {
        var foodTableTransform = foodTable.transform.Find("dining_table");
        for (int i = 0; i < foodTableTransform.childCount; i ++)
        {
            string name = "food" + (i + 1);
            var trans = foodTableTransform.Find(name);
            trans.GetComponent<SpriteDrag>().enabled = enable;
            trans.GetComponent<BoxCollider2D>().enabled = enable;
        }
    }

    /// <summary>
    /// Reacts to clip ends from both armatures; only eat_boy and naturescall2_boy change the round.
    /// </summary>
    public void OnAnimationEnd(AnimationEvent ae)
    {
        Debug.Log("OnAnimationEnd with clip: " + ae.stringParameter);
        if (ae.stringParameter == "eat_boy")
        {
            armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
            if (foodEatNumber == toiletFoodNumber)
            {
                // After one second the character plays naturescall1_boy and the door becomes
                // clickable; no bubble appears until the break ends.
                ScheduleManager.Schedule(() =>
                {
                    armature.animator.Play("naturescall1_boy");
                    wcDoor.GetComponent<BoxCollider2D>().enabled = true;
                    wcDoor.GetComponent<SpriteTouch>().enabled = true;
                    
                }, 1.0f, false, 1.0f);
            }
            else if (foodEatNumber < maxFoodNumber)
            {
                // Next bubble one second after the meal.
                ScheduleManager.Schedule(() =>
                {
                    ShowFoodPop();
                    
                }, 1.0f, false, 1.0f);
            }
            else // all food gets eaten
            {
                // All meals done: the Game object gets LevelUp and the table is locked.
                var game = GameObject.Find("Game");
                game.SendMessage("LevelUp");
                EnableFoods(false);
            }
        }
        else if (ae.stringParameter == "naturescall2_boy")
        {
            // End of the curtain's naturescall2_boy: releases the screen locked by the door click,
            // hides the curtain, shows the next bubble and re-enables the table that the door
            // click disabled.
            UIManager.instance.UnlockScreen();
            armatureFront.gameObject.SetActive(false);
            armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
            ShowFoodPop();
            EnableFoods();
        }
    }

    private void ReInitFood()
    {
        // Tops allFoods up to 20 from foodLib without repeats, then shuffles it.
        for (int i = allFoods.Count; i < 20; ++i)
        {
            // Example: with 6 foods left in allFoods, 14 entries move from foodLib into allFoods
            // before the shuffle.
            int ran = UnityEngine.Random.Range(0, foodLib.Count);
            allFoods.Add(foodLib[ran]);
            foodLib.RemoveAt(ran);
        }
        allFoods = MathUtil.RandomSort(allFoods);
    }

    /// <summary>
    /// Runs after Awake and OnEnable, once the scene objects exist.
    /// </summary>
    protected void Start()
    {
        wantFoods = new List<string>();
        string[] foodNames = GetFoodNames();
        for (int i = 0; i < foodNames.Length; i++)
        {
            // Taking wanted foods out of foodLib keeps the random fillers below from duplicating
            // them.
            foodLib.Remove(foodNames[i]);
            wantFoods.Add(foodNames[i]);
        }

        allFoods = new List<string>();
        allFoods.AddRange(wantFoods);

        GameObject tableResourse = Resources.Load<GameObject>("Prefabs/foodTable");
        var foodTableTransform = tableResourse.transform.Find("dining_table");
        // The filler count comes from the prefab's slot count: with 3 wanted foods and 8 slots, 5
        // random foods are added.
        while (allFoods.Count < foodTableTransform.childCount)
        {
            int ran = UnityEngine.Random.Range(0, foodLib.Count);
            allFoods.Add(foodLib[ran]);
            foodLib.RemoveAt(ran);
        }

        // Shuffling places the wanted foods in random slots among the fillers.
        allFoods = MathUtil.RandomSort(allFoods);

        InitFoodTable();

        // Runs 5 seconds after each bubble appears. If the food is still wanted, the bubble
        // switches to the pop1 sprite and the character plays sad_boy. A correct feed unschedules
        // it until the next bubble.
        checkFoodPopStat = delegate()
        {
            if (wantEatFood)
            {
                popFoodRoot.transform.Find("pop").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Food/pop1");
                armature.animator.Play("sad_boy");
            }
        };
        // The first bubble is queued through the scheduler with no delay instead of being shown
        // directly.
        ScheduleManager.Schedule(() =>
        {
            ShowFoodPop();
        }, 0, false, 1f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Shows a bubble for a random entry of wantFoods, sets wantFood and wantEatFood, and starts
    /// its five-second check.
    /// </summary>
    void ShowFoodPop()
    {
        // get a random one
        int ran = UnityEngine.Random.Range(0, wantFoods.Count);
        string szWant = wantFoods[ran];
        wantFood = szWant;
        popFoodRoot.SetActive(true);
        // Killing the running pulse and resetting the scale lets each bubble start its 1 to 1.1
        // yoyo from scale 1.
        popFoodRoot.transform.DOKill();
        // Restores the normal bubble sprite that checkFoodPopStat may have replaced with pop1.
        popFoodRoot.transform.Find("pop").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Food/pop");
        float scale = 1.1f;
        popFoodRoot.transform.localScale = Vector3.one;
        popFoodRoot.transform.DOScale(new Vector3(scale, scale, scale), 1).SetLoops(-1, LoopType.Yoyo);
        popFood.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Food/" + szWant);
        wantEatFood = true;
        // Each bubble queues its own check; a correct feed cancels it.
        ScheduleManager.Schedule(checkFoodPopStat, 5f, false, 1f);
    }

    /// <summary>
    /// Returns the character to its idle animation when a strip icon is released.
    /// </summary>
    public void OnEndDrag(UGUIDrag drag, PointerEventData eventData)
    {
        armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
    }

    /// <summary>
    /// Starts the toilet break when the door's SpriteTouch is routed here; unlike the listener set
    /// in InitFoodTable, it neither refills nor rebuilds the table.
    /// </summary>
    public void OnSpriteTouchClick(SpriteTouch st)
    {
        if (st.transform == wcDoor)
        {
            st.enabled = false;
            st.GetComponent<BoxCollider2D>().enabled = false;

            UIManager.instance.LockScreen();
            // play naturescall
            armatureFront.gameObject.SetActive(true);
            armatureFront.animator.Play("naturescall2_boy");
            AudioPlayer.Instance.PlaySound("toilet", 1f, 2f);

            ScheduleManager.Schedule(() =>
            {
                armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
            }, 2f);
        }
    }

    /// <summary>
    /// Runs when a strip icon's return tween ends and undoes the disabling done in OnDragItemMatch,
    /// so the icon can be dragged again.
    /// </summary>
    public void OnTweenOver(UGUIDrag drag)
    {
        drag.GetComponent<Image>().enabled = true;
        drag.GetComponent<UGUIDragerCheck>().enabled = true;
        drag.enabled = true;
        drag.GetComponent<Image>().raycastTarget = true;
        armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
    }

    /// <summary>
    /// Strip path: an icon dropped on its target is compared with the bubble's food; a wrong one
    /// gets a hiccup and is sent back, a right one is eaten and removed from the strip.
    /// </summary>
    public void OnDragItemMatch(GameObject target, GameObject player, string name)
    {
        player.GetComponent<UGUIDragerCheck>().enabled = false;
        player.GetComponent<UGUIDrag>().enabled = false;
        // InitItems names each icon after its food, so the object name is the food name compared
        // here.
        string draggedItemName = player.name;
        if (wantFood != draggedItemName)
        {
            armature.animator.Play("hiccup_eat_boy");

            player.GetComponent<UGUIDrag>().BackPosition();
        }
        else
        {
            armature.animator.Play("eat_boy");

            AudioPlayer.Instance.PlaySound("koala_eat", 1, 0);

            // A new sprite object at the mouth carries the food's picture while it shrinks; the
            // icon itself is hidden.
            GameObject go = new GameObject();
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sortingLayerName = "Game";
            sr.sortingOrder = 10;
            Transform tGo = go.transform;
            tGo.transform.parent = mouth;
            tGo.transform.position = mouth.position;
            tGo.localScale = Vector3.one;

            tGo.GetComponent<SpriteRenderer>().sprite = player.GetComponent<Image>().sprite;
            player.GetComponent<Image>().enabled = false;

            popFoodRoot.SetActive(false);

            if (checkFoodPopStat != null)
            {
                // Cancels the pending five-second check so the character does not turn sad after
                // being fed.
                ScheduleManager.UnSchedule(checkFoodPopStat);
            }

            wantEatFood = false;

            tGo.transform.DOScale(Vector3.zero, 1.0f).OnComplete(delegate ()
            {
                player.GetComponent<UGUIDrag>().BackPosition();
                // foodEatNumber is not yet incremented here, so the first meal shows Stat1; each
                // pops from 0 to 1.1 in 0.3 s, then settles at 1 in 0.2 s.
                GameObject stat = transform.Find("StatsBar/Stat" + (foodEatNumber + 1)).gameObject;
                stat.SetActive(true);
                stat.transform.localScale = Vector3.zero;
                var sequence = DOTween.Sequence();
                sequence.Append(stat.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f));
                sequence.Append(stat.transform.DOScale(Vector3.one, 0.2f));

                // The eaten food leaves the wanted and strip lists, so it is never asked for again
                // and the next InitItems no longer shows it.
                wantFoods.Remove(wantFood);
                allFoods.Remove(wantFood);
                // InitItems resets the strip's anchored position, so it is saved and restored to
                // keep the strip from jumping.
                Vector2 pos = itemsParent.GetComponent<RectTransform>().anchoredPosition;
                InitItems();
               
                itemsParent.GetComponent<RectTransform>().anchoredPosition = pos;
                wantFood = null;

                ++foodEatNumber;
            });
        }
    }

    /// <summary>
    /// Table path: a slot sprite that touches a collider named mouth while a bubble waits is eaten
    /// if it matches wantFood, otherwise the character looks sad and the sprite returns.
    /// </summary>
    public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter: " + other.transform.parent.name);
        Debug.Log("te: " + te.transform.parent.name);
        if (other.name != "mouth")
            return;
        
        if (!wantEatFood)
            return;
        
        Transform tMe = te.transform;
        // The sprite name serves as the food name, since slot sprites are loaded as Food/ followed
        // by the food name.
        string thisName = tMe.GetComponent<SpriteRenderer>().sprite.name;
        if (wantFood != thisName)
        {
            armature.animator.Play("sad_boy");
            tMe.GetComponent<SpriteDrag>().BackPosition();
        }
        else
        {
            tMe.GetComponent<SpriteDrag>().enabled = false;
            armature.animator.Play("eat_boy");

            AudioPlayer.Instance.PlaySound("koala_eat", 1, 0);

            GameObject go = new GameObject();
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sortingLayerName = "Game";
            sr.sortingOrder = 10;
            Transform tGo = go.transform;
            tGo.transform.parent = mouth;
            tGo.transform.position = mouth.position;
            tGo.localScale = Vector3.one;

            tGo.GetComponent<SpriteRenderer>().sprite = tMe.GetComponent<SpriteRenderer>().sprite;
            tMe.GetComponent<SpriteRenderer>().enabled = false;
            // The bubble's pulse is stopped before the bubble is hidden.
            popFoodRoot.transform.DOKill();
            popFoodRoot.SetActive(false);
            if (checkFoodPopStat != null)
            {
                ScheduleManager.UnSchedule(checkFoodPopStat);
            }
            
            wantEatFood = false;

            // Unlike the strip path, allFoods keeps the food here, so the table's slots stay as
            // they are.
            tGo.transform.DOScale(Vector3.zero, 1.0f).OnComplete(delegate ()
            {
                wantFoods.Remove(wantFood);
                wantFood = null;
                ++foodEatNumber;
            });
        }
    }

    public void OnTriggerEventExit(TriggerEvent te, Collider2D other)
    {

    }

    public void OnTriggerEventStay(TriggerEvent te, Collider2D other)
    {
    }

    /// <summary>
    /// Plays the voice named after the dragged sprite, stopping the previous drag's voice first.
    /// </summary>
    public void OnPrevBeginDrag(SpriteDrag drag)
    {
        string szName = drag.GetComponent<SpriteRenderer>().sprite.name;
        AudioPlayer.Instance.StopVoice(prevVoiceName);
        AudioPlayer.Instance.PlayVoice(szName);
        prevVoiceName = szName;

        SpriteRenderer sr = drag.GetComponent<SpriteRenderer>();
        // Lifts the dragged item ten sorting orders above its neighbours; OnTweenBack subtracts
        // the same ten when it returns.
        sr.sortingOrder += 10;
    }

    public void OnEndDrag(SpriteDrag drag)
    {
    }

    public void OnTweenBack(SpriteDrag drag)
    {
        SpriteRenderer sr = drag.GetComponent<SpriteRenderer>();
        sr.sortingOrder -= 10;
    }

    /// <summary>
    /// Builds a fresh table from the prefab, fills its slots from allFoods, wires their drag and
    /// trigger callbacks, and hooks the door that starts the toilet break.
    /// </summary>
    void InitFoodTable()
    {
        // The earlier instance is destroyed so only one table exists.
        if (foodTable != null)
        {
            Destroy(foodTable);
        }
        Transform foodRoot = game.Find("Food");
        GameObject tableResourse = Resources.Load<GameObject>("Prefabs/foodTable");
        foodTable = Instantiate<GameObject>(tableResourse);
        foodTable.transform.parent = foodRoot.transform;
        foodTable.transform.localScale = Vector3.one;
        var foodTableTransform = foodTable.transform.Find("dining_table");
        for (int i = 0; i < foodTableTransform.childCount; i ++)
        {
            string name = "food" + (i + 1);
            Transform trans = foodTableTransform.Find(name);
            EventUtil.Instance().AddTriggerEvent(trans, Level.eInSelf, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);
            EventUtil.Instance().AddSpriteDragAction(trans.GetComponent<SpriteDrag>(), OnPrevBeginDrag, null, null, OnEndDrag);
            trans.GetComponent<SpriteDrag>().OnTweenBackAction += OnTweenBack;

            // Slot i shows allFoods[i]; slots past the list end get the apple sprite from
            // GetIconSprite.
            Sprite spr = GetIconSprite(i);
            trans.GetComponent<SpriteRenderer>().sprite = spr;
            // The collider matches the texture at 100 pixels per unit: a 200 by 150 texture gives
            // a 2 by 1.5 box.
            trans.GetComponent<BoxCollider2D>().size = new Vector2(spr.texture.width / 100f, spr.texture.height / 100f);
        }

        wcDoor = foodTable.transform.Find("wcDoor");
        // Door click: disables the door, locks the screen, shows the curtain with naturescall2_boy
        // and locks the table.
        wcDoor.GetComponent<SpriteTouch>().onClick.AddListener(()=> {
            SpriteTouch st = wcDoor.GetComponent<SpriteTouch>();
            st.enabled = false;
            st.GetComponent<BoxCollider2D>().enabled = false;

            UIManager.instance.LockScreen();
            // play naturescall
            armatureFront.gameObject.SetActive(true);
            armatureFront.animator.Play("naturescall2_boy");
            AudioPlayer.Instance.PlaySound("toilet", 1f, 2f);
            EnableFoods(false);

            // Two seconds later allFoods is topped up and the table is rebuilt, which also
            // reassigns wcDoor to the new table's door.
            ScheduleManager.Schedule(() =>
            {
                ReInitFood();
                InitFoodTable();
                // The new table's slots start enabled, so they are disabled again until
                // naturescall2_boy ends.
                EnableFoods(false);
                armature.GetComponent<SexAndSkinSelect>().PlayCommonAnimation();
            }, 2f);
        });
    }

    /// <summary>
    /// Rebuilds the strip from allFoods, then sizes, anchors and positions its content for the
    /// scroll direction.
    /// </summary>
    void InitItems()
    {
        UIManager.DestroyChildren(itemsParent);
        GameObject go = null;
        Transform tGo = null;
        for (int i = 0; i < allFoods.Count; i++)
        {
            Sprite sp = GetIconSprite(i);
            if (sp != null)
            {
                go = Instantiate<GameObject>(scrollItem.gameObject);
                tGo = go.transform;
                tGo.SetParent(itemsParent);
                tGo.localScale = Vector3.one;
                // Clones are named by index, while the icon inside takes the food name that
                // OnDragItemMatch compares.
                go.name = i.ToString();
                go.SetActive(true);

                Transform icon = tGo.Find("Icon");
                icon.GetComponentInChildren<Image>().sprite = sp;
                icon.GetComponentInChildren<Image>().SetNativeSize();

                UGUIDragerCheck check = icon.GetComponent<UGUIDragerCheck>();
                check.onHover = OnDragItemMatch;
                icon.name = allFoods[i];

                UGUIDrag drag = icon.GetComponent<UGUIDrag>();
                drag.OnEndDragAction += OnEndDrag;
                drag.OnTweenOverAction += OnTweenOver;
                drag.DragValidCheckEvent += DragValidCheck;
                icon.gameObject.AddComponent<ScrollRectDragItem>();

                ScrollRectItemClickHandle clickHandle = tGo.GetComponent<ScrollRectItemClickHandle>();
                if (clickHandle == null)
                {
                    clickHandle = go.AddComponent<ScrollRectItemClickHandle>();
                }
            }
            else
            {
                // The first missing sprite ends the list.
                break;
            }
        }

        // Horizontal content width is count × (cell + spacing) plus padding: 5 foods, 100 cells,
        // 10 spacing and 20 padding per side give 590.
        GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform tItemsParent = itemsParent.GetComponent<RectTransform>();
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
            tItemsParent.sizeDelta = new Vector2(
              allFoods.Count * (grid.cellSize.x + grid.spacing.x) + grid.padding.left + grid.padding.right, grid.cellSize.y);
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
            tItemsParent.sizeDelta = new Vector2(grid.cellSize.x, allFoods.Count *
                (grid.cellSize.y + grid.spacing.y) + grid.padding.top + grid.padding.bottom);

        // Horizontal strips pivot and anchor at the left middle, vertical ones at the top centre.
        Vector2 pivot = Vector2.zero;
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            pivot.x = 0;
            pivot.y = 0.5f;
        }
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            pivot.x = 0.5f;
            pivot.y = 1;
        }

        tItemsParent.pivot = pivot;
        tItemsParent.anchorMin = pivot;
        tItemsParent.anchorMax = pivot;
        Vector3 pos = tItemsParent.anchoredPosition;
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            // Puts the content's right edge at the view's right edge: a 400 view and 590 content
            // give x = -190.
            pos.x = scrollRect.GetComponent<RectTransform>().rect.width - tItemsParent.rect.width;
        }
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            // Places the top pivot one view height above its anchor.
            pos.y = scrollRect.GetComponent<RectTransform>().rect.height;
        }

        tItemsParent.anchoredPosition = pos;
    }

    /// <summary>
    /// Resets the content to the start of its axis; if the content is narrower or shorter than the
    /// view it stops there, otherwise it locks the screen until a deferred call unlocks it and
    /// hands the scroll to ScrollRectHelper.
    /// </summary>
    private void ScrollToView()
    {
        RectTransform contentRect = itemsParent.GetComponent<RectTransform>();
        
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            contentRect.anchoredPosition = new Vector2(0, contentRect.anchoredPosition.y);
            RectTransform rcTrsContent = itemsParent.GetComponent<RectTransform>();
            float scrollW = rcTrsContent.sizeDelta.x;
            float screenW = scrollRect.GetComponent<RectTransform>().rect.width;

            Debug.Log("srollW: " + scrollW);
            Debug.Log("screenW: " + screenW);

            if (scrollW < screenW)
            {
                return;
            }
        }
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            contentRect.anchoredPosition = new Vector2(contentRect.anchoredPosition.x, 0);
            RectTransform rcTrsContent = itemsParent.GetComponent<RectTransform>();
            float scrollH = rcTrsContent.sizeDelta.y;
            float screenH = scrollRect.GetComponent<RectTransform>().rect.height;

            Debug.Log("srollH: " + scrollH);
            Debug.Log("screenH: " + screenH);

            if (scrollH < screenH)
            {
                return;
            }
        }

        UIManager.instance.LockScreen();

        // defer play da tween
        ScheduleManager.Schedule(() =>
        {
            UIManager.instance.UnlockScreen();

            ScrollRectHelper.instance.ScrollToView(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        } );
    }

    #region helper functions

    /// <summary>
    /// Loads the sprite for slot idx, or null if the resource is missing, which InitItems treats as
    /// the end of the list.
    /// </summary>
    Sprite GetIconSprite(int idx)
    {
        string strIcon = "Food/";
        if (idx < allFoods.Count)
            strIcon += allFoods[idx];
        else
            strIcon += "apple";// use first one as the default placeholder
        return Resources.Load<Sprite>(strIcon);
    }

    /// <summary>
    /// Compares world corners (0 bottom-left, 2 top-right) on x only, allowing 0.2 units of
    /// overhang: a child from -1.1 to 2.1 inside a parent from -1 to 2 still counts as fully
    /// visible.
    /// </summary>
    bool FullVisible(Transform subRect, Transform rect)
    {
        bool fullVisible = false;
        Vector3[] cornersChildRect = new Vector3[4];
        Vector3[] cornersParent = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(cornersChildRect);
        rect.GetComponent<RectTransform>().GetWorldCorners(cornersParent);
        if (cornersChildRect[0].x > cornersParent[0].x - 0.2f &&
            cornersChildRect[2].x < cornersParent[2].x + 0.2f)
        {
            fullVisible = true;
        }

        return fullVisible;
    }

    Vector2 lastPos = Vector2.zero;

    int page = 0;//=0 mean the 1st pages

    /// <summary>
    /// Keeps the last normalized position reported by the strip's ScrollRect in lastPos.
    /// </summary>
    public void OnScrollRect(Vector2 v2)
    {
        if (Mathf.Abs(lastPos.x - v2.x) < 0.05f)
        {
            lastPos = Vector2.zero;
        }
        lastPos = v2;

        if (selectedItem != null && FullVisible(selectedItem, scrollRect))
        {

        }
        else
        {

        }
    }

    private void OnClickItem(Transform clickedItem)
    {
    }

    /// <summary>
    /// Accepts a drag only while its latest movement is upward and its overall direction lies
    /// within 60 degrees of straight up: a straight-up drag gives 90 degrees and passes, a drag to
    /// the right gives -180 and fails.
    /// </summary>
    protected bool DragValidCheck(PointerEventData eventData)
    {
        float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
        if (eventData.delta.y > 0 && angle > 30 && angle < 150)
            return true;
        return false;
    }
    #endregion

    public void OnNextPageBtnClick(Button button)
    {
        // Example: with 10 foods, page rises at most to 6; with 4 or fewer foods it never moves.
        if (page < allFoods.Count - 4) //show 4 icon per page
        {
            page++;
            var scroll = scrollRect.GetComponent<ScrollRect>();
            var grid = itemsParent.GetComponent<GridLayoutGroup>();
            ScrollRectHelper.instance.ScrollToPage(scroll, grid, page);
        }
    }

    public void OnPrePageBtnClick(Button button)
    {
        var scroll = scrollRect.GetComponent<ScrollRect>();
        // Page stops at 0.
        if (page > 0)
        {
            page--;
            var grid = itemsParent.GetComponent<GridLayoutGroup>();
            ScrollRectHelper.instance.ScrollToPage(scroll, grid, page);
        }
    }
}
