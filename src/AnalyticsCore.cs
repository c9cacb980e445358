/*
 * Turns analytics notifications from NotificationCenter into calls on GA.API. OnEnable subscribes
 * one private handler to each of the fourteen Ga-prefixed keys, and OnDisable removes the same
 * pairs, so the handlers run only while the component is enabled. Each handler first returns if
 * MainScript.analyticsEnabled is false. It then unboxes fields from the notification's Hashtable
 * by fixed key names and either forwards them or builds a colon-separated event id from the tag
 * constants. businessEvent goes to GA.API.Business.NewEvent, and every other handler goes to
 * GA.API.Design.NewEvent.
 */
using UnityEngine;
using System;
using System.Collections;

/**
 * Help class for inner GA events.
 * 
 */
class AnalyticsCore: MonoBehaviour, IMonoSingleton {
	/// <summary>
	/// Notification keys, each subscribed in OnEnable to the handler whose name matches it; a
	/// sender must use these exact strings to reach a handler.
	/// </summary>
	public const string GAME_ANALYTICS_DESIGN_EVENT_VALUE   = "GaDesignValue";
	public const string GAME_ANALYTICS_DESIGN_EVENT_NO_VALUE   = "GaDesignNoValue";
	public const string GAME_ANALYTICS_BUSINESS             = "GaBusiness";
	public const string GAME_ANALYTICS_LEVEL_WON            = "GaLevelWon";
	public const string GAME_ANALYTICS_LEVEL_STARTED        = "GaLevelStarted";
	public const string GAME_ANALYTICS_LEVEL_QUITTED        = "GaLevelQuitted";
	public const string GAME_ANALYTICS_LEVEL_RESTARTED      = "GaLevelRestarted";
	public const string GAME_ANALYTICS_LEVEL_PREVIEW        = "GaLevelPreview";
	public const string GAME_ANALYTICS_LEVEL_WON_NORMAL_NEXT= "GaLevelWonNormalNext";
	public const string GAME_ANALYTICS_LEVEL_WON_NOMORE_NEXT= "GaLevelWonNoMoreNext";
	public const string GAME_ANALYTICS_LEVEL_WON_BACK       = "GaLevelWonBack";
	public const string GAME_ANALYTICS_PACK_COMPLETED       = "GaPackCompleted";
	public const string GAME_ANALYTICS_GAME_COMPLETED       = "GaGameCompleted";
	public const string GAME_ANALYTICS_CATEGORY_OVER        = "GaCategoryOver";

	/// <summary>
	/// Segments joined with ':' into level event ids, with category and then number appended last;
	/// the won-next tags nest as Level:Next:Normal or Level:Next:NoMore.
	/// </summary>
	public const string LEVEL_TAG                           = "Level";
	public const string LEVEL_STARTED_TAG                   = "Started";
	public const string LEVEL_WON_TAG                       = "Won";
	public const string LEVEL_QUITTED_TAG                   = "Quitted";
	public const string LEVEL_RESTARTED_TAG                 = "Restarted";
	public const string LEVEL_PREVIEW_TAG                   = "Preview";
	public const string LEVEL_WON_NEXT_TAG                  = "Next";
	public const string LEVEL_WON_NEXT_NOMORE_TAG           = "NoMore";
	public const string LEVEL_WON_NEXT_NORMAL_TAG           = "Normal";
	public const string LEVEL_WON_BACK_TAG                  = "Back";

	/// <summary>
	/// Pack and game tags share the word Completed, and only the PACK_TAG or GAME_TAG prefix keeps
	/// the two ids apart.
	/// </summary>
	public const string PACK_TAG                            = "Pack";
	public const string PACK_COMPLETED_TAG                  = "Completed";
	public const string GAME_TAG                            = "Game";
	public const string GAME_COMPLETED_TAG                  = "Completed";          
	
