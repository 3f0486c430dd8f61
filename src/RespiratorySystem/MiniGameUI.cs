/*
 * Drives a prop panel whose scroll-view items are dragged upward onto a target. Awake finds the
 * scroll rect, its content and a hidden item template; Start fills the food-name list and hooks
 * drag callbacks onto the UGUIDrag children already in the content. Starting a drag shows the
 * item's "target" child with its trigger collider and hides the icon image; ending a drag or
 * finishing the tween back resets them. When a hover match is reported, the item name is recorded
 * once and the next stat object pops in. InitItems can rebuild the list from the template, loading
 * each item's sprite by name.
 */
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RespiratorySystem
{
    /// <summary>
    /// 3、小剧场
    /// </summary>
    public class MiniGameUI : MiniGameUIBase
    {
        /// <summary>
        /// Matches are ignored while this reports Playing.
        /// </summary>
        public MiniGame miniGame;
        public Transform mouth;

        private Transform itemsParent;          // Scroll View/Viewport/Content
        private Transform scrollItem;           // Scroll View/Viewport/Content/GameObject - Template for instantiate.
        public UnityEngine.Events.UnityAction<Transform, int> onClickItem;
        private Transform scrollRect;
        private RectTransform selectedItem;
        /// <summary>
        /// Last normalized scroll position seen by OnScrollRect.
        /// </summary>
        private Vector2 lastPos = Vector2.zero;


        // ALL foods
        private List<string> allFoods;
        /// <summary>
        /// Names of the distinct items matched so far; its count picks which stat object to show.
        /// </summary>
        private List<string> eatedFoods;

        void Awake()
        {
            // The template must sit directly under the scroll rect and not inside the content, so
            // that InitItems clearing the content keeps it.
            scrollRect = transform.Find("ItemView/box1/ScrollRect");        // Scroll View
            ScrollRect sr = scrollRect.GetComponent<ScrollRect>();
            sr.onValueChanged.AddListener(OnScrollRect);
            itemsParent = sr.content;
            scrollItem = scrollRect.Find("ItemPrefab");        // Scroll View/Viewport/Content/GameObject
            scrollItem.gameObject.SetActive(false);
        }

        // Use this for initialization
        void Start()
        {
            string[] foodNames = { "balloon", "BlowBubble", "cake" };
            allFoods = new List<string>();
            for (int i = 0; i < foodNames.Length; i++)
            {
                allFoods.Add(foodNames[i]);
            }
            eatedFoods = new List<string>();

            // Only the drag items present in the content at Start are wired here, including the
            // OnTweenOver hook; items built by InitItems get only the drag actions and the upward
            // check.
            UGUIDrag[] drags = itemsParent.GetComponentsInChildren<UGUIDrag>();
            for (int i = 0; i < drags.Length; i++)
            {
                UGUIDrag dg = drags[i];
                EventUtil.Instance().AddUGUIDragAction(dg, OnPreBeginDrag, null, null, OnEndDrag);

                drags[i].OnTweenOverAction += OnTweenOver;
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        protected bool DragValidCheck(PointerEventData eventData)
        {
            // Angle, in degrees and negated, of the vector from the current pointer to the press
            // point. A straight upward drag from (0,0) to (0,100) gives atan2(-100, 0) = -90, so
            // 90; a drag to the right gives atan2(0, -100) = 180, so -180.
            float dragAngle = -(Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * 180 / Mathf.PI);
            // Accepts only a pointer moving up this frame within 60 degrees of vertical, since 30
            // and 150 are both excluded.
            if (eventData.delta.y > 0 && dragAngle > 30 && dragAngle < 150)
            {
                return true;
            }
            return false;
        }

        #region Drag Drop Callback

        public void OnDragItemMatch(GameObject target, GameObject player, string name)
        {
            if (miniGame.Playing)
            {
                return;
            }
            // A repeated match of the same item is not added again, so the count stays the same
            // and the same stat pops again.
            string curFood = player.name;
            if (!eatedFoods.Contains(curFood))
            {
                eatedFoods.Add(curFood);
            }
            // The first distinct item shows stats[0], the second stats[1], and so on.
            GameObject stat = stats[eatedFoods.Count - 1];
            stat.SetActive(true);
            stat.transform.localScale = Vector3.zero;

            // Pop effect: scale from 0 up to 1.1 over 0.3 seconds, then settle at 1 over 0.2
            // seconds.
            Sequence seq = DOTween.Sequence();
            seq.Append(stat.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f));
            seq.Append(stat.transform.DOScale(Vector3.one, 0.2f));
        }

        public void OnDragItemOut(GameObject target, GameObject player, string name)
        {
        }
        #endregion

        private void InitItems()
        {
            // Clears the content before the rebuild, so calling this again does not duplicate
            // items.
            UIManager.DestroyChildren(itemsParent);

            GameObject newItem = null;
            Transform newItemTf = null;

            for (int i = 0; i < allFoods.Count; i++)
            {
                // Loading stops at the first food whose sprite is missing, and the remaining foods
                // are skipped.
                Sprite sp = GetIconSprite(i);
                if (sp != null)
                {
                    newItem = GameObject.Instantiate(scrollItem.gameObject);
                    newItemTf = newItem.transform;
                    newItemTf.SetParent(itemsParent);
                    newItemTf.localScale = Vector3.one;
                    // The item object takes its index as its name, while the icon below is renamed
                    // to the food name that the drag callbacks switch on.
                    newItem.name = i.ToString();
                    newItem.SetActive(true);

                    Transform icon = newItemTf.Find("Icon");
                    icon.GetComponentInChildren<Image>().sprite = sp;
                    icon.GetComponentInChildren<Image>().SetNativeSize();

                    UGUIDragerCheck drag = icon.GetComponent<UGUIDragerCheck>();
                    drag.onHover = OnDragItemMatch;
                    drag.onHoverOut = OnDragItemOut;
                    UGUIDrag dg = icon.GetComponent<UGUIDrag>();
                    // Dragging from this icon is accepted only when DragValidCheck sees an upward
                    // gesture.
                    dg.DragValidCheckEvent += DragValidCheck;
                    EventUtil.Instance().AddUGUIDragAction(dg, OnPreBeginDrag, null, null, OnEndDrag);

                    icon.name = allFoods[i];

                    ScrollRectItemClickHandle clickHandler = newItemTf.GetComponent<ScrollRectItemClickHandle>();
                    // Adds a click handler only when the template does not already carry one.
                    if (clickHandler == null) clickHandler = newItem.AddComponent<ScrollRectItemClickHandle>();
                }
                else
                {
                    break;
                }
            }

            GridLayoutGroup grouplayout = itemsParent.GetComponent<GridLayoutGroup>();
            RectTransform content = itemsParent.GetComponent<RectTransform>();
            // Content width is count × (cell width + spacing) + left and right padding, e.g. 3 ×
            // (200 + 10) + 20 + 20 = 670, and its height is one cell.
            content.sizeDelta = new Vector2((allFoods.Count) * (grouplayout.cellSize.x + grouplayout.spacing.x) + grouplayout.padding.left + grouplayout.padding.right, grouplayout.cellSize.y);
            // Pivot and anchors move to the middle of the left edge, so anchoredPosition.x
            // measures the content's left edge.
            Vector2 pivot = new Vector2(0, 0.5f);
            content.pivot = pivot;
            content.anchorMin = pivot;
            content.anchorMax = pivot;
            Vector3 anchorPos = content.anchoredPosition;
            // Sets x to the viewport width minus the content width, which lines up the right
            // edges, e.g. 500 − 670 = −170 puts the last item in view.
            anchorPos.x = scrollRect.GetComponent<RectTransform>().rect.width - content.rect.width;
            content.anchoredPosition = anchorPos;
        }

        private void ScrollToLeft()
        {
            // Defers to the scheduler the call that makes ScrollRectHelper scroll the content
            // within the scroll rect.
            ScheduleManager.Schedule(() =>
            {
                ScrollRectHelper.instance.ScrollToView(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
            }, 0F, false, 1F);
        }

        private Sprite GetIconSprite(int idx)
        {
            // Icon in content.
            string resPath = "Level5/UI/Tool_";
            resPath += allFoods[idx];
            // Loads e.g. "Level5/UI/Tool_cake"; Resources.Load gives null when the path is
            // missing, which ends InitItems' loop.
            return Resources.Load<Sprite>(resPath);
        }

        #region Scroll Rect Event

        /// <summary>
        /// Determines whether this sub rect is in the rect, it is not all content.
        /// </summary>
        /// <returns><c>true</c> if this instance is sub rect in rect the specified subRect rect; otherwise, <c>false</c>.</returns>
        /// <param name="subRect">Sub rect.</param>
        /// <param name="rect">Rect.</param>
        private bool FullVisible(Transform subRect, Transform rect)
        {
            bool overlap = false;
            Vector3[] worldCorners = new Vector3[4];
            Vector3[] parentWorldCorners = new Vector3[4];

            // World corners come in the order bottom-left, top-left, top-right, bottom-right, so
            // index 0 is the left edge and index 2 the right edge.
            subRect.GetComponent<RectTransform>().GetWorldCorners(worldCorners);
            rect.GetComponent<RectTransform>().GetWorldCorners(parentWorldCorners);

            // subRect is in rect.
            if (worldCorners[0].x > parentWorldCorners[0].x - 0.2f && worldCorners[2].x < parentWorldCorners[2].x + 0.2f)
            {
                overlap = true;
            }
            return overlap;
        }

        /// <summary>
        /// Registered in Awake on the ScrollRect's value change, with the normalized scroll
        /// position as the argument.
        /// </summary>
        public void OnScrollRect(Vector2 v2)
        {
            if (Mathf.Abs(lastPos.x - v2.x) < 0.05f)    // Speed too slow.
            {
                lastPos = Vector2.zero;
            }
            lastPos = v2;

            if (selectedItem != null && FullVisible(selectedItem, scrollRect))
            {
            }
        }

        /// <summary>
        /// Raises the click item event.
        /// </summary>
        /// <param name="clickedItem">Clicked item.</param>
        private void OnClickItem(Transform clickedItem)
        {
        }

        #endregion


        #region Drag Event

        /// <summary>
        /// 拖动调用
        /// </summary>
        /// <param name="drag"></param>
        /// <param name="eventData"></param>
        public void OnPreBeginDrag(UGUIDrag drag, PointerEventData eventData)
        {
            
            // Shows the world-space target that follows the drag; the switch below depends on the
            // icon having been renamed to its food name.
            Transform target = drag.transform.Find("target");
            target.gameObject.SetActive(true);
            switch (drag.name)
            {
                case "cake":
                    drag.transform.Find("target/trigger").GetComponent<BoxCollider2D>().enabled = true;
                    // Hides the UI icon by setting its alpha to zero, so only the target is seen
                    // while dragging.
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    // Range(2, 5) gives 2, 3 or 4, picking one of the groups "candle/candle2" to
                    // "candle/candle4".
                    int ran = UnityEngine.Random.Range(2, 5);

                    string candlePath = "candle/candle" + ran;
                    target.Find(candlePath).gameObject.SetActive(true);
                    Transform candles = target.Find(candlePath);
                    // Lights every candle in the chosen group by playing and showing its
                    // FireParticle2D.
                    foreach (Transform t in candles)
                    {
                        t.Find("FireParticle2D").GetComponent<Particle2DSystem>().Play();
                        t.Find("FireParticle2D").gameObject.SetActive(true);
                    }
                    // A zero-length DOFade sets full alpha at once on the target and all of its
                    // child sprites, undoing any earlier fade.
                    target.GetComponent<SpriteRenderer>().DOFade(1, 0);
                    SpriteRenderer[] srs = target.GetComponentsInChildren<SpriteRenderer>();
                    for (int j = 0; j < srs.Length; j++)
                    {
                        srs[j].DOFade(1, 0);
                    }
                    break;
                case "bubble":
                    // The bubble target uses a circle trigger, while the cake and the balloon use
                    // box triggers.
                    drag.transform.Find("target/trigger").GetComponent<CircleCollider2D>().enabled = true;
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    target.GetComponent<SpriteRenderer>().DOFade(1, 0);
                    break;
                case "balloon":
                    drag.transform.Find("target/trigger").GetComponent<BoxCollider2D>().enabled = true;
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    target.GetComponent<SpriteRenderer>().DOFade(1, 0);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// 拖动调用
        /// </summary>
        /// <param name="drag"></param>
        /// <param name="eventData"></param>
        public void OnEndDrag(UGUIDrag drag, PointerEventData eventData)
        {
            
            Transform target = drag.transform.Find("target");
            // Hides the target and restores the icon's full alpha for the known item names.
            target.gameObject.SetActive(false);
            switch (drag.name)
            {
                case "cake":
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                    // Turns off every candle group, so the next drag picks a fresh group at
                    // random.
                    foreach (Transform t in target.Find("candle"))
                    {
                        t.gameObject.SetActive(false);
                    }
                    break;
                case "bubble":
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                    break;
                case "balloon":
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Runs when a drag item wired in Start finishes its tween; it leaves the icon transparent
        /// but makes it clickable again through raycastTarget.
        /// </summary>
        public void OnTweenOver(UGUIDrag drag)
        {
            Transform target = drag.transform.Find("target");
            switch (drag.name)
            {
                case "cake":
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    drag.GetComponent<Image>().raycastTarget = true;
                    foreach (Transform t in target.Find("candle"))
                    {
                        t.gameObject.SetActive(false);
                    }
                    break;
                case "bubble":
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    drag.GetComponent<Image>().raycastTarget = true;
                    break;
                case "balloon":
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    drag.GetComponent<Image>().raycastTarget = true;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
