/*
 * Runs an emoji-to-thing matching game. Start shuffles both icon lists. Each emoji icon gets its
 * sprite and name from emojiNames. Each thing icon gets a sprite from thingNames but the emoji
 * name at the same index, so a pair matches when the names are equal. OnSingleTouch keeps one pick
 * per side and grows it, and each grow tween ends in CheckMatch.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Mood : MonoBehaviour
{
    public List<Transform> emojiIcon = new List<Transform>();

    public List<Transform> thingIcon = new List<Transform>();

    public List<string> emojiNames = new List<string>();

    public List<string> thingNames = new List<string>();

    public Transform statBar;

    public UnityAction<Transform> onGameEnd;

    int matchNumber = 0;

    Transform leftIcon;
    Transform rightIcon;

    // Use this for initialization
    void Start()
    {
        // The seed changes with the current millisecond; for example, 250 ms gives 251536.
        // RandomSort empties the list passed in, which is why the result is assigned back.
        emojiIcon = RandomSort(emojiIcon, 1536 + System.DateTime.Now.Millisecond * 1000);

        for (int i = 0; i < emojiIcon.Count; i++)
        {
            emojiIcon[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level7/mood/" + emojiNames[i]);
            emojiIcon[i].name = emojiNames[i];
        }

        thingIcon = RandomSort(thingIcon, 1024 + System.DateTime.Now.Millisecond * 1000 * 3);

        for (int i = 0; i < thingIcon.Count; i++)
        {

            thingIcon[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level7/mood/" + thingNames[i]);
            // Position i pairs thingNames[i] with emojiNames[i], so both name lists need at least
            // as many entries as there are icons.
            thingIcon[i].name = emojiNames[i];

        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void CheckMatch()
    {
        // A match is judged only when one icon from each side is selected.
        // Both picks' grow tweens call this; a pair already being judged has its touches off.
        if (leftIcon == null || rightIcon == null || !leftIcon.GetComponent<SpriteTouch>().enabled)
            return;

        // Equal names mean this thing icon was named after this emoji when Start ran.
        if (leftIcon.name == rightIcon.name)
        {
            AudioPlayer.Instance.PlaySound("rightpuzzle", 1, 0);
            leftIcon.GetComponent<SpriteTouch>().enabled = false;
            rightIcon.GetComponent<SpriteTouch>().enabled = false;
            //UI动画效果
            leftIcon.DOScale(Vector3.zero, 0.5f);
            //匹配正确
            rightIcon.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
            {

                // Clearing both picks lets OnSingleTouch accept new ones, while matched icons stay
                // shrunk with their touches off.
                leftIcon = null;
                rightIcon = null;
                matchNumber++;
                // There is one count per matched pair. With four emoji icons, Stat2 appears and
                // onGameEnd is scheduled with a delay of 1 once the fourth pair has shrunk.
                if (matchNumber >= emojiIcon.Count)
                {
                    statBar.Find("Stat2").gameObject.SetActive(true);
                    ScheduleManager.Schedule(() =>
                    {
                        onGameEnd(this.transform);
                    }, 1);
                }
            });

        }
        else//匹配不正确
        {
            AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1, 0);
            // Touches stay off while the wrong pair scales back, and the tween callback turns them
            // on again.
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
        if (emojiIcon.Contains(st.transform))
        {
            // Picking another emoji replaces the earlier left pick, which shrinks back to normal
            // size.
            if (leftIcon != null)
                leftIcon.DOScale(Vector3.one, 0.5f);
            leftIcon = st.transform;
            leftIcon.DOScale(1.1f, 0.5f).OnComplete(() =>
            {


                CheckMatch();
            });
            //触感情感图标           

        }
        else if (thingIcon.Contains(st.transform))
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
    /// Fills a new list by repeatedly taking a random remaining item, using the global
    /// UnityEngine.Random state seeded here. The input list ends up empty.
    /// </summary>
    List<T> RandomSort<T>(List<T> list, int seed = 1000)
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
