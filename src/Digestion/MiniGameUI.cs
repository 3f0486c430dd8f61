/*
 * Builds a horizontal strip of draggable food icons and turns each drop on a target into eating.
 * Start fills the food list, InitItems clones the hidden template once per food and wires its drag
 * callbacks back to this class, and ScrollToLeft then moves the strip to its start. Each accepted
 * drop records the food once, pops in the next stat badge, hides the pop-up food panel and passes
 * the name to miniGame. GameEnd reports when every food has been eaten.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Digestion
{
    public class MiniGameUI : MiniGameUIBase
    {
        public MiniGame miniGame;
        public UnityEngine.Transform mouth;
        public UnityEngine.GameObject popFood;


        /// <summary>
        /// Content of the ScrollRect; InitItems destroys and rebuilds all of its children.
        /// </summary>
        private Transform itemsParent;        //滚动的内容块


        Transform scrollRect, scrollItem;           

        public UnityAction<Transform, int> onClickItem;



        Vector2 lastPos = Vector2.zero;

        RectTransform selectedItem;


        private List<string> allFoods;
        /// <summary>
        /// Distinct food names already eaten; its count picks the next stat badge and drives
        /// GameEnd.
        /// </summary>
        private List<string> eatedFoods;


        void Awake()
        {
			scrollRect = transform.Find("ItemView/box1/ScrollRect");
			ScrollRect scrollRectObj = scrollRect.GetComponent<ScrollRect>();
			scrollRectObj.onValueChanged.AddListener(OnScrollRect);

			itemsParent = scrollRectObj.content;

			// The template stays inactive and is only cloned, so it never shows as an item itself.
			scrollItem = scrollRect.Find("ItemPrefab");
			scrollItem.gameObject.SetActive(false);

		}

        void Start()
        {
			string[] foodNames = new string[] { "soda", "apple", "beans", "yoghourt" };
			allFoods = new List<string>();
			// allFoods must be filled before InitItems indexes it, and ScrollToLeft must run after
			// InitItems because it reads the content width that InitItems sets.
			for (int n = 0; n < foodNames.Length; n++)
			{
				allFoods.Add(foodNames[n]);
			}

			eatedFoods = new List<string>();
			InitItems();
			ScrollToLeft();
		}

		void Update()
        {

        }

        protected bool DragValidCheck(PointerEventData eventData)
        {
            // Angle in degrees of the drag measured from the press point, with up as 90: a
            // straight upward drag gives atan2(-d, 0) = -90, negated to 90, and up 10 and right 10
            // gives 135.
            float angle = -Mathf.Atan2(eventData.pressPosition.y - eventData.position.y, eventData.pressPosition.x - eventData.position.x) * 180 / Mathf.PI;


            // Accepts only a drag moving upward and pointing within 60 degrees of vertical, so
            // sideways drags are left to scroll the list.
            if (eventData.delta.y > 0 && angle > 30 && angle < 150)
            {
                return true;

            }
            else
            {
                return false;
            }
        }

        public void OnTweenOver(UGUIDrag drag)
        {
            // Shows the icon image again when UGUIDrag reports its tween over, undoing the hide
            // done on a matched drop.
            drag.GetComponent<Image>().enabled = true;
        }


        // 拖到目标上
        public void OnDragItemMatch(GameObject target, GameObject player, string name)
        {

            // Drops are ignored while the previous food is still being eaten.
            if (miniGame.Eating)
            {
                return;
            }


            string itemName = player.name;

            // A repeated food leaves the count unchanged, so the same badge animates again instead
            // of the next one.
            if (!eatedFoods.Contains(itemName))
            {
                eatedFoods.Add(itemName);
            }

            // First distinct food shows stats[0], the second stats[1], and so on.
            GameObject stat =  stats[eatedFoods.Count - 1];
            stat.SetActive(true);
            stat.transform.localScale = Vector3.zero;

			Sequence mySequence = DOTween.Sequence();
            // Overshoots to 1.1 in 0.3 s, then settles back to 1 in 0.2 s, for a pop-in effect.
            mySequence.Append(stat.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f));
            mySequence.Append(stat.transform.DOScale(Vector3.one, 0.2f));



			popFood.transform.parent.gameObject.SetActive(false);
			miniGame.EatFood(itemName);


            player.GetComponent<Image>().enabled = false;

        }


        public bool GameEnd()
        {
            // With the four foods from Start, this is true once four different foods have been
            // eaten.
            if (eatedFoods.Count >= allFoods.Count)
            {
                Debug.Log("Digestion MiniGame GameEnd");
                return true;
            }
            return false;
        }



        public void OnDragItemOut(GameObject target, GameObject player, string name)
        {
        }





		void InitItems()
		{

			UIManager.DestroyChildren(itemsParent);


			GameObject itemObj = null;
			Transform itemTrans = null;

			// Stops at the first food with no icon sprite, so later foods get no item.
			for (int n=0; n<allFoods.Count; n++)
			{
				// 实例化icon
				Sprite sp = GetIconSprite(n);
				if (sp != null)
				{
					itemObj = Instantiate(scrollItem.gameObject);
					itemTrans = itemObj.transform;
					itemTrans.SetParent(itemsParent);
					itemTrans.localScale = Vector3.one;
					// The item is named by its index while its icon is renamed to the food name
					// further down.
					itemObj.name = n.ToString();
					itemObj.SetActive(true);

					Transform icon = itemTrans.Find("Icon");
					icon.GetComponentInChildren<Image>().sprite = sp;
					icon.GetComponentInChildren<Image>().SetNativeSize();

					// 设置拖动
					UGUIDragerCheck draggerCheck = icon.GetComponent<UGUIDragerCheck>();
					draggerCheck.onHover = OnDragItemMatch;
					draggerCheck.onHoverOut = OnDragItemOut;


					// 增加
					UGUIDrag dragger = icon.GetComponent<UGUIDrag>();
					dragger.DragValidCheckEvent += DragValidCheck;
					dragger.OnTweenOverAction += OnTweenOver;



					icon.name = allFoods[n];


					ScrollRectItemClickHandle clickHandle = itemTrans.GetComponent<ScrollRectItemClickHandle>();
					if (clickHandle == null)
					{
						clickHandle = itemObj.AddComponent<ScrollRectItemClickHandle>();
					}

				}
				else
				{
					break;
				}
			}

			GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
			RectTransform itemRect = itemsParent.GetComponent<RectTransform>();
			// Width covers every food, even if the loop stopped early: 4 foods with 200 cells, 20
			// spacing and 10 padding each side give 4 * 220 + 20 = 900.
			itemRect.sizeDelta = new Vector2(allFoods.Count * (grid.cellSize.x + grid.spacing.x) + grid.padding.left + grid.padding.right, grid.cellSize.y);
			Vector2 pivot;
			pivot.x = 0f;
			pivot.y = 0.5f;
			// Pivot and anchors at the left middle make anchoredPosition.x the distance of the
			// strip's left edge from the viewport's left edge.
			itemRect.pivot = pivot;
			itemRect.anchorMin = pivot;
			itemRect.anchorMax = pivot;

			Vector3 position = itemRect.anchoredPosition;
			// A 600-wide viewport and a 900-wide strip give -300, showing the strip's right end
			// until ScrollToLeft resets it to 0.
			position.x = scrollRect.GetComponent<RectTransform>().rect.width - itemRect.rect.width;
			itemRect.anchoredPosition = position;

		}



        void ScrollToLeft()
        {
            RectTransform contentRect = itemsParent.GetComponent<RectTransform>();

            contentRect.anchoredPosition = new Vector2(0, contentRect.anchoredPosition.y);


            RectTransform rect = itemsParent.GetComponent<RectTransform>();
            float rectW = rect.sizeDelta.x;

            RectTransform screenRect = scrollRect.GetComponent<RectTransform>();
            float screenW = screenRect.rect.width;


            Debug.Log("srollW: " + rectW);
            Debug.Log("screenW: " + screenW);

            // 内容小于窗口
            if (rectW < screenW)
            {
                // Strip fits inside the viewport, so nothing needs scrolling.
                return;
            }
            else
            {
                // Input stays locked until the scheduled callback unlocks it and scrolls the strip
                // into view.
                UIManager.instance.LockScreen(-1f);
                ScheduleManager.Schedule(() =>
                {
					UIManager.instance.UnlockScreen();
                    // 滚动到左侧
                    ScrollRectHelper.instance.ScrollToView(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
                }, 0f, false, 1f);
            }
        }

		Sprite GetIconSprite(int idx)
		{
			string path = "Level4/UI/Tool_";
			path = path + allFoods[idx];
			// Resources.Load returns null when no sprite exists at the path, which ends InitItems'
			// loop.
			return Resources.Load<Sprite>(path);
		}


		bool FullVisible(Transform subRect, Transform rect)
		{
			bool visible = false;

			Vector3[] subCorners = new Vector3[4];
			Vector3[] rectCorners = new Vector3[4];

			subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
			rect.GetComponent<RectTransform>().GetWorldCorners(rectCorners);

			// Compares only x, using the bottom-left and top-right world corners, with 0.2 world
			// units of tolerance on each side.
			if (subCorners[0].x > rectCorners[0].x - 0.2f && subCorners[2].x < rectCorners[2].x + 0.2f)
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
			else
			{
			}

			// lastPos always ends holding the latest scroll position.
			lastPos = v2;

			if (selectedItem != null)
			{
				if (FullVisible(selectedItem, scrollRect))         // 元素完全可见
				{

				}
			}

		}



		#region 临时功能
		void OnClickItem(Transform clickedItem)
        {
        }

        #endregion

    }
}
