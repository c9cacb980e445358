/*
 * Links a toggle button to a popup in Awake, then removes itself. It adds three
 * NotificationMapping components that pair the toggle's OFF event with the popup's RECALL event,
 * and both the popup's DISMISS event and the general popupDismissed event with the toggle's ON
 * event.
 */
using UnityEngine;

public class ToggleToPopup : MonoBehaviour
{
    public GameObject popup;

    string popupName;
    string toggleName;

    void Awake()
    {
        // ToggleButtonScript and the popup's PopupScript must already be present, since their
        // names are read only here.
        toggleName = gameObject.GetComponent<ToggleButtonScript>().eventName;
        popupName = popup.GetComponent<PopupScript>().popupName;

        gameObject.AddComponent<NotificationMapping>().setEvents(toggleName+ToggleButtonScript.OFF, popupName+PopupScript.RECALL);
        gameObject.AddComponent<NotificationMapping>().setEvents(popupName+PopupScript.DISMISS, toggleName+ToggleButtonScript.ON);
        gameObject.AddComponent<NotificationMapping>().setEvents(NotificationCenter.popupDismissed, toggleName+ToggleButtonScript.ON);

        // The mappings live on the game object, so this component is not needed after Awake.
        Destroy(this);
    }
}