	/// <summary>
	/// From here on, only CATEGORY_OVER_PACKETDONE is read inside this class; no handler here
	/// builds any of the other colon-separated ids.
	/// </summary>
	public const string CATEGORY_CHANGED_BUTTON             = "CategoryChanged:Button";
	public const string CATEGORY_CHANGED_SWIPE              = "CategoryChanged:Swipe";
	
	public const string UPDATE_SHOWN                        = "Update:Shown";
	public const string UPDATE_CLICK                        = "Update:Click";	
	
	public const string POPUP_DISMISS_TOUCH_OUTSIDE         = "Popup:Dismiss:Outside";
	public const string POPUP_DISMISS_ACTION                = "Popup:Dismiss:Action";
	
	public const string CATEGORY_OVER_ALLDONE               = "Category:Over:AllDone";
	public const string CATEGORY_OVER_PACKETDONE            = "Category:Over:PacketDone";

	public const string COUPON_OPENED                       = "Coupon:Opened";
	public const string COUPON_OPENED_YES                   = "Coupon:Opened:Yes";
	
	public const string CREDITS_OPENED                      = "Credits:Opened";
	public const string CREDITS_LINK_NORVABEX                = "Credits:LinkNorvabex";
	public const string CREDITS_LINK_MELLEVIK                  = "Credits:LinkMellevik";
	
	public const string SETTINGS_MUSIC_ON_TITLE             = "Settings:Music:On:Title";
	public const string SETTINGS_MUSIC_OFF_TITLE            = "Settings:Music:Off:Title";
	
	public const string SETTINGS_SFX_ON_TITLE               = "Settings:Sfx:On:Title";
	public const string SETTINGS_SFX_OFF_TITLE              = "Settings:Sfx:Off:Title";
	
	public const string SETTINGS_MUSIC_ON_GAME              = "Settings:Music:On:Game";
	public const string SETTINGS_MUSIC_OFF_GAME             = "Settings:Music:Off:Game";

	public const string SETTINGS_SFX_ON_GAME                = "Settings:Sfx:On:Game";
	public const string SETTINGS_SFX_OFF_GAME               = "Settings:Sfx:Off:Game";

	public const string TUTORIAL_STARTED                    = "Tutorial:Started";
	public const string TUTORIAL_LEAVED                     = "Tutorial:Leaved";
	public const string TUTORIAL_COMPLETED                  = "Tutorial:Completed";
	public const string TUTORIAL_FIND_TREASURE_SURE         = "Tutorial:FindTreasure:SureButton";
	public const string TUTORIAL_FIND_TREASURE_STEP         = "Tutorial:FindTreasure:StepButton";
	public const string TUTORIAL_TRY_GAME_LETSGO            = "Tutorial:TryGame:LetsgoButton";
	public const string TUTORIAL_TRY_GAME_STEP              = "Tutorial:TryGame:StepButton";

	public const string QUIT_POPUP_OPENED                   = "QuitPopup:Opened";
	public const string QUIT_POPUP_LEAVE                    = "QuitPopup:Leave";
	public const string QUIT_POPUP_STAY                     = "QuitPopup:Stay";
	
	public const string PURCHASE_SUCCEEDED                  = "Purchase:Succeeded";
	public const string PURCHASE_FAILED                     = "Purchase:Failed";
	public const string PURCHASE_LEVELS_CATEGORY            = "Purchase:Opened:CategoryButton";
	public const string PURCHASE_SHOPPING                   = "Purchase:Opened:ShoppingButton";

	public const string LOVE_OPENED                         = "Love:Opened";
	public const string LOVE_FACEBOOK                       = "Love:Facebook";
	public const string LOVE_TWITTER                        = "Love:Twitter";
	public const string LOVE_GOOGLEPLUS                     = "Love:GooglePlus";
	public const string LOVE_CATEGORY                       = "Love:Category";
	
	public const string SOLDOUT_OPENED                      = "Soldout:Opened";
	public const string SOLDOUT_FACEBOOK                    = "Soldout:Facebook";
	public const string SOLDOUT_TWITTER                     = "Soldout:Twitter";
	public const string SOLDOUT_GOOGLEPLUS                  = "Soldout:GooglePlus";
	
