/*
 * Cycles a button through serialized states. Each press moves to the next state and wraps back to
 * 0, shows that state's material, and sends eventName plus the state's name.
 */
using UnityEngine;


//allow eventually handling multiple state and extend switch capability, changing meterials
public class MultiStateSwitch : ButtonScript
{
	[System.Serializable]
	private class State
	{		
		public Material material;
		public string name = string.Empty;
	}

	private int currentState;
	[SerializeField] private State[] states = new State[0];
	
	protected override void OnButtonInit ()
	{
		currentState = 0;
		// Needs at least one state; the start state is shown without sending any notification.
		renderer.material = states[currentState].material;
	}
	
	protected override void OnButtonPressed ()
	{
		currentState++;
		if (currentState >= states.Length)
		{
			currentState = 0;
		}
		renderer.material = states[currentState].material;
		
		NotificationCenter.instance.sendNotify(eventName + states[currentState].name, null);
	}
}
