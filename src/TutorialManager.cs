/*
 * Runs the tutorial slide show. currentStep indexes the parallel steps and texts arrays.
 * Notifications from the next, previous, back and alternative buttons change it and call
 * manageStep, which toggles buttons and shows the matching slide. For steps 4 to 7, manageStep
 * also moves ruleField onto that slide and broadcasts the rule to show. Winning jumps to slide 10,
 * and the quit and win confirmations request a scene load by name.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
	public const string NEXT_BUTTON_NOTIFICATION = "TutorialNextButton";
	public const string PREVIOUS_BUTTON_NOTIFICATION = "TutorialPrevButton";
	public const string QUIT_OK = "TutorialQuitOk";
	public const string QUIT_NO = "TutorialQuitNo";
	public const string CONFIRM_WIN = "TutorialConfirmWin";
	public GameObject nextButton;
	public GameObject previousButton;
	public GameObject popup;
	/// <summary>
	/// steps and texts are used index by index, so texts needs at least as many entries as steps,
	/// and onTutorialWin needs index 10 in both.
	/// </summary>
	public GameObject[] steps;
	public GameObject[] texts;
	public RuleField ruleField;
	public TutorialField tutorialField;
	public ScenePrepare.LevelName backScene;
	public Vector3 popupTextStartLocalPosition = new Vector3(-0.01749f,0.1431437f,-1);
	/// <summary>
	/// Starts at 1, matching the manageStep(1) call in Awake.
	/// </summary>
	private int currentStep = 1;
	
	void OnEnable()
	{
		NotificationCenter.instance.addListener(NEXT_BUTTON_NOTIFICATION, onNextPressed);
		NotificationCenter.instance.addListener("tutorialButtonSure", alternativeStep);
		NotificationCenter.instance.addListener("tutorialButtonLetsgo", alternativeStep);
		NotificationCenter.instance.addListener(PREVIOUS_BUTTON_NOTIFICATION, onPreviousPressed);
		NotificationCenter.instance.addListener(QUIT_OK, onQuitOk);
		NotificationCenter.instance.addListener(QUIT_NO, onQuitNo);
		NotificationCenter.instance.addListener(NotificationCenter.tutorialComplete, onTutorialWin);
		NotificationCenter.instance.addListener(CONFIRM_WIN, onConfirmWin);
		NotificationCenter.instance.addListener(NotificationCenter.tutorialBack, onBackPressed);
	}
	void OnDisable()
	{
		NotificationCenter.instance.removeListener(NEXT_BUTTON_NOTIFICATION, onNextPressed);
		NotificationCenter.instance.removeListener("tutorialButtonSure", alternativeStep);
		NotificationCenter.instance.removeListener("tutorialButtonLetsgo", alternativeStep);
		NotificationCenter.instance.removeListener(PREVIOUS_BUTTON_NOTIFICATION, onPreviousPressed);
		NotificationCenter.instance.removeListener(QUIT_OK, onQuitOk);
		NotificationCenter.instance.removeListener(QUIT_NO, onQuitNo);
		NotificationCenter.instance.removeListener(NotificationCenter.tutorialComplete, onTutorialWin);
		NotificationCenter.instance.removeListener(CONFIRM_WIN, onConfirmWin);
		NotificationCenter.instance.removeListener(NotificationCenter.tutorialBack, onBackPressed);
	}
	void Awake()
	{
		manageStep(1);
	}
	
	/// <summary>
	/// Each case sets only what changes at that step. A step outside 0 to 9 leaves the scene as it
	/// is, though the caller has already changed currentStep.
	/// </summary>
	private void manageStep(int step)
	{
		switch(step)
		{
		// Step 0 is reached by pressing back from step 1, and it hides the previous button.
		case 0:
			nextButton.SetActive(true);
			previousButton.SetActive(false);
			setTutorialSlideStep(step);
			break;
			
		case 1:
			popup.SetActive(true);
			nextButton.SetActive(true);
			previousButton.SetActive(true);
			setTutorialSlideStep(step);
			break;

		case 2:
			setTutorialSlideStep(step);
			break;	
			
		case 3:
			setTutorialSlideStep(step);
			break;
			
		case 4:
			setTutorialSlideStep(step);
			setRuleField(RuleField.RuleName.zone);
			break;
	
		case 5:
			setTutorialSlideStep(step);
			setRuleField(RuleField.RuleName.row);
			break;
	
		case 6:
			setTutorialSlideStep(step);
			setRuleField(RuleField.RuleName.column);
			break;
		
		case 7:
			setTutorialSlideStep(step);
			setRuleField(RuleField.RuleName.adjacents);
			break;
			
		// Sending none clears the rule without moving ruleField.
		case 8:
			nextButton.SetActive(true);
			setTutorialSlideStep(step);
			setRuleField(RuleField.RuleName.none);
			break;

		case 9:
			nextButton.SetActive(false);
			setTutorialSlideStep(step);
			break;
		}



	}
	
	//Alternative callback for LetsGo and Yes buttons
	private void alternativeStep(System.Collections.Hashtable data)
	{
		// Advances like the next button but sends no analytics events.
		currentStep++;
		manageStep(currentStep);
	}
	
	private void onNextPressed(System.Collections.Hashtable data)
	{
		currentStep++;
		if(currentStep == 2)	//Ga Analytics hack
		{
			// Analytics go out as a "GaDesignNoValue" notification carrying an "event" name.
			System.Collections.Hashtable analyticsData = new System.Collections.Hashtable();
			analyticsData.Add("event", "Tutorial:FindTreasure:StepButton");
				
			NotificationCenter.instance.sendNotify("GaDesignNoValue", analyticsData);
		}
		if(currentStep == 9)	//Ga Analytics hack
		{
			System.Collections.Hashtable analyticsData = new System.Collections.Hashtable();
			analyticsData.Add("event", "Tutorial:TryGame:StepButton");
		
			NotificationCenter.instance.sendNotify("GaDesignNoValue", analyticsData);
		}
		
		manageStep(currentStep);
	}
	
	private void onPreviousPressed(System.Collections.Hashtable data)
	{
		currentStep--;
		manageStep(currentStep);
	}
	
	/// <summary>
	/// Ignored on the win slide. Below 1 it resets to slide 1; otherwise it steps back one, so back
	/// from step 1 shows slide 0.
	/// </summary>
	private void onBackPressed(System.Collections.Hashtable data)
	{
		if(currentStep == 10)
			return;
		if(currentStep < 1)
		{
			currentStep = 1;
			manageStep(currentStep);
		}
		else
		{
			currentStep--;
			manageStep(currentStep);
		}	
	}
	
	/// <summary>
	/// Requests loading backScene by its enum name.
	/// </summary>
	private void onQuitOk(System.Collections.Hashtable data)
	{	
		System.Collections.Hashtable parameters = new System.Collections.Hashtable();
		parameters.Add("scene", backScene.ToString());
		NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, parameters);
	}
	
	private void onQuitNo(System.Collections.Hashtable data)
	{
		currentStep = 1;
		manageStep(currentStep);
	}
	
	/// <summary>
	/// Shows the win slide directly and hides both buttons; step 10 has no manageStep case.
	/// </summary>
	private void onTutorialWin(System.Collections.Hashtable data)
	{	
		currentStep = 10;
		
		setTutorialSlideStep(currentStep);
		nextButton.SetActive(false);
		previousButton.SetActive(false);
	}
	
	private void onConfirmWin(System.Collections.Hashtable data)
	{
		
		System.Collections.Hashtable parameters = new System.Collections.Hashtable();
		parameters.Add("scene", ScenePrepare.LevelName.scLevelSelect.ToString());
		NotificationCenter.instance.sendNotify(NotificationCenter.sceneLoad, parameters);
	}
	
	/// <summary>
	/// Hides every slide and text, then shows the one at step; a negative step leaves all of them
	/// hidden.
	/// </summary>
	private void setTutorialSlideStep(int step)
	{
		for (int i = 0; i < steps.Length; i++) 
		{
			steps[i].SetActive(false);
			texts[i].SetActive(false);
		}
		if(step>=0)
		{
			steps[step].SetActive(true);
			texts[step].SetActive(true);
		}
	}
	
	/// <summary>
	/// Reparents ruleField under the current slide for real rules. It then always broadcasts
	/// updateRuleMessage with the rule under "type", which TutorialTile also uses to clear its
	/// MeshAlpha.
	/// </summary>
	private void setRuleField(RuleField.RuleName ruleName)
	{
		if(ruleName != RuleField.RuleName.none)
			ruleField.transform.parent = steps[currentStep].transform;
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
    	hash.Add("type", ruleName);
        NotificationCenter.instance.sendNotify(RuleField.updateRuleMessage, hash);
	}
}
