/*
 * Rating prompt. Yes opens a parental gate under the prompt's parent and subscribes to its answer
 * events. A refusal destroys only the gate and leaves the prompt open for another try. Both
 * handlers unsubscribe before destroying the gate, so the handlers never keep a reference to a
 * destroyed gate.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EvaluteCon : MonoBehaviour

{
    #region 定义全局变量
    /// <summary>
    /// The gate opened by the latest Yes click; both handlers act on it.
    /// </summary>
    private ParentalGate parentalGate;
    #endregion

    #region Unity自带方法
    void Start()
    {

    }

    #endregion

    #region 自定义方法
    public void YesBtnClcik(Button button)
    {
        AudioPlayer.Instance.PlaySound("button1", 1, 0);
         parentalGate = UIManager.instance.ShowParentalGate(transform.parent);
        // Each Yes click opens a new gate with its own subscriptions, which are removed once that
        // gate is answered.
        parentalGate.onParentAgree += OnParentAgree;
        parentalGate.onParentNotAgree += OnParentNotAgree;
    }

    public void QuitBtnClcik(Button button)
    {
        AudioPlayer.Instance.PlaySound("button1", 1, 0);
        Destroy(gameObject);
    }

    /// <summary>
    /// On agreement, opens the rating flow and stores that the game was rated, then destroys both the gate and this prompt.
    /// </summary>
    private void OnParentAgree()
    {
        AnalyAdapter.getInstance().rateus();
        GameData.instance.SetEvaluteEnd();
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
        Destroy(gameObject);

    }
    /// <summary>
    /// Refusing keeps this prompt, so Yes can be pressed again.
    /// </summary>
    private void OnParentNotAgree()
    {
        parentalGate.onParentAgree -= OnParentAgree;
        parentalGate.onParentNotAgree -= OnParentNotAgree;
        Destroy(parentalGate.gameObject);
    }
        #endregion
}
