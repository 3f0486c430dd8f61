/*
 * Keeps a Bones2D armature's slots blanked whenever the object wakes or is re-enabled. At Start it
 * appends an animation event at the end of every clip of each child armature's animator
 * controller. Unity dispatches that event by function name to OnAnimationEnd, which forwards it to
 * the onAnimationEnd callback. Subscribers learn which clip finished from the event's string
 * parameter.
 */
using UnityEngine;

public class AnimationEventUtil : MonoBehaviour {
	/// <summary>
	/// When false, Show1stFrame runs on Awake and on every OnEnable; when true the armature's slots
	/// are left as they are.
	/// </summary>
	public bool showNormalFrame = false;
	/// <summary>
	/// Added to each clip's length to place the end event: a 2.0 s clip with 0.1 here gets its
	/// event at 2.1 s.
	/// </summary>
	public float animationLenthDelta = 0.0f;
	
	public UnityEngine.Events.UnityAction<UnityEngine.AnimationEvent> onAnimationEnd;

	void Awake() {
		Show1stFrame ();
	}

	protected void OnEnable() {
		Show1stFrame ();
	}

	void Start () {
		AddAnimationEndEvents();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void Show1stFrame() {
		if( !showNormalFrame ) {
			Bones2D.Armature armature = GetComponentInChildren<Bones2D.Armature>();
			Transform slots = armature.transform.Find("slots");
			foreach( Transform slot in slots ) {
				Bones2D.Slot sl = slot.GetComponent<Bones2D.Slot>();
				if( sl.name == "white" )
					continue;
				// Every child of the armature's "slots" transform gets displayIndex -1, except the
				// one named "white".
				sl.displayIndex = -1;
			}
		}
	}

	/// <summary>
	/// An armature with no animator or an empty clip list is skipped. Clips are assets shared by every
	/// instance, so a clip that already has this end event is left as it is.
	/// </summary>
	void AddAnimationEndEvents() {
		Bones2D.Armature[] armatures = GetComponentsInChildren<Bones2D.Armature>();
		for( int i=0; i<armatures.Length; i++ ) {
			Animator animator = armatures[i].animator;
			if( null == animator || null == animator.runtimeAnimatorController )
				continue;
			RuntimeAnimatorController controller = animator.runtimeAnimatorController;
			AnimationClip[] clips = controller.animationClips;
			if( null == clips || clips.Length <= 0 )
				continue;

			foreach( AnimationClip clip in clips ) {
				if( null != clip && !HasEndEvent( clip ) ) {
					AnimationEvent evt = new AnimationEvent();
					evt.time = clip.length+animationLenthDelta;
					// Must match the OnAnimationEnd method name below, since Unity invokes
					// animation events by this string.
					evt.functionName = "OnAnimationEnd";
					// Carries the clip name through to onAnimationEnd subscribers.
					evt.stringParameter = clip.name;
					clip.AddEvent( evt );
				}
			}
		}
	}
	
	/// <summary>
	/// Same work as AddAnimationEndEvents, but for the first Armature found only, and it returns
	/// early if there is none.
	/// </summary>
	void AddAnimationEndEvent() {
		if( null == GetComponentInChildren<Bones2D.Armature>() )
			return;
		
		Animator animator = GetComponentInChildren<Bones2D.Armature>().animator;
		if( null == animator || null == animator.runtimeAnimatorController )
			return;
		RuntimeAnimatorController controller = animator.runtimeAnimatorController;
		AnimationClip[] clips = controller.animationClips;
		if( null == clips || clips.Length <= 0 )
			return;
		
		foreach( AnimationClip clip in clips ) {
			if( null != clip && !HasEndEvent( clip ) ) {
				AnimationEvent evt = new AnimationEvent();
				evt.time = clip.length+animationLenthDelta;
				evt.functionName = "OnAnimationEnd";
				evt.stringParameter = clip.name;
				clip.AddEvent( evt );
			}
		}
	}
	
	/// <summary>
	/// Matches on both name and time, so if animationLenthDelta changes after events were added, a
	/// clip looks unmarked and a second event is added at the new time.
	/// </summary>
	bool HasEndEvent( AnimationClip clip ) {
		return System.Array.Exists( clip.events, e => e.functionName == "OnAnimationEnd" && e.time == clip.length+animationLenthDelta );
	}
	
	void OnAnimationEnd( AnimationEvent ae ) {
		if( onAnimationEnd != null )
			onAnimationEnd.Invoke(ae);
	}
}
