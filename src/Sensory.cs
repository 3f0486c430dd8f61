/*
 * Matches organ icons to feel icons in the same way as Mood. Start shuffles both lists and names
 * each organ icon from organNames. For five categories, feel icon i is named organNames[i] and
 * shows a random picture from that category. OnSingleTouch keeps one pick per side, and each
 * pick's grow tween calls CheckMatch. When every organ is matched, Stat1 appears and onStepEnd is
 * raised without delay.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class Sensory : MonoBehaviour
{
    public List<Transform> organIcon = new List<Transform>();

    public List<Transform> feelIcon = new List<Transform>();

    public List<string> organNames = new List<string>();

    public List<string> visionNames = new List<string>();
    public List<string> olfactoryNames = new List<string>();
    public List<string> hearingNames = new List<string>();
    public List<string> tasteNames = new List<string>();
    public List<string> tactileNames = new List<string>();



    public Transform statBar;

    public UnityAction<Transform> onStepEnd;


    int matchNumber = 0;

    Transform leftIcon;
    Transform rightIcon;

    // Use this for initialization
    void Start()
    {
        // For example, 250 ms gives a seed of 251526. RandomSort empties the list passed in, which
        // is why the result is assigned back.
        organIcon = RandomSort(organIcon, 1526 + System.DateTime.Now.Millisecond * 1000);

        for (int i = 0; i < organIcon.Count; i++)
        {
            organIcon[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level7/sensory/" + organNames[i]);
            organIcon[i].name = organNames[i];
        }


        feelIcon = RandomSort(feelIcon, 8836 + System.DateTime.Now.Millisecond * 1000 * 2);
        // The order vision, hearing, olfactory, taste, tactile must line up with organNames,
        // because feel icon i takes organNames[i] as the name CheckMatch compares. Only five feel
        // icons are filled, so feelIcon needs at least five entries.
        List<List<string>> namesList = new List<List<string>>() { visionNames, hearingNames, olfactoryNames, tasteNames, tactileNames };
        for (int i = 0; i < namesList.Count; i++)
        {
            feelIcon[i].name = organNames[i];
            List<string> oneFeelNames = namesList[i];
            int len = oneFeelNames.Count;
            // Integer Random.Range excludes its upper bound, so for three names idx is 1 to 3 and
            // the index below is 0 to 2. Each category needs at least one name, and the draw
            // follows the seed that RandomSort set.
            int idx = UnityEngine.Random.Range(1, len + 1);

            feelIcon[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level7/sensory/" + oneFeelNames[idx - 1]);
        }


    }

    // Update is called once per frame
    void Update()
    {

    }

    void CheckMatch()
    {
        // Both picks' grow tweens call this; a pair already being judged has its touches off.
        if (leftIcon == null || rightIcon == null || !leftIcon.GetComponent<SpriteTouch>().enabled)
            return;

        // Equal names mean this feel icon was named after this organ.
        if (leftIcon.name == rightIcon.name)
        {
            AudioPlayer.Instance.PlaySound("rightpuzzle", 1, 0);
            leftIcon.GetComponent<SpriteTouch>().enabled =false;
            rightIcon.GetComponent<SpriteTouch>().enabled = false;
            //UI动画效果
            leftIcon.DOScale(Vector3.zero, 0.5f);
            //匹配正确
            rightIcon.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
            {

                // Clearing the picks lets OnSingleTouch accept new ones, while matched icons stay
                // shrunk with their touches off.
                leftIcon = null;
                rightIcon = null;
                matchNumber++;
                // There is one count per pair, so five organ icons need five matches before Stat1
                // and onStepEnd.
                if (matchNumber >= organIcon.Count)
                {
                    statBar.Find("Stat1").gameObject.SetActive(true);
                    onStepEnd(this.transform);
                }
            });

        }
        else//匹配不正确
        {
            AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1, 0);
            // Touches stay off while the wrong pair scales back and come back on in the callback.
            leftIcon.GetComponent<SpriteTouch>().enabled = false;
            rightIcon.GetComponent<SpriteTouch>().enabled = false;
            //UI动画效果
            leftIcon.DOScale(Vector3.one, 0.5f);
            //图标恢复原大小，可继续选择
            rightIcon.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                leftIcon.GetComponent<SpriteTouch>().enabled = true;
                rightIcon.GetComponent<SpriteTouch>().enabled = true;
                leftIcon = null;
                rightIcon = null;

            });

        }
    }

    public void OnSingleTouch(SpriteTouch st)
    {
        //上一个操作还没有结束 返回
        if (leftIcon != null && rightIcon != null)
            return;

        AudioPlayer.Instance.PlaySound("button", 1, 0);
        if (organIcon.Contains(st.transform))
        {
            // Picking another organ replaces the earlier left pick, which shrinks back.
            if (leftIcon != null)
                leftIcon.DOScale(Vector3.one, 0.5f);
            leftIcon = st.transform;
            leftIcon.DOScale(1.1f, 0.5f).OnComplete(() =>
            {


                CheckMatch();
            });
            //触感器官图标           

        }
        else if (feelIcon.Contains(st.transform))
        {
            //触感描述图标
            rightIcon = st.transform;
            rightIcon.DOScale(1.1f, 0.5f).OnComplete(() =>
            {
                CheckMatch();
            });

        }

             
    }

    /// <summary>
    /// Seeds the global UnityEngine.Random, then moves a random remaining item into a new list on
    /// each pass, leaving the input list empty.
    /// </summary>
    List<T> RandomSort<T>(List<T> list,int seed=1000)
    {
        Debug.Log("DateTime.Now.Millisecond: " + System.DateTime.Now.Millisecond);
        UnityEngine.Random.seed = seed;
        var randomList = new List<T>();
        var count = list.Count;
        for (var i = 0; i < count; i++)
        {
            var randomIndex = UnityEngine.Random.Range(0, list.Count);
            randomList.Add(list[randomIndex]);
            list.RemoveAt(randomIndex);


        }
        return randomList;
    }


}
