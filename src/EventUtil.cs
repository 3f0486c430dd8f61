/*
 * A lazily created helper wires callbacks onto SpriteDrag, UGUIDrag and TriggerEvent components,
 * and switches SpriteDrag and SpriteTouch on or off. Each Transform overload finds the component
 * through a private getter that searches the item itself, its parents or its children according to
 * Level. It skips items where none is found and hands the component to the component overload.
 * Drag callbacks are added with +=, so they stack, whereas trigger callbacks are assigned and
 * replace any earlier one. Null callbacks are skipped in both cases, and every bool method returns
 * true whatever it did.
 */
using UnityEngine;
using System;

public class EventUtil {
	/// <summary>
	/// Filled on the first Instance() call; because the constructor is public, code that uses new
	/// gets a separate object instead.
	/// </summary>
	protected static EventUtil instance=null;
	
	public EventUtil()
	{}
	
	public static EventUtil Instance()
	{
		if(instance==null)
		{
			instance=new EventUtil();
		}
		return instance;
	}

	//add event to dragItem
	public bool AddSpriteDragAction(SpriteDrag dragItem, System.Action<SpriteDrag> onPrevBeginDragAction = null,
	                                 System.Action<SpriteDrag> onBeginDragAction = null, 
	                                 System.Action<SpriteDrag> onDragAction = null,
	                                 System.Action<SpriteDrag> onEndDragAction = null) {
		// A null dragItem does nothing, yet the call still returns true, so the result does not
		// tell a caller whether anything was attached.
		if( dragItem != null ) {
			if( onPrevBeginDragAction != null ) {
				// Handlers accumulate: passing the same delegate twice makes it run twice per
				// event, and nothing in this class removes one.
				dragItem.OnPrevBeginDragAction += onPrevBeginDragAction;
			}
			if( onBeginDragAction != null ) {
				dragItem.OnBeginDragAction += onBeginDragAction;
			}
			
			if( onDragAction != null ) {
				dragItem.OnDragAction += onDragAction;
			}
			
			if( onEndDragAction != null ) {
				dragItem.OnEndDragAction += onEndDragAction;
			}
		}
		return true;
	}

	private SpriteDrag GetSpriteDrag( Transform dragItem, Level level = Level.eInSelf ) {
		SpriteDrag spriteDrag = null;
		// Unity's GetComponentInParent and GetComponentInChildren also check the item itself
		// first, so eInParent and eInChild find a component on the item too. Any Level outside the
		// three cases yields null.
		switch( level ) {
		case Level.eInSelf:
			spriteDrag = dragItem.GetComponent<SpriteDrag>();
			break;
		case Level.eInParent:
			spriteDrag = dragItem.GetComponentInParent<SpriteDrag>();
			break;
		case Level.eInChild:
			spriteDrag = dragItem.GetComponentInChildren<SpriteDrag>();
			break;
		default:
			break;
		}
		return spriteDrag;
	}
	
	/// <summary>
	/// Same search as GetSpriteDrag, for SpriteTouch; used only by the EnableSpriteTouch overloads.
	/// </summary>
	private SpriteTouch GetSpriteTouch( Transform touchItem, Level level = Level.eInSelf ) {
		SpriteTouch spriteTouch = null;
		switch( level ) {
		case Level.eInSelf:
			spriteTouch = touchItem.GetComponent<SpriteTouch>();
			break;
		case Level.eInParent:
			spriteTouch = touchItem.GetComponentInParent<SpriteTouch>();
			break;
		case Level.eInChild:
			spriteTouch = touchItem.GetComponentInChildren<SpriteTouch>();
			break;
		default:
			break;
		}
		return spriteTouch;
	}
	
