/*
 * Runs the home scene, where the player picks a boy or girl. Start fetches IAP info, subscribes
 * OnAnimationEnd to the animation-end events of both characters, plays music and gives the boy a
 * yellow skin. Tapping a character turns off both characters' touch, stores its sex in GameData
 * and plays its wave animation at double speed. When the wave matching the stored sex ends,
 * ColorSelect loads.
 */
using UnityEngine;
using Bones2D;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class Home : MonoBehaviour
{
    public Transform popupCanvas;
	public Transform boy;
	public Transform girl;

    void Start()
    {
        IapManager.instance.GetIAPInfo();

        AnimationEventUtil boyAniUtil = boy.GetComponentInChildren<AnimationEventUtil>();
        boyAniUtil.onAnimationEnd += OnAnimationEnd;

        AnimationEventUtil girlAniUtil = girl.GetComponentInChildren<AnimationEventUtil>();

        girlAniUtil.onAnimationEnd += OnAnimationEnd;

        Particle2DSystem ps = null;

        AudioPlayer.Instance.PlayBgMusic("bgm_ui");
		boy.GetComponentInChildren<SexAndSkinSelect>().ChangeSkin(SkinColour.eYello, Sex.eBoy);
    }

    void Update()
    {
    }

	void ChangeCloth()
	{
	}

	public void OnSpriteTouchClick(SpriteTouch st)
	{
        // Both characters stop taking touches, so only the first tap picks a sex.
        boy.GetComponent<SpriteTouch>().enabled = false;
        girl.GetComponent<SpriteTouch>().enabled = false;

        if (st.transform == boy)
        {
            GameData.instance.sex = Sex.eBoy;
            boy.Find("Armature").GetComponent<Armature>().animator.speed = 2;
            boy.Find("Armature").GetComponent<Armature>().animator.Play("wave_boy");
        }
        else if (st.transform == girl)
        {
            GameData.instance.sex = Sex.eGirl;
            girl.Find("Armature").GetComponent<Armature>().animator.speed = 2;
            girl.Find("Armature").GetComponent<Armature>().animator.Play("wave_yel_girl");
        }
    }

    public void OnAnimationEnd(AnimationEvent ae)
    {
        Debug.Log("OnAnimationEnd: "+ae.stringParameter);

        // Both characters report here; the scene changes only when the ending animation is the
        // wave for the chosen sex.
        switch (GameData.instance.sex)
        {
            case Sex.eBoy:
                if (ae.stringParameter == "wave_boy")
                {
                    SceneManager.LoadScene("ColorSelect");
                }
                break;
            case Sex.eGirl:
                if (ae.stringParameter == "wave_yel_girl")
                {
                    SceneManager.LoadScene("ColorSelect");
                }
                break;
            default:
                break;
        }
    }

    public void OnClickBtnShop(Button button)
    {
        AudioPlayer.Instance.PlaySound("button");
        UIManager.instance.ShowMainStoreUI(popupCanvas);
    }

    public void OnClickBtnParents(Button button)
    {
        // Plays the button sound and does nothing more.
        AudioPlayer.Instance.PlaySound("button");
    }
}
