using UnityEngine;
using System.Collections;

/// <summary>
/// A switch button: a press flips status and sends eventName+ON or eventName+OFF. Setting status
/// only shows it (onMaterial or offMaterial); the switch also follows its own ON and OFF events,
/// whoever sends them.
/// </summary>
public class ToggleButtonScript : ButtonScript
{
	public const string ON = "On";
	public const string OFF = "Off";

	public Material onMaterial;
	public Material offMaterial;

	private bool _status = true;

	public bool status
	{
		get { return _status; }
		set
		{
			_status = value;
			Material material = value ? onMaterial : offMaterial;
			if (material != null)
			{
				// The look the button returns to after a highlight.
				regularMaterial = material;
				renderer.material = material;
			}
		}
	}

	protected override void OnButtonInit()
	{
		NotificationCenter.instance.addListener(eventName + ON, switchedOn);
		NotificationCenter.instance.addListener(eventName + OFF, switchedOff);
	}

	protected override void OnButtonDisable()
	{
		NotificationCenter.instance.removeListener(eventName + ON, switchedOn);
		NotificationCenter.instance.removeListener(eventName + OFF, switchedOff);
	}

	protected override void OnButtonPressed()
	{
		status = !status;
		NotificationCenter.instance.sendNotify(eventName + (status ? ON : OFF), null);
	}

	private void switchedOn(Hashtable data)
	{
		status = true;
	}

	private void switchedOff(Hashtable data)
	{
		status = false;
	}
}