	public bool AddSpriteDragAction(Transform[] dragItems, Level level = Level.eInSelf, 
	                                System.Action<SpriteDrag> onPrevBeginDragAction = null,
	                                System.Action<SpriteDrag> onBeginDragAction = null, 
	                                System.Action<SpriteDrag> onDragAction = null,
	                                System.Action<SpriteDrag> onEndDragAction = null) {
		// dragItems must not be null; items whose search finds no SpriteDrag are skipped without
		// error.
		for( int i=0; i<dragItems.Length; i++ ) {
			SpriteDrag spriteDrag = GetSpriteDrag( dragItems[i], level );
			if( spriteDrag != null ) {
				AddSpriteDragAction( spriteDrag, onPrevBeginDragAction, onBeginDragAction, onDragAction, onEndDragAction );
			}
		}
		return true;
	}

	/// <summary>
	/// Same wiring as the SpriteDrag overload, but each callback also receives the PointerEventData
	/// of the drag event.
	/// </summary>
	public bool AddUGUIDragAction(UGUIDrag dragItem, System.Action< UGUIDrag, UnityEngine.EventSystems.PointerEventData > onPrevBeginDragAction = null,
	                           System.Action< UGUIDrag, UnityEngine.EventSystems.PointerEventData > onBeginDragAction = null, 
	                                System.Action< UGUIDrag, UnityEngine.EventSystems.PointerEventData > onDragAction = null,
	                                System.Action< UGUIDrag, UnityEngine.EventSystems.PointerEventData > onEndDragAction = null
	                                )
	{
		if( dragItem != null ) {
			if( onPrevBeginDragAction != null ) {
				dragItem.OnPrevBeginDragAction += onPrevBeginDragAction;
			}
			if( onBeginDragAction != null ) {
				dragItem.OnBeginDragAction += onBeginDragAction;
			}
			
			if( onDragAction != null ) {
				dragItem.OnDragAction += onDragAction;
			}
			
			if( onEndDragAction != null ) {
				dragItem.OnEndDragAction += onEndDragAction;
			}
		}
		return true;
	}
	
	private UGUIDrag GetUGUIDrag( Transform dragItem, Level level = Level.eInSelf ) {
		UGUIDrag uguiDrag = null;
		switch( level ) {
		case Level.eInSelf:
			uguiDrag = dragItem.GetComponent<UGUIDrag>();
			break;
		case Level.eInParent:
			uguiDrag = dragItem.GetComponentInParent<UGUIDrag>();
			break;
		case Level.eInChild:
			uguiDrag = dragItem.GetComponentInChildren<UGUIDrag>();
			break;
		default:
			break;
		}
		return uguiDrag;
	}
	
	public bool AddUGUIDragAction(Transform[] dragItems, Level level = Level.eInSelf, 
	                            System.Action<UGUIDrag, UnityEngine.EventSystems.PointerEventData> onPrevBeginDragAction = null,
	                            System.Action<UGUIDrag, UnityEngine.EventSystems.PointerEventData> onBeginDragAction = null, 
	                            System.Action<UGUIDrag, UnityEngine.EventSystems.PointerEventData> onDragAction = null,
	                            System.Action<UGUIDrag, UnityEngine.EventSystems.PointerEventData> onEndDragAction = null) {
		// Same loop as the SpriteDrag array overload: the lookup uses level, and items without a
		// UGUIDrag are skipped.
		for( int i=0; i<dragItems.Length; i++ ) {
			UGUIDrag uguiDrag = GetUGUIDrag( dragItems[i], level );
			if( uguiDrag != null ) {
				AddUGUIDragAction( uguiDrag, onPrevBeginDragAction, onBeginDragAction, onDragAction, onEndDragAction );
			}
		}
		return true;
	}
	
	/***********Trigger Event************/
	public bool AddTriggerEvent( TriggerEvent triggerEvent,
	                           UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventEnter = null,
	                           UnityEngine.Events.UnityAction<TriggerEvent, Collider2D>onTriggerEventStay = null,
	                           UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventExit = null) {
		if( triggerEvent != null ) {
			if( onTriggerEventEnter != null ) {
				// Plain assignment: an earlier enter handler is overwritten, while a null argument
				// keeps the one already set.
				triggerEvent.onTriggerEnter2D = onTriggerEventEnter;
			}
			if( onTriggerEventExit != null )
			{
				triggerEvent.onTriggerExit2D = onTriggerEventExit;
			}
			if( onTriggerEventStay != null )
			{
				triggerEvent.onTriggerStay2D = onTriggerEventStay;
			}
		}
		return true;
	}
	
