/*
 * Plays the splash sequence and moves to the home scene. The move happens 3 s after start through
 * Invoke, and again after the logo fade that follows the star animation.
 */
using UnityEngine;
using Bones2D;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Default : MonoBehaviour
{
    public Armature armatureKola;
    public Animator starAnimator;
    public SpriteRenderer logo;
    public Transform star;
    public Transform pluginManagerAD;
    // Use this for initialization
    void Start()
    {
        Invoke("StartGame", 3);
    }

    // Update is called once per frame
    void Update()
    {

    }
    void StartGame()
    {
        GameData.instance.preScene = "Default";
        UIManager.instance.GoHomeScene();
    }
    public void OnAnimationEnd(AnimationEvent ae)
    {
        // "newAnimation" freezes the koala armature and starts the star. "Star" fades the logo in
        // over 2 s before calling StartGame.
        if (ae.stringParameter == "newAnimation")
        {
            armatureKola.animator.speed = 0;
            starAnimator.CrossFade("Star", 0.01f);
            AudioPlayer.Instance.PlaySound("startanimation");
        }
        else if (ae.stringParameter == "Star")
        {
            logo.DOFade(1, 2).OnComplete(()=> 
            {
                StartGame();
            });
        }
    }
}
