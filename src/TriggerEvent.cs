/*
 * Forwards this object's 2D trigger enter, stay and exit callbacks to the assignable delegates,
 * passing itself and the other collider. Each delegate is optional, and the enter callback also
 * logs the collider's name.
 */
using UnityEngine;

public class TriggerEvent : MonoBehaviour
{
    public UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEnter2D;
    public UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerStay2D;
    public UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerExit2D;
    // Use this for initialization
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        Debug.Log("OnTriggerEnter2D: " + collider.name);
        if (onTriggerEnter2D != null)
            onTriggerEnter2D(this, collider);
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (onTriggerExit2D != null)
            onTriggerExit2D(this, collider);
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (onTriggerStay2D != null)
            onTriggerStay2D(this, collider);
    }
}
