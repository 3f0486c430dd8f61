/*
 * Turns Unity animation events into EventData and passes them to onDragonBoneEvent subscribers; an
 * animation event reaches OnAnimEvent by naming it as its function, and the event's string
 * parameter is split on '$' into name, string parameter and sound.
 */
using System;
using UnityEngine;

namespace Bones2D
{
	[Serializable]
	public class EventData
	{
		public string eventName;
		public string stringParam;
		public int intParam;
		public float floatParam;
		public string sound;
	}

	/// <summary>
	/// Attach this to the same gameobject with Animator component,
	/// listen to onDragonBoneEvent to receive animation events.
	/// </summary>
	[DisallowMultipleComponent]
	public class AnimEvent : MonoBehaviour
	{
		public event Action<EventData> onDragonBoneEvent;

		public void OnAnimEvent (AnimationEvent evt)
		{
			// Nothing is built when no one listens.
			if (onDragonBoneEvent != null) {
				EventData data = new EventData ();

				if (!string.IsNullOrEmpty(evt.stringParameter) && evt.stringParameter.Length > 0) {
					// Example: "hit$left$punch" gives eventName "hit", stringParam "left", sound
					// "punch"; a missing or empty part leaves that field null.
					string[] strs = evt.stringParameter.Split ('$');
					data.eventName = strs [0];
					if (strs.Length > 1 && !string.IsNullOrEmpty(strs [1])) {
						data.stringParam = strs [1];
					}
					if (strs.Length > 2 && !string.IsNullOrEmpty(strs [2])) {
						data.sound = strs [2];
					}
				}
										    					
				data.intParam = evt.intParameter;
				data.floatParam = evt.floatParameter;

				onDragonBoneEvent (data);
			}
		}
	}
}
