using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class FindSameBase : MonoBehaviour
{
    readonly List<string> allIconNames = new List<string>()
    {
    "AdrenalGland",
    "anus",
    "artery",
    "bicebrachii",
    "bladder",
    "bonemarrow",
    "brain",
    "deltoid",
    "diaphragm",
    "ear",
    "epityphlon",
    "eyes",
    "fibula",
    "foot",
    "gallbladder",
    "hand",
    "heart",
    "hipbones",
    "kidney",
    "largeintestine",
    "liver",
    "lunglobe1",
    "lunglobe2",
    "lymph",
    "mouth",
    "musculusgastrocnemius",
    "nose",
    "palatinetonsil",
    "pancreas",
    "pectorales",
    "PituitaryGland",
    "quadricepsfemoris",
    "rectusabdominis",
    "rib",
    "samallintestine",
    "skull",
    "spine",
    "spleen",
    "stomach",
    "thighbone",
    "thymus",
    "ThymusGland",
    "ThyroidGland",
    "tibia",
    "vein2",
    "weasand"
    };
    List<string> iconNames;
    const int maxIconNumber = 30;
    List<Transform> displayItems = new List<Transform>();
    string findIconName;
    int matchNumber;
    Transform leftIcon;
    Transform rightIcon;
    void Start()
    {
        iconNames = GetIconNames();
        ShowIcons();
        float topOffset = 0;
#if UNITY_STANDALONE
        topOffset = 100;
#endif
        GameObject.Find("Canvas/Buttons").GetComponent<RectTransform>().offsetMax = new Vector2(0, -topOffset);
        GameObject.Find("Canvas/UI").GetComponent<RectTransform>().offsetMax = new Vector2(0, -topOffset);
    }
    void Update()
    {

    }
    void OnEnable()
    {
        GameObject bg = GameObject.Find("bg");
        bg.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/bgFindSame");
        bg.transform.position = new Vector3(0, 0, 0);
    }
    private  IEnumerator DisplayIcons()
    {
        yield return new WaitForEndOfFrame();
        AudioPlayer.Instance.PlaySound("cards_out");
        float displayTime = 0.2f;
        for (int i = 0; i < displayItems.Count; i++)
        {
            float deltaTime = UnityEngine.Random.Range(0f, 0.1f);
            float deltaPos = 1;
            float deltaPos2 = 3;
            yield return new WaitForSeconds(deltaTime);
            var item = displayItems[i];
            item.gameObject.SetActive(true);
            var pos = item.position;
            item.position += new Vector3(UnityEngine.Random.Range(-deltaPos, deltaPos), UnityEngine.Random.Range(-deltaPos, deltaPos), 0);
            var pos2 = new Vector3(UnityEngine.Random.Range(-deltaPos2, deltaPos2), UnityEngine.Random.Range(-deltaPos2, deltaPos2), 0);
            var sequence = DOTween.Sequence();
            sequence.Append(item.DOMove(pos2, displayTime));
            sequence.Append(item.DOMove(pos, 0.1f));
            var sr = item.GetComponentsInChildren<SpriteRenderer>();
            for (var o = 0; o < sr.Length; o++)
            {
                sr[o].DOFade(1, displayTime);
            }
            item.DOScale(1, displayTime);
            item.gameObject.SetActive(true);
        }
    }


    private void ShowIcons()
    {
        displayItems.Clear();
        iconNames.AddRange(iconNames);
        string findName = iconNames[0];
        //打乱顺序
        iconNames = MathUtil.RandomSort(iconNames);
        var panel = transform.Find("FindSamePanel");
        var findItems = new List<Transform>();
        foreach (Transform findItem in panel)
        {
            findItem.gameObject.SetActive(false);
            findItem.localScale = Vector3.one;
            findItem.GetComponent<SpriteTouch>().enabled = true;
            findItems.Add(findItem);
            findItem.GetComponent<SpriteTouch>().onClick.AddListener(() =>
            {
                OnSingleTouch(findItem.GetComponent<SpriteTouch>());
            });
        }
        List<Transform> hintItems = new List<Transform>();
        for (int i = 0; i < iconNames.Count; i++)
        {
            var icnName = iconNames[i];
            int index = UnityEngine.Random.Range(0, findItems.Count);
            Transform item = findItems[index];
            findItems.Remove(item);
            item.gameObject.SetActive(true);
            item.localScale = Vector3.one;
            var sr = item.GetComponent<SpriteRenderer>();
            sr.sprite = Resources.Load<Sprite>("FindSame/" + icnName);
            sr.sortingOrder = 101 + i;
            item.name = icnName;
            displayItems.Add(item);
            float s = UnityEngine.Random.Range(5f, 8f);
            item.localScale = new Vector3(s, s, 1);
            var sr2 = item.GetComponentsInChildren<SpriteRenderer>();
            for (var o = 0; o < sr2.Length; o++)
            {
                sr2[o].DOFade(0, 0);
            }
            item.gameObject.SetActive(false);
            if (icnName == findName)
            {
                hintItems.Add(item);
            }
        }
        ScheduleManager.Schedule(() =>
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine(DisplayIcons());
            }
        }, 0.1f, false, 1);
        int hintNumber = PlayerPrefs.GetInt("HintFindSameTimes");
        if (hintNumber < 3)
        {
            hintNumber++;
            PlayerPrefs.SetInt("HintFindSameTimes", hintNumber);
            ScheduleManager.Schedule(() =>
            {
                for (int i = 0; i < hintItems.Count; i++)
                {
                    var hintItem = hintItems[i];
                    var sequence = DOTween.Sequence();
                    sequence.Append(hintItem.DOShakeRotation(2, 45, 5, 45));
                    sequence.AppendInterval(2);
                    sequence.SetLoops(-1);
                }
            }, 2f, false);
        }
    }
    protected virtual List<string> GetIconNames()
    {
        return null;
    }
    void CheckMatch()
    {
        if (leftIcon.name == rightIcon.name)
        {
            leftIcon.DOKill(false);
            rightIcon.DOKill(false);
            AudioPlayer.Instance.PlayVoice(leftIcon.name);
            leftIcon.GetComponent<SpriteTouch>().enabled = false;
            rightIcon.GetComponent<SpriteTouch>().enabled = false;
            UIManager.instance.ShowParticle3D(leftIcon.transform, Vector3.zero, "Particals/star/Prefab/Sparkleyellow1");
            UIManager.instance.ShowParticle3D(rightIcon.transform, Vector3.zero, "Particals/star/Prefab/Sparkleyellow1");
            leftIcon.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
            rightIcon.GetComponent<SpriteRenderer>().DOFade(0, 0.5f).OnComplete(() => {
                leftIcon = null;
                rightIcon = null;
                matchNumber++;
                if (matchNumber >= iconNames.Count / 2)
                {
                    GameObject game = GameObject.Find("Game");
                    game.SendMessage("LevelUp");
                }
            });
        }
        else
        {
            AudioPlayer.Instance.PlaySound("turnover");
            leftIcon.GetComponent<SpriteTouch>().enabled = false;
            rightIcon.GetComponent<SpriteTouch>().enabled = false;
            leftIcon.DOScale(Vector3.one, 0.5f);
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
        if (leftIcon != null && rightIcon != null)
        {
            return;
        }
        AudioPlayer.Instance.PlaySound("button");
        if (leftIcon == null)
        {
            leftIcon = st.transform;
            leftIcon.DOScale((Vector3.one * 1.1f), 0.5f).OnComplete(() =>
            {
                
            });
        }
        else if(rightIcon == null && st.transform != leftIcon)
        {
            rightIcon = st.transform;
            rightIcon.DOScale((Vector3.one * 1.1f), 0.5f).OnComplete(() =>
            {
                CheckMatch();
            });
        }
    }
    
}
