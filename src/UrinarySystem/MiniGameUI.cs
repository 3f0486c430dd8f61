/*
 * Runs the cup shelf for the urinary mini game. Dragging a cup item reveals its sprite form with
 * the straw trigger and records the item's name in dragCupName; ending the drag hides it again and
 * clears the name. MiniGame calls ShowStat after a drink, which lights the next inherited stats
 * star for each distinct name. InitItems builds shelf items from food names and icon sprites and
 * sizes the content to fit them.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UrinarySystem;

namespace UrinarySystem
{
    public class MiniGameUI : MiniGameUIBase
    {
        public MiniGame miniGame;
        public Transform mouth;
        Vector2 lastPos = Vector2.zero;
        Transform itemsParent;
        Transform scrollItem;
        public UnityAction<Transform, int> onClickItem;
        Transform scrollRect;
        RectTransform selectedItem;
        string dragCupName = string.Empty;
        void Awake()
        {
            // The ItemPrefab template sits under the scroll rect and is hidden, so it serves only
            // as the clone source for InitItems.
            scrollRect = transform.Find("ItemView/box1/ScrollRect");
            var rect = scrollRect.GetComponent<ScrollRect>();
            rect.onValueChanged.AddListener(OnScrollRect);

            itemsParent = rect.content;
            scrollItem = scrollRect.Find("ItemPrefab");
            scrollItem.gameObject.SetActive(false);
        }
        void Start()
        {
            var foods = new string[] { "balloon", "BlowBubble", "cake" };
            allFoods = new List<string>();
            for (int i = 0; i < foods.Length; i++)
                allFoods.Add(foods[i]);

            eatedFoods = new List<string>();

            // Wires drag and tween-return callbacks for each UGUIDrag already under the content.
            // GetComponentsInChildren without arguments skips inactive objects.
            var drags = itemsParent.GetComponentsInChildren<UGUIDrag>();
            for (int i = 0; i < drags.Length; i++)
            {
                var drag = drags[i];
                EventUtil.Instance().AddUGUIDragAction(drag, OnPreBeginDrag, null, null, OnEndDrag);
                drags[i].OnTweenOverAction += OnTweenOver;
            } 
        }
        List<string> allFoods;
        List<string> eatedFoods;
        void Update()
        {
           
        }

        protected bool DragValidCheck(PointerEventData eventData)
        {
            // This is the drag angle from the press point to the current point, with up as
            // positive. Straight up gives 90, up-right at 45 degrees gives 135, up-left gives 45
            // and straight right gives -180. The check returns true only for drags within 60
            // degrees of vertical that are still moving up this frame.
            var angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y,
                        eventData.pressPosition.x - eventData.position.x) * Mathf.Rad2Deg;
            if (eventData.delta.y > 0 && angle > 30 && angle < 150)
            {
                return true;
            }
            return false;
        }

        public void ShowStat(string dragName)
        {
            // Each name is recorded once, so a repeat cup points at a star that is already active
            // and nothing animates. The star index is the distinct count minus one (a second new
            // name lights stats[1]), so stats needs one entry per distinct name.
            if (!eatedFoods.Contains(dragName))
                eatedFoods.Add(dragName);
            var star = stats[eatedFoods.Count - 1];
            if (!star.activeSelf)
            {
                star.SetActive(true);
                star.transform.localScale = Vector3.zero;
                var sq = DOTween.Sequence();
                sq.Append(star.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f));
                sq.Append(star.transform.DOScale(Vector3.one, 0.2f));
            }
        }

        public void OnDragItemMatch(GameObject target, GameObject player, string name) {
            // Hover matches are ignored while MiniGame still has a cup drinking or going back.
            if (miniGame.Playing)
                return;
            ShowStat(player.name);
        }

        public void ShowStat()
        {
            // OnPreBeginDrag sets dragCupName and OnEndDrag empties it, so this records a star
            // only while a cup drag is active.
            if(dragCupName.Length > 0)
            {
                ShowStat(dragCupName);
            }
        }

        public void OnDragItemOut(GameObject target, GameObject player, string name) {
        }

        void InitItems()
        {
            // Clears the existing items, then clones the template for each food name whose icon
            // loads. The first missing icon stops the loop. Items are named by index, and their
            // Icon child takes the food name.
            UIManager.DestroyChildren(itemsParent);
            GameObject go = null;
            Transform trans = null;
            for (int i = 0; i < allFoods.Count; ++i)
            {
                var icon = GetIconSprite(i);
                if (icon != null)
                {
                    go = GameObject.Instantiate(scrollItem.gameObject);
                    trans = go.transform;
                    trans.SetParent(itemsParent);
                    trans.localScale = Vector3.one;
                    go.name = i.ToString();
                    go.SetActive(true);
                    var iconTrans = trans.Find("Icon");
                    iconTrans.GetComponentInChildren<Image>().sprite = icon;
                    iconTrans.GetComponentInChildren<Image>().SetNativeSize();
                    var target = trans.Find("cup/target/drink");
                    target.GetComponent<SpriteRenderer>().material = Resources.Load<Material>("Mat/SpriteMaskMat");
                    target.GetComponent<SpriteMask>().maskMaterials[0] = target.GetComponent<SpriteRenderer>().material;
                    var check = iconTrans.GetComponent<UGUIDragerCheck>();
                    check.onHover = OnDragItemMatch;
                    check.onHoverOut = OnDragItemOut;

                    var drag = iconTrans.GetComponent<UGUIDrag>();
                    drag.DragValidCheckEvent += DragValidCheck;

                    EventUtil.Instance().AddUGUIDragAction(drag, OnPreBeginDrag, null, null, OnEndDrag);
                    iconTrans.name = allFoods[i];
                    var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
                    if (handle == null)
                        handle = go.AddComponent<ScrollRectItemClickHandle>();
                    continue;
                }
                break;
            }

            var grid = itemsParent.GetComponent<GridLayoutGroup>();
            var rect = itemsParent.GetComponent<RectTransform>();
        


            // The width covers every food name plus both paddings. For example, 3 names with a 200
            // cell, 20 spacing and 10 padding on each side give 3 × 220 + 20 = 680, with the cell
            // height as the height.
            rect.sizeDelta = new Vector2(allFoods.Count * (grid.cellSize.x + grid.spacing.x) + grid.padding.left + grid.padding.right, grid.cellSize.y);
            var pivot = new Vector2(0f, 0.5f);
            rect.pivot = pivot;
            rect.anchorMin = pivot;
            rect.anchorMax = pivot;
            var newPosition = rect.anchoredPosition;
            // With the pivot and anchors at the left middle, this puts the content's right edge at
            // the scroll rect's width. A 600-wide view with 680 of content gives x = -80.
            newPosition.x = scrollRect.GetComponent<RectTransform>().rect.width - rect.rect.width;
            rect.anchoredPosition = newPosition;
        }
        void ScrollToLeft()
        {
            ScheduleManager.Schedule(() =>
            {
                ScrollRectHelper.instance.ScrollToView(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
            }, 0, false, 1);
        }

        Sprite GetIconSprite(int idx)
        {
            // This builds a path such as Level5/UI/Tool_cake. Resources.Load returns null when no
            // sprite is there, which ends the loop in InitItems.
            string path = "Level5/UI/Tool_";
            path += allFoods[idx];
            return Resources.Load<Sprite>(path);
        }

        bool FullVisible(Transform subRect, Transform rect)
        {
            bool visible = false;
            Vector3[] subCorners = new Vector3[4];
            Vector3[] corners = new Vector3[4];
            subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
            rect.GetComponent<RectTransform>().GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so this compares only the left and right edges, with 0.2 world units of slack
            // on each side.
            if (subCorners[0].x > corners[0].x - 0.2f && subCorners[2].x < corners[2].x + 0.2f)
            {
                visible = true;
            }
            return visible;
        }

        public void OnScrollRect(Vector2 v2)
        {
            if (Mathf.Abs(lastPos.x - v2.x) < 0.05f)
            {
                lastPos = Vector2.zero;
            }
            lastPos = v2;
            if (selectedItem != null && FullVisible(selectedItem, scrollRect))
            {
                return;
            }
        }

        void OnClickItem(Transform clickedItem)
        {
     
        }

        public void OnPreBeginDrag(UGUIDrag drag, PointerEventData eventData)
        {
            // The target child is the sprite form of the cup. It is shown for any drag and hidden
            // again in OnEndDrag.
            var target = drag.transform.Find("target");
            target.gameObject.SetActive(true);
            switch (drag.name)
            {
                case "cup":
                    // The item's name is kept for ShowStat, and the straw trigger is turned on so
                    // that MiniGame's mouth trigger can detect the cup.
                    dragCupName = drag.transform.parent.name;
                    drag.transform.Find("target/traw/trigger").GetComponent<BoxCollider2D>().enabled = true;
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    int flag = UnityEngine.Random.Range(2, 5);
                    // MiniGame fades these sprites to zero after a drink, so they are set back to
                    // full opacity at once.
                    target.GetComponent<SpriteRenderer>().DOFade(1, 0);
                    var sprs = target.GetComponentsInChildren<SpriteRenderer>();
                    for(int i = 0; i < sprs.Length; i ++)
                    {
                        sprs[i].DOFade(1, 0);
                    }
                    break;
            }
        }

        public void OnEndDrag(UGUIDrag drag, PointerEventData eventData)
        {
            var target = drag.transform.Find("target");
            target.gameObject.SetActive(false);

            switch (drag.name)
            {
                case "cup":
                    dragCupName = string.Empty;
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                    break;
            }
        }

        public void OnTweenOver(UGUIDrag drag)
        {
            var target = drag.transform.Find("target");
            switch (drag.name)
            {
                case "cup":
                    // After a drag's return tween, the cup image stays invisible but takes
                    // raycasts again, so it can be picked up.
                    drag.GetComponent<Image>().color = new Vector4(1, 1, 1, 0);
                    drag.GetComponent<Image>().raycastTarget = true;
                    break;
            }
        }
    }
}
