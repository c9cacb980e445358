/*
 * Turns the base behaviour's touch callbacks into button hooks, highlight material swaps, a sound
 * notification and a named notification sent through NotificationCenter. Subclasses change
 * behaviour by overriding the OnButton virtual hooks; the default press hook sends eventName with
 * notificationData. While enabled, the button listens for scene loads and for popups being
 * recalled or dismissed, and switches isActive at the end of the current frame. Popup buttons
 * ignore these notifications.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ButtonScript : TouchableBehaviour
{	
	public enum SoundType {
		OnButtonPress,
		OnButtonDown,
		None
	}
	
	//AKA Popup Button, is not deactivated on scene loads and popup notifications
    public bool popupButton = false;
	//the materials to use when the button is idle and when it is pressed
	[HideInInspector]
	public Material regularMaterial;
	public Material highlightMaterial;
	protected bool _highlighted = false;

	public string eventName;
	
	protected Hashtable notificationData;
	
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor; it restores defaults
	/// and derives eventName through OnButtonReset.
	/// </summary>
	protected void Reset(){
		this.isActive = true;	
		popupButton = false;
		OnButtonReset();	
	}
	
	public bool highlight = true;

	protected virtual bool highlighted {
		get {
			return _highlighted;
		}
		set {
			// When highlight is false the setter does nothing, so _highlighted stays unchanged and
			// no material is swapped.
			if (!highlight)
				return;
			if (!value) {
				this.renderer.material = regularMaterial;
			} else if (highlightMaterial != null) {
				this.renderer.material = highlightMaterial;
			}
			_highlighted = value;
		}
	}

	public ButtonScript.SoundType soundType = SoundType.OnButtonDown;

	protected void OnEnable()
	{
		NotificationCenter.instance.addListener(NotificationCenter.sceneLoad, deactivate);
		NotificationCenter.instance.addListener(NotificationCenter.popupRecalled, deactivate);
		NotificationCenter.instance.addListener(NotificationCenter.popupDismissed, activate);
		// The renderer's material is captured on the first enable only, so later enables keep the
		// same idle material.
		if (regularMaterial == null) {
			regularMaterial = base.renderer.material;
		}
		OnButtonInit();
	}
	
	protected void OnDisable()
	{
		NotificationCenter.instance.removeListener(NotificationCenter.sceneLoad, deactivate);
		NotificationCenter.instance.removeListener(NotificationCenter.popupRecalled, deactivate);
		NotificationCenter.instance.removeListener(NotificationCenter.popupDismissed, activate);
		OnButtonDisable();
		
	}

	protected void ButtonSendData()
	{
		// notificationData is null unless a subclass fills it.
		NotificationCenter.instance.sendNotify(eventName, notificationData);
	}

	protected override void OnTouchStartInside()
	{
		OnButtonDown();
		if (soundType == SoundType.OnButtonDown) {
			NotificationCenter.instance.sendNotify(NotificationCenter.buttonSound, null);
		}
		highlighted = true;
	}

	protected override void OnTouchPressInside()
	{
		OnButtonPress();
		if (soundType == SoundType.OnButtonPress) {
			NotificationCenter.instance.sendNotify(NotificationCenter.buttonSound, null);
		}
		OnButtonPressed();
		highlighted = false;	
	}

	/// <summary>
	/// Long presses send no button sound; by default the long hooks fall through to OnButtonPress
	/// and OnButtonPressed.
	/// </summary>
	protected override void OnTouchLongPressInside()
	{
		OnButtonPressLong();
		OnButtonPressedLong();
		highlighted = false;
	}

	protected override void OnTouchSwipeStart()
	{
		highlighted = false;
	}

	protected override void OnTouchExit()
	{
		highlighted = false;
	}

	virtual protected void OnButtonReset(){
		// Only the first character of the GameObject name is lower-cased, e.g. "PlayButton" gives
		// "playButton"; an empty name throws here.
		eventName = char.ToLower(this.gameObject.name[0]) + this.gameObject.name.Substring(1);
	}

	virtual protected void OnButtonInit ()
	{}
	
	virtual protected void OnButtonDisable ()
	{}

	virtual protected void OnButtonPress ()
	{}
	
	virtual protected void OnButtonPressed ()
	{
		ButtonSendData();
	}

	virtual protected void OnButtonPressLong()
	{
		OnButtonPress();
	}
	
	virtual protected void OnButtonPressedLong()
	{
		OnButtonPressed();
	}

	virtual protected void OnButtonDown ()
	{ }

	private void activate(Hashtable data)
	{
		// Any pending switch is stopped first, so when several notifications arrive in one frame
		// only the last one takes effect.
		StopCoroutine("setActiveCoroutine");
		if (!popupButton)
            StartCoroutine("setActiveCoroutine", true);
	}

	private void deactivate(Hashtable data)
	{
		StopCoroutine("setActiveCoroutine");
		if (!popupButton)
			StartCoroutine("setActiveCoroutine", false);
	}

	IEnumerator setActiveCoroutine(bool active){
		// The change is applied at the end of the current frame, not immediately.
		yield return new WaitForEndOfFrame();
		isActive = active;
	}

	void setActiveNormal(bool active){
		isActive = active;
	}

}
