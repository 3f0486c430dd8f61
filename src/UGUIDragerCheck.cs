/*
 * Relays hover events. OnHover records each collider and calls onHover with the collider's object,
 * this object and the collider's name. OnHoverOut calls onHoverOut for every recorded collider and
 * then clears the list, so colliders pile up across OnHover calls until the next hover-out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UGUIDragerCheck : MonoBehaviour {
    public UnityAction<GameObject, GameObject, string> onHover;
    public UnityAction<GameObject, GameObject, string> onHoverOut;
	private List<Collider2D> m_Current;
	// Use this for initialization
	void Start () {
		m_Current = new List<Collider2D>();
	}

    /// <summary>
    /// Clears the delegates so this object no longer keeps references to its listeners.
    /// </summary>
    void OnDestroy() {
        onHover = null;
        onHoverOut = null;
    }

    void OnHover(Collider2D[] cols) {
		for (int i = 0; i < cols.Length; i++) {
			m_Current.Add(cols[i]);
            if (gameObject != null) {

                print("Hover: "+ cols[0].gameObject.name);
				Debug.Log("Body department img: " + gameObject.name);
    			if(onHover != null)
    				onHover(cols[i].gameObject, gameObject, cols[i].gameObject.name);
            }
		}
	}

	void OnHoverOut() {
		for (int i = 0; i < m_Current.Count; i++) {
			if(onHoverOut != null && m_Current != null)
				onHoverOut(m_Current[i].gameObject, this.gameObject, m_Current[i].gameObject.name);
		}
		m_Current.Clear();
	}
}