	public const string RATE_SHOW                           = "Rate:Show";
	public const string RATE_NEVER                          = "Rate:Never";
	public const string RATE_LATER                          = "Rate:Later";
	public const string RATE_NOW                            = "Rate:Now";
	
	public const string RULES_SINGLE                        = "Rules:Single";
	public const string RULES_DOUBLE                        = "Rules:Double";
	
	public const string SUPPOSITION_TOGGLE_ON               = "Supposition:Toggle:On";
	public const string SUPPOSITION_TOGGLE_OFF              = "Supposition:Toggle:Off";
	public const string SUPPOSITION_CLEAR_ALL               = "Supposition:ClearAll";
	public const string SUPPOSITION_CONFIRM_ALL             = "Supposition:ConfirmAll";
	public const string SUPPOSITION_LONG_CLICK              = "Supposition:LongClick";
	
	public const string PLATFORM_ANDROID                    = "Platform:Android";
	public const string PLATFORM_IOS                        = "Platform:Ios";
	public const string PLATFORM_WINDOWS_PHONE              = "Platform:WinPhone";

    /// <summary>
    /// Keep this list and OnDisable's in step, key and method alike, so that every subscription
    /// made here is also removed there.
    /// </summary>
    private void OnEnable() {
		NotificationCenter.instance.addListener( GAME_ANALYTICS_DESIGN_EVENT_VALUE, designEventValue );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_DESIGN_EVENT_NO_VALUE, designEventNoValue );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_BUSINESS, businessEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_WON, levelWonEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_STARTED, levelStartedEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_QUITTED, levelQuittedEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_RESTARTED, levelRestartedEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_PREVIEW, levelPreviewEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_WON_BACK, levelWonBackEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_WON_NORMAL_NEXT, levelWonNextNormalEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_LEVEL_WON_NOMORE_NEXT, levelWonNextNoMoreEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_PACK_COMPLETED, packCompletedEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_GAME_COMPLETED, gameCompletedEvent );
		NotificationCenter.instance.addListener( GAME_ANALYTICS_CATEGORY_OVER, categoryOverEvent );
	}

    /// <summary>
    /// Removes the same fourteen key and handler pairs that OnEnable adds.
    /// </summary>
    private void OnDisable() {
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_DESIGN_EVENT_VALUE, designEventValue );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_DESIGN_EVENT_NO_VALUE, designEventNoValue );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_BUSINESS, businessEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_WON, levelWonEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_STARTED, levelStartedEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_QUITTED, levelQuittedEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_RESTARTED, levelRestartedEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_PREVIEW, levelPreviewEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_WON_BACK, levelWonBackEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_WON_NORMAL_NEXT, levelWonNextNormalEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_LEVEL_WON_NOMORE_NEXT, levelWonNextNoMoreEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_PACK_COMPLETED, packCompletedEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_GAME_COMPLETED, gameCompletedEvent );
		NotificationCenter.instance.removeListener( GAME_ANALYTICS_CATEGORY_OVER, categoryOverEvent );
	}

	/// <summary>
	/// Expects 'event' as a string and 'value' as a boxed float. Unboxing needs the exact type, so
	/// a boxed int or double under 'value' throws, and so does a missing key, instead of
	/// converting.
	/// </summary>
	private void designEventValue(Hashtable data) {
		// The flag is read on every notification, so changing MainScript.analyticsEnabled takes
		// effect on the next event without resubscribing.
		if (!MainScript.analyticsEnabled) {
			return;
		}		
		var event_type = (string)data["event"];
		var value = (float)data["value"];
   		GA.API.Design.NewEvent(event_type, value);
	}

	/// <summary>
	/// Like designEventValue, but it sends only the id; a missing 'event' key becomes a null
	/// string, which is passed on unchecked.
	/// </summary>
	private void designEventNoValue(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}		
		var event_type = (string)data["event"];
   		GA.API.Design.NewEvent(event_type);
	}
	
	/// <summary>
	/// Reads 'name' and 'currency' as strings and 'amount' as a boxed int, and forwards them in
	/// that order.
	/// </summary>
	private void businessEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}		
		var event_type = (string)data["name"];
	    var currency = (string)data["currency"];
	    var amount = (int)data["amount"];
		
		GA.API.Business.NewEvent(event_type, currency, amount);
	}
	
	/// <summary>
	/// 'number' must be boxed as short, while 'category' and 'time' must be boxed ints; the time is
	/// sent as the event value, converted to float.
	/// </summary>
	private void levelWonEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];
		var time = (int)data["time"];
		// String-plus-char concatenation builds the id; category 2, number 5 and time 40 give
		// Level:Won:2:5 with value 40.
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_WON_TAG + ':' + catrgory + ":" + number, (float)time);
	}
	
	/// <summary>
	/// Sends only the id, with no value; category 1 and number 3 give Level:Next:Normal:1:3.
	/// </summary>
	private void levelWonNextNormalEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];	
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_WON_NEXT_TAG + ':' +
						LEVEL_WON_NEXT_NORMAL_TAG + ':' + catrgory + ":" + number);
	}
	
	/// <summary>
	/// Differs from the normal variant only by the NoMore tag, giving ids such as
	/// Level:Next:NoMore:1:3.
	/// </summary>
	private void levelWonNextNoMoreEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];		
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_WON_NEXT_TAG + ':' +
						LEVEL_WON_NEXT_NOMORE_TAG + ':' + catrgory + ":" + number);
	}
	
	/// <summary>
	/// Builds Level:Back:category:number and sends no value.
	/// </summary>
	private void levelWonBackEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];			
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_WON_BACK_TAG + ':' + catrgory + ":" + number);
	}

	/// <summary>
	/// The started, quitted, restarted and preview handlers share this shape and differ only in the
	/// tag after Level, as in Level:Started:2:5; each unboxes 'number' as short.
	/// </summary>
	private void levelStartedEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];			
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_STARTED_TAG + ':' + catrgory + ":" + number);
	}

	private void levelQuittedEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];	
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_QUITTED_TAG + ':' + catrgory + ":" + number);
	}

	private void levelRestartedEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];			
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_RESTARTED_TAG + ':' + catrgory + ":" + number);
	}

	private void levelPreviewEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (short)data["number"];
		var catrgory = (int)data["category"];			
		GA.API.Design.NewEvent(LEVEL_TAG + ':' + LEVEL_PREVIEW_TAG + ':' + catrgory + ":" + number);
	}

	/// <summary>
	/// Unlike the level handlers, this one unboxes 'number' as int, so a sender passing a boxed
	/// short throws; category 4 and number 2 give Pack:Completed:4:2.
	/// </summary>
	private void packCompletedEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var number = (int)data["number"];
		var catrgory = (int)data["category"];			
		GA.API.Design.NewEvent(PACK_TAG + ':' + PACK_COMPLETED_TAG + ':' + catrgory + ':' + number);
	}

	/// <summary>
	/// Sends the fixed id Game:Completed, with the boxed int 'levels' converted to float as its
	/// value.
	/// </summary>
	private void gameCompletedEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var levels = (int)data["levels"];
		GA.API.Design.NewEvent(GAME_TAG + ':' + GAME_COMPLETED_TAG, (float)levels);
	}

	/// <summary>
	/// Here 'category' is read as a string rather than an int, and it is appended after the
	/// PacketDone id, giving Category:Over:PacketDone:x for category x.
	/// </summary>
	private void categoryOverEvent(Hashtable data) {
		if (!MainScript.analyticsEnabled) {
			return;
		}
		var category = (string)data["category"];
		GA.API.Design.NewEvent(CATEGORY_OVER_PACKETDONE + ":" + category);
	}
}
