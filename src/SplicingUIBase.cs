/*
 * Builds a scrollable strip of draggable puzzle pieces and checks each drop against the body parts
 * under Game/Splicing/body. Awake finds the scroll view, hides the row template and sets the body
 * colliders. Start then fills bodyDepartment from the subclass, builds the rows, lets the subclass
 * set up the puzzle, and scrolls the strip into place. A drag swaps the icon for its full puzzle
 * image. A drop whose names agree spawns a copy that tweens onto the body part, removes the row
 * and shrinks the strip. When every piece is matched, the level advances. Subclasses supply the
 * piece names and the resource folder through virtual methods.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class SplicingUIBase : MonoBehaviour
{
    /// <summary>
    /// ScrollRect content: rows are instantiated under it, and its size and pivot are recomputed
    /// from the count of unmatched pieces.
    /// </summary>
    protected Transform itemsParent;
    /// <summary>
    /// Row template named ItemPrefab; it is hidden in Awake and cloned once per piece in InitItems.
    /// </summary>
    protected Transform scrollItem;
    public UnityEngine.Events.UnityAction<Transform, int> onClickItem;
    private Transform scrollRect;
    private RectTransform selectedItem;
    /// <summary>
    /// Row whose icon is being dragged; set in OnPrevBeginDrag, cleared in OnEndDrag, and destroyed
    /// when a match succeeds.
    /// </summary>
    private Transform dragedItem;
    /// <summary>
    /// Piece names in display order; index i names row i, and the name is used in the icon and
    /// sprite paths.
    /// </summary>
    protected List<string> bodyDepartment;
    /// <summary>
    /// Names of matched pieces; comparing its count with bodyDepartment decides when the puzzle
    /// ends and how large the strip is.
    /// </summary>
    protected List<string> completedDepartment;

    private Vector2 lastPos = Vector2.zero;
    protected Transform bodyRoot;

    // Use this for initialization
    protected void Awake()
    {
        scrollRect = this.transform.Find("SplicingItemView/box1/ScrollRect");
        ScrollRect scrollView = scrollRect.GetComponent<ScrollRect>();
        scrollView.onValueChanged.AddListener(OnScrollRect);
        itemsParent = scrollView.content;
        scrollItem = scrollRect.Find("ItemPrefab");
        // Hidden so the template itself never shows as a row; the clones are activated in
        // InitItems.
        scrollItem.gameObject.SetActive(false);

        Transform game = GameObject.Find("Game").transform;

        bodyRoot = game.Find("Splicing/body");
        // Gives every body part with a BoxCollider2D a 1 by 1 collider in local units, so its
        // world size follows the part's scale.
        foreach(Transform t in bodyRoot)
        {
            if(t.GetComponent<BoxCollider2D>() != null)
            {
                t.GetComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            }
        }
    }

    // Use this for initialization
    protected void Start()
    {
        // The order matters: the lists must exist before InitItems reads them, and ScrollToView
        // reads the content size that InitItems computes.
        completedDepartment = new List<string>();
        bodyDepartment = new List<string>();

        string[] names = GetPuzzleNames();
        for (int i = 0; i < names.Length; i++)
        {
            bodyDepartment.Add(names[i]);
        }

        // A normal skin is replaced with eYello before any pieces are built.
        if (GameData.instance.skin == SkinColour.normal)
        {
            GameData.instance.skin = SkinColour.eYello;
        }

        InitItems();
        InitPuzzle();

        ScrollToView();
    }

    /// <summary>
    /// Hook for subclasses, called after the rows exist.
    /// </summary>
    protected virtual void InitPuzzle(){

    }

    // Update is called once per frame
    protected void Update()
    {

    }

    /// <summary>
    /// Runs each time the object is enabled: it loads the splicing background onto the scene's bg
    /// sprite and moves it to the origin.
    /// </summary>
    void OnEnable()
    {
        GameObject bg = GameObject.Find("bg");
        bg.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/bgSplicing");
        bg.transform.position = new Vector3(0, 0, 0);
    }

    protected void BackGameSelect()
    {
        UIManager.instance.BackGameSelectScene(0f);
    }

    /// <summary>
    /// Subclasses return the piece names; Start loops over the result, so it must not be null.
    /// </summary>
    protected virtual string[] GetPuzzleNames()
    {
        return null;
    }

    /// <summary>
    /// Clones the body part as a visible, inert copy under the same parent. Both collider types are
    /// disabled so the copy takes no drops. Sprite renderers on the copy and its direct children
    /// are switched on.
    /// </summary>
    protected virtual GameObject CreateTarget(GameObject target)
    {
        GameObject newTarget = GameObject.Instantiate(target);
        newTarget.transform.parent = target.transform.parent;
        if (newTarget.GetComponent<BoxCollider2D>() != null)
        {
            newTarget.GetComponent<BoxCollider2D>().enabled = false;
        }

        if (newTarget.GetComponent<PolygonCollider2D>() != null)
        {
            newTarget.GetComponent<PolygonCollider2D>().enabled = false;
        }

        if (newTarget.GetComponent<SpriteRenderer>() != null)
        {
            newTarget.GetComponent<SpriteRenderer>().enabled = true;
        }

        foreach (Transform childTf in newTarget.transform)
        {
            if(childTf.GetComponent<SpriteRenderer>() != null)
            {
                childTf.GetComponent<SpriteRenderer>().enabled = true;
            }
        }

        return newTarget;
    }

    /// <summary>
    /// Called through UGUIDragerCheck.onHover. It matches only when the body part and the dragged
    /// icon have the same name, and InitItems names each icon after its piece. On a match, the
    /// icon's checker is disabled and onHover is cleared so it cannot match twice. A copy then
    /// tweens over 0.5 seconds from the icon to the part. The end check runs in the tween callback,
    /// so PuzzleEnd waits for the last tween; for example, with 5 pieces the fifth completion gives
    /// 5 == 5.
    /// </summary>
    public virtual void OnDragItemMatch(GameObject target, GameObject player, string name)
    {
        string targetName = target.name;
        string playerName = player.name;

        if (targetName != playerName)
        {
            return;
        }

        completedDepartment.Add(name);

        Vector3 pos = player.transform.position;
        player.GetComponent<UGUIDragerCheck>().enabled = false;
        player.GetComponent<UGUIDragerCheck>().onHover = null;
        player.GetComponent<Image>().enabled = false;
        GameObject newtarget = CreateTarget(target);
        newtarget.transform.position = pos;
        newtarget.transform.localScale = target.transform.localScale;
        newtarget.transform.DOMove(target.transform.position, 0.5f).OnComplete(delegate ()
        {

            UIManager.instance.ShowParticle3D(target.transform, Vector3.zero, "Particals/star/Prefab/Sparkleyellow");
            if (bodyDepartment.Count == completedDepartment.Count)
            {
                PuzzleEnd();
            }
        });

        AudioPlayer.Instance.PlayVoice(targetName, 1.0f, 1f);
        AudioPlayer.Instance.PlaySound("rightpuzzle", 1.0f, 0f);

        // The matched row is destroyed and the strip shrinks by one cell.
        if (dragedItem != null)
        {
            GameObject.Destroy(dragedItem.gameObject);
            dragedItem = null;
            AdaptContentSize();
        }

    }

    /// <summary>
    /// Shows a full-screen sparkle, then after 3 seconds sends LevelUp to the Game object.
    /// </summary>
    protected virtual void PuzzleEnd()
    {
        // body all matched
        UIManager.instance.LockScreen(-1f);
        UIManager.instance.ShowParticle3D(this.transform, Vector3.zero, "Particals/star/Prefab/SparkleyellowFullScreen");
        ScheduleManager.Schedule(() =>
        {
            GameObject game = GameObject.Find("Game");
            game.SendMessage("LevelUp");
        }, 3.0f);
    }

    /// <summary>
    /// The row's name is its piece index. The icon switches to the full puzzle sprite at native
    /// size. Its local scale is divided by the canvas scale times 100; for example, a canvas scale
    /// of 0.005 gives 1 / 0.5 = 2.
    /// </summary>
    public virtual void OnPrevBeginDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        int idx = int.Parse(drag.transform.parent.name);
        
        drag.GetComponent<Image>().sprite = GetPuzzleSprite(idx);
        drag.GetComponent<Image>().SetNativeSize();
        dragedItem = drag.transform.parent;

        Vector3 canvasScale = GameObject.Find("Canvas").transform.localScale*100;
        drag.transform.localScale = new Vector3(1/canvasScale.x, 1/canvasScale.y, 1);
    }

    /// <summary>
    /// Restores the small icon sprite and unit scale, but only while the icon still has a parent
    /// row.
    /// </summary>
    public void OnEndDrag(UGUIDrag drag, UnityEngine.EventSystems.PointerEventData data)
    {
        if (drag.transform.parent != null)
        {
            int idx = int.Parse(drag.transform.parent.name);
            drag.GetComponent<Image>().sprite = GetIconSprite(idx);
            drag.GetComponent<Image>().SetNativeSize();
            drag.transform.localScale = new Vector3(1, 1, 1);
            dragedItem = null;
        }
    }

    /// <summary>
    /// Handler for the icon's tween-over event, enabled by releaseAutoBack in InitItems; it resets
    /// the scale and plays the wrong-piece sound.
    /// </summary>
    private void OnTweenOverAction(UGUIDrag drag)
    {
        if(drag.transform.parent != null)
        {
            drag.transform.localScale = new Vector3(1, 1, 1);
            AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1.0f, 0f);
        }
    }

    private void OnToolClick(Transform tool)
    {
    }

    /// <summary>
    /// Uses the X scale of Game/Splicing as every icon's dragChangeScale.
    /// </summary>
    protected virtual float GetDragScale()
    {
        return GameObject.Find("Game/Splicing").transform.localScale.x;
    }

    /// <summary>
    /// Rebuilds all rows. It stops at the first piece whose icon sprite fails to load, so no later
    /// piece gets a row.
    /// </summary>
    protected void InitItems()
    {
        UIManager.DestroyChildren(itemsParent);

        GameObject go = null;
        Transform child_t = null;

        for (int i = 0; i < bodyDepartment.Count; i++)
        {
            Sprite sprite = GetIconSprite(i);

            if (sprite != null)
            {
                go = Instantiate(scrollItem.gameObject);
                child_t = go.transform;
                child_t.SetParent(itemsParent);
                child_t.localScale = Vector3.one;
                go.name = i.ToString();
                go.SetActive(true);

                RectTransform rt = go.GetComponent<RectTransform>();
                rt.SetLocalPosZ(0);

                Transform iconTf = child_t.Find("Icon");
                iconTf.GetComponentInChildren<Image>().sprite = sprite;
                iconTf.GetComponentInChildren<Image>().SetNativeSize();
                UGUIDragerCheck dragCheck = iconTf.GetComponent<UGUIDragerCheck>();
                dragCheck.onHover = OnDragItemMatch;
                // The icon takes the piece name, which OnDragItemMatch compares with the body
                // part's name.
                iconTf.name = bodyDepartment[i];

                UGUIDrag drag_icon = iconTf.GetComponent<UGUIDrag>();
                drag_icon.OnPrevBeginDragAction += OnPrevBeginDrag;
                drag_icon.OnEndDragAction += OnEndDrag;
                drag_icon.dragChangeScale = GetDragScale();
                drag_icon.releaseAutoBack = true;
                drag_icon.OnTweenOverAction += OnTweenOverAction;

                ScrollRectDragItem scrollDragItem = iconTf.gameObject.AddComponent<ScrollRectDragItem>();
                scrollDragItem.tool_default_Image = iconTf.GetComponentInChildren<Image>();
                scrollDragItem.onToolClick.AddListener(() =>
                {
                    OnToolClick(iconTf.transform);
                });

                drag_icon.isDragOriginPoint = true;

                // The drag offset is half the sprite width to the left, but at least 100, and half
                // its height upward. For example, a 240 by 160 sprite gives (-120, 80), and an
                // 80-wide sprite gives (-100, height/2).
                float ox = 0;
                if (sprite.textureRect.width < 100)
                {
                    ox = -100;
                } else
                {
                    ox = -sprite.textureRect.width / 2;
                }
                drag_icon.dragOffset = new Vector2( ox, sprite.textureRect.height / 2);

                ScrollRectItemClickHandle clickHandle = child_t.transform.GetComponent<ScrollRectItemClickHandle>();
                if (clickHandle == null)
                {
                    clickHandle = go.AddComponent<ScrollRectItemClickHandle>();
                }                
            }
            else
            {
                break;
            }
        }

        GridLayoutGroup gridLayoutGroup = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = itemsParent.GetComponent<RectTransform>();
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            // Width is the unmatched count times (cell + spacing) plus the side padding; for
            // example, 6 pieces with cell 150, spacing 10 and padding 20 + 20 give 1000.
            rect.sizeDelta = new Vector2((bodyDepartment.Count - completedDepartment.Count) * (gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x) + gridLayoutGroup.padding.left + gridLayoutGroup.padding.right, gridLayoutGroup.cellSize.y);
        } else if (scrollRect.GetComponent<ScrollRect>().vertical) 
        {
            rect.sizeDelta = new Vector2(gridLayoutGroup.cellSize.x, (bodyDepartment.Count - completedDepartment.Count) * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom);
        }

        // set the pivot point
        Vector2 pivot = Vector2.zero;
        // Anchors the content at its left-middle for horizontal scrolling or its top-centre for
        // vertical, so the size changes above grow away from that edge.
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            pivot.x = 0.0f; pivot.y = 0.5f;
        }
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            pivot.x = 0.5f; pivot.y = 1.0f;
        }

        rect.pivot = pivot;
        rect.anchorMin = pivot;
        rect.anchorMax = pivot;

        Vector3 position = rect.anchoredPosition;
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            // Horizontally, x becomes viewport width minus content width; for example, 800 - 1000
            // = -200.
            position.x = scrollRect.GetComponent<RectTransform>().rect.width - rect.rect.width;
        } else if (scrollRect.GetComponent<ScrollRect>().vertical) 
        {
            position.y = scrollRect.GetComponent<RectTransform>().rect.height;
        }
        rect.anchoredPosition = position;
    }

    /// <summary>
    /// Recomputes the content size after a row is removed. If the content is smaller than the
    /// viewport, it is stretched to the viewport size and its position is reset to zero after 0.1
    /// seconds. For example, 3 pieces give 3*160 + 40 = 520, which is less than 800, so the width
    /// becomes 800.
    /// </summary>
    private void AdaptContentSize()
    {
        GridLayoutGroup gridLayoutGroup = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = itemsParent.GetComponent<RectTransform>();
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            rect.sizeDelta = new Vector2((bodyDepartment.Count - completedDepartment.Count) * (gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x) + gridLayoutGroup.padding.left + gridLayoutGroup.padding.right, gridLayoutGroup.cellSize.y);
        }
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            rect.sizeDelta = new Vector2(gridLayoutGroup.cellSize.x, (bodyDepartment.Count - completedDepartment.Count) * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom);
        }

        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            float scrollW = rect.sizeDelta.x;
            float screenW = scrollRect.GetComponent<RectTransform>().rect.width;
            Debug.Log("srollW: " + scrollW);
            Debug.Log("screenW: " + screenW);
            if (scrollW < screenW)
            {
                rect.sizeDelta = new Vector2(screenW, rect.sizeDelta.y);
                ScheduleManager.Schedule(() =>
                {
                    rect.anchoredPosition = Vector2.zero;
                }, 0.1f);
            }
        }
        else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            float scrollH = rect.sizeDelta.y;
            float screenH = scrollRect.GetComponent<RectTransform>().rect.height;
            Debug.Log("scrollH: " + scrollH);
            Debug.Log("screenH: " + screenH);
            if (scrollH < screenH)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, screenH);
                ScheduleManager.Schedule(() =>
                {
                    rect.anchoredPosition = Vector2.zero;
                }, 0.1f);
            }
        }
    }

    /// <summary>
    /// Moves the content back to its start edge. If the content fits inside the viewport, nothing
    /// more happens. Otherwise the screen is locked and, through ScheduleManager with zero delay,
    /// unlocked before ScrollRectHelper scrolls it.
    /// </summary>
    private void ScrollToView()
    {
        RectTransform rect = itemsParent.GetComponent<RectTransform>();
        if (scrollRect.GetComponent<ScrollRect>().horizontal)
        {
            rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
            
            RectTransform pRect = itemsParent.GetComponent<RectTransform>();
            float scrollW = pRect.sizeDelta.x;
            float screenW = scrollRect.GetComponent<RectTransform>().rect.width;
            Debug.Log("srollW: " + scrollW);
            Debug.Log("screenW: " + screenW);
            if (scrollW < screenW)
            {
                return;
            }
        } else if (scrollRect.GetComponent<ScrollRect>().vertical)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, 0);

            RectTransform pRect = itemsParent.GetComponent<RectTransform>();
            float scrollH = pRect.sizeDelta.y;
            float screenH = scrollRect.GetComponent<RectTransform>().rect.height;
            Debug.Log("srollH: " + scrollH);
            Debug.Log("screenH: " + screenH);
            if (scrollH < screenH)
            {
                return;
            }
        } 

        UIManager.instance.LockScreen(-1f);
        ScheduleManager.Schedule(() =>
        {
            UIManager.instance.UnlockScreen();
            ScrollRectHelper.instance.ScrollToView(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>());
        }, 0f);
    }

    /// <summary>
    /// Subclasses name the resource folder; null makes GetIconSprite return null, so InitItems
    /// builds no rows.
    /// </summary>
    protected virtual string GetLevelFolderName()
    {
        return null;
    }

    protected virtual Sprite GetIconSprite(int idx)
    {
        string level = GetLevelFolderName();
        if (level == null)
        {
            return null;
        }
        // For example, folder "Lv" and piece "head" give "Lv/UI/Splicing/head".
        string path = level + "/UI/Splicing/" + bodyDepartment[idx];
        return Resources.Load<Sprite>(path);
    }

    protected virtual Sprite GetPuzzleSprite(int idx)
    {
        string level = GetLevelFolderName();
        // The full-size image used while dragging, loaded from the folder's Image/Splicing path
        // rather than UI/Splicing.
        string path = level + "/Image/Splicing/" + bodyDepartment[idx];
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// Determines whether fully visible the specified subRect rect.
    /// </summary>
    /// <returns><c>true</c> if fully visible the specified subRect rect; otherwise, <c>false</c>.</returns>
    /// <param name="subRect">Sub rect.</param>
    
    private bool FullVisible(Transform subRect, Transform rect)
    {
        bool fullVisible = false;
        Vector3[] subCorners = new Vector3[4];
        Vector3[] rectCorners = new Vector3[4];
        subRect.GetComponent<RectTransform>().GetWorldCorners(subCorners);
        rect.GetComponent<RectTransform>().GetWorldCorners(rectCorners);

        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order.
        // Indices 0 and 2 are therefore the left and right edges, and only horizontal containment
        // is tested, with 0.2 units of slack on each side.
        if (subCorners[0].x > (rectCorners[0].x - 0.2f) && subCorners[2].x < (rectCorners[2].x + 0.2f))
        {
            fullVisible = true;
        }

        return fullVisible;
    }

    /// <summary>
    /// Scroll listener added in Awake; it keeps the latest normalized scroll position in lastPos.
    /// </summary>
    public void OnScrollRect(Vector2 v2)
    {
        if (Mathf.Abs(lastPos.x - v2.x)< 0.05f)
        {
            lastPos = Vector2.zero;
        }
        lastPos = v2;
        if(selectedItem != null && FullVisible(selectedItem, scrollRect))
        {
        }
    }

    private void OnClickItem(Transform clickedItem)
    {
    }

    /// <summary>
    /// Page index used by the page buttons; it starts at 0.
    /// </summary>
    private int page = 0;
    public void OnNextPageBtnClick(Button button)
    {
        AudioPlayer.Instance.PlaySound("button", 1f, 0f);

        // Advances only while page is below the total piece count minus 4; for example, with 10
        // names it stops at 6.
        if (page < bodyDepartment.Count - 4)
        {
            page++;
            ScrollRect scroll = scrollRect.GetComponent<ScrollRect>();
            GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
            ScrollRectHelper.instance.ScrollToPage(scroll, grid, page);
        }
    }

    public void OnPrePageBtnClick(Button button)
    {
        AudioPlayer.Instance.PlaySound("button", 1f, 0f);

        ScrollRect scroll = scrollRect.GetComponent<ScrollRect>();
        // Never goes below page 0.
        if (page > 0)
        {
            page--;
            GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
            ScrollRectHelper.instance.ScrollToPage(scroll, grid, page);
        }
    }
}