	private TriggerEvent GetTriggerEvent( Transform triggerItem, Level level = Level.eInSelf ) {
		TriggerEvent trigger = null;
		switch( level ) {
		case Level.eInSelf:
			trigger = triggerItem.GetComponent<TriggerEvent>();
			break;
		case Level.eInParent:
			trigger = triggerItem.GetComponentInParent<TriggerEvent>();
			break;
		case Level.eInChild:
			trigger = triggerItem.GetComponentInChildren<TriggerEvent>();
			break;
		default:
			break;
		}
		return trigger;
	}
	
	public bool AddTriggerEvent(Transform[] triggerItems, Level level = Level.eInSelf, 
	                            UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventEnter = null,
	                            UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventStay = null, 
	                            UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventExit = null) {
		for( int i=0; i<triggerItems.Length; i++ ) {
			TriggerEvent trigger = GetTriggerEvent( triggerItems[i], level );
			if( trigger != null ) {
				// Arguments are passed in enter, stay, exit order to match the component
				// overload's parameters.
				AddTriggerEvent( trigger, onTriggerEventEnter, onTriggerEventStay, onTriggerEventExit);
			}
		}
		return true;
	}
	
	public bool AddTriggerEvent(Transform triggerItem, Level level = Level.eInSelf, 
	                            UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventEnter = null, 
	                            UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventStay = null,
	                            UnityEngine.Events.UnityAction<TriggerEvent, Collider2D> onTriggerEventExit = null) {
		// A single item with no TriggerEvent in the chosen scope is ignored.
		TriggerEvent trigger = GetTriggerEvent( triggerItem, level );
		if( trigger != null ) {
			AddTriggerEvent( trigger, onTriggerEventEnter, onTriggerEventStay, onTriggerEventExit);
		}
		return true;
	}
	

	/********for SpriteDrag********/
	public bool EnableSpriteDrag( SpriteDrag spriteDrag, bool enable = true) {
		// Unlike the Transform overloads, this one has no null check, so the caller must pass an
		// existing component.
		spriteDrag.enabled = enable;
		return true;
	}
	
	/// <summary>
	/// Here enable comes before level, the reverse of the Add methods, where level is the second
	/// parameter.
	/// </summary>
	public bool EnableSpriteDrag( Transform[] dragItems, bool enable = true, Level level = Level.eInSelf) {
		for( int i=0; i<dragItems.Length; i++ )
		{
			SpriteDrag spriteDrag;
			spriteDrag = GetSpriteDrag( dragItems[i], level );
			if( spriteDrag != null ) {
				EnableSpriteDrag( spriteDrag, enable );
			}
		}
		
		return true;
	}
	//end 

	/*********for SpriteTouch*********/
	public bool EnableSpriteTouch(SpriteTouch spriteTouch, bool enable = true) {
		spriteTouch.enabled = enable;
		return true;
	}
	
	public bool EnableSpriteTouch(Transform[] touchItems, bool enable = true, Level level = Level.eInSelf) {
		for( int i=0; i<touchItems.Length; i++ ) {
			// Each item goes through the single-Transform overload, which does the lookup and
			// skips items without a SpriteTouch.
			EnableSpriteTouch( touchItems[i], enable, level );
		}
		return true;
	}
	
	public bool EnableSpriteTouch(Transform touchItem, bool enable = true, Level level = Level.eInSelf) {
		SpriteTouch spriteTouch = GetSpriteTouch( touchItem, level );
		if( spriteTouch != null ) {
			EnableSpriteTouch( spriteTouch, enable );
		}
		
		return true;
	}
	//end  
}
