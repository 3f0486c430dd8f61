using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Runs the insulin step, where red blood cells drift along DOTween paths and are pulled into fat
/// cells that have been opened. Start builds pools of 40 red blood cells and 3 insulin clones, then
/// activates them one at a time on schedules. OnTriggerEventEnter queues a fat cell when an object
/// enters its trigger, and OnUpdate sends passing cells into the first queued one. Every ten cells
/// close that fat cell and turn the indicator, and when the queue is empty after a turn, onStepEnd
/// reports this transform.
/// </summary>
public class Insulin : MonoBehaviour {

    //-----------------------------------

    public Transform[] redBloodCellPrefab;

    public Transform insulinPrefab;

    public Transform[] fatCells;
    //-----------------------------------

    private List<Transform> activeFatCells;

    private List<Transform> redBloodCells;

    private List<Transform> insulins;

    /// <summary>
    /// Count of pooled clones already activated, which is also the index of the next one to switch
    /// on.
    /// </summary>
    private int activedRedBloodCellNumber;
    private int activedInsulinNumber;

    private UnityAction actActiveRedBloodCell;
    private UnityAction actActiveInsulin;

    private Transform indicator;

    public UnityAction<Transform> onStepEnd = null;

    //-----------------------------------
 
    // Use this for initialization
    void Start()
    {
        indicator = transform.Find("indicator");
        // The indicator starts with a half turn back, and each closed fat cell adds 60 degrees, so
        // three closes would bring it back to its starting angle.
        indicator.DORotate(new Vector3(0, 0, -180f), 1f).SetRelative();

        EventUtil.Instance().AddTriggerEvent(fatCells, Level.eInChild, OnTriggerEventEnter, null, null);

        redBloodCells = new List<Transform>();
        insulins = new List<Transform>();

        activeFatCells = new List<Transform>();

        for(int i = 0; i < 40; ++i)
        {
            //---------------------------------
            int index = i % 2;

            Transform clone = Instantiate(redBloodCellPrefab[index].gameObject).transform;
            redBloodCells.Add(clone);
            clone.name = "RedBloodCell" + (i + 1);
            clone.GetComponent<DOTweenPath>().duration = Random.Range(5f, 10f);
            // Clones start as siblings of their prefab, at the prefab's position.
            clone.parent = redBloodCellPrefab[index].parent;
            clone.position = redBloodCellPrefab[index].position;
        }

        // Switches on the next pooled cell; after the last one the lambda removes its own
        // schedule, so each clone is activated once, in list order.
        actActiveRedBloodCell = () =>
        {
            redBloodCells[activedRedBloodCellNumber].gameObject.SetActive(true);
            activedRedBloodCellNumber++;
            if (activedRedBloodCellNumber >= redBloodCells.Count)
            {
                ScheduleManager.UnSchedule(actActiveRedBloodCell);
            }
        };

        ScheduleManager.Schedule(actActiveRedBloodCell, 1f, true, 1f);

        //---------------------------------

        for (int i = 0; i < 3; ++i)
        {
            Transform clone = Instantiate(insulinPrefab.gameObject).transform;
            insulins.Add(clone);

            // Insulin clones share a fixed 10 second path, unlike the random 5 to 10 seconds given
            // to red blood cells.
            clone.GetComponent<DOTweenPath>().duration = 10f;
            clone.parent = insulinPrefab.parent;
            clone.position = insulinPrefab.position;
        }

        actActiveInsulin = () =>
        {
            insulins[activedInsulinNumber].gameObject.SetActive(true);
            activedInsulinNumber++;
            if (activedInsulinNumber >= insulins.Count)
            {
                ScheduleManager.UnSchedule(actActiveInsulin);
            }
        };

        ScheduleManager.Schedule(actActiveInsulin, 1f, true, 2f);

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private int redBloodCellCount;

    /// <summary>
    /// Called per red blood cell; a cell is caught only while a fat cell is open.
    /// </summary>
    public void OnUpdate(Transform tf)
    {
        // The catch test compares only x: a cell is taken when it is less than one unit left of
        // the open fat cell or anywhere to its right.
        if (activeFatCells.Count > 0 && activeFatCells[0].position.x - tf.position.x < 1f)
        {
            // Killing the cell's tweens stops its path so the move below controls it.
            tf.DOKill(false);
            redBloodCellCount++;
            // x comes from the current random state; the generator is then reseeded from the
            // clock's milliseconds times ten, and y comes from that new state.
            float x = Random.Range(-0.3f, 0.3f);
            int seed = System.DateTime.Now.Millisecond * 10;
            Random.InitState(seed);
            float y = Random.Range(-0.3f, 0.3f);

            Vector3 position = activeFatCells[0].Find("center").position + new Vector3(x, y, 0);
            tf.DOMove(position, 1f).OnComplete(() =>
                {
                    // The first move that finishes once ten or more cells have been caught closes
                    // the fat cell and resets the count.
                    if (redBloodCellCount >= 10)
                    {
                        activeFatCells[0].Find("door").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level9/Insulin/2/FatCell_door2");
                        activeFatCells[0].transform.DOScale(1.1f, 1f);
                        redBloodCellCount = 0;

                        // Dequeuing lets later cells flow into the next opened fat cell.
                        activeFatCells.RemoveAt(0);

                        indicator.DORotate(new Vector3(0, 0, 60f), 1f).SetRelative().OnComplete(() =>
                            {
                                // The step ends only if no other fat cell has been opened by the
                                // time the turn finishes.
                                if (activeFatCells.Count <= 0)
                                {
                                    if (onStepEnd != null)
                                    {
                                        onStepEnd(transform);
                                    }
                                }
                            });
                    }
                });
            // This runs before the move finishes, while index 0 is still the target, and draws the
            // cell just above that fat cell.
            tf.GetComponent<SpriteRenderer>().sortingOrder = activeFatCells[0].GetComponent<SpriteRenderer>().sortingOrder + 1;
        }
    }

    public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter : ");
        te.GetComponent<SpriteRenderer>().enabled = true;
        // The entering object is hidden, and the fat cell joins the queue with its door sprite
        // swapped.
        other.gameObject.SetActive(false);
        activeFatCells.Add(te.transform.parent);
        te.transform.parent.Find("door").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level9/Insulin/2/FatCell_door1");
    }
}
