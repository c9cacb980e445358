/*
 * Fills the level-complete popup each time it is recalled. The recall notification's table
 * supplies the level, completion time and record flag, which become the category-and-number label,
 * the formatted time and the record badge's visibility. The congratulation line is picked at
 * random once, in Awake, rather than on each recall.
 */
using UnityEngine;
using System;
using System.Collections;

public class LevelCompletePopupContentManager : MonoBehaviour
{
	public GameObject levelNumber;
	public GameObject completionTime;
	public GameObject congratulations;
	public GameObject timeText;
	public GameObject timeRecord;

	private static string[] congratulationsMessages = {
		"Well Done!",
		"Good Job!",
		"Nice One!",
		"Great!"
	};
	private int time;
	private int number;
	private bool record;
	private Level.Categories category;
	private TextMesh congratulationsText;

	void Awake (){
		registerListeners();

		congratulationsText = congratulations.GetComponent<TextMesh>();

		// The record badge starts hidden; each recall shows or hides it.
		timeRecord.SetActive(false);

		if (congratulationsText != null) {
			setRandomCongratulationText();
		}
	}

	private void OnDestroy()
	{
		removeListeners();
	}

	private void registerListeners()
	{
		NotificationCenter.instance.addListener("levelCompletePopup" + PopupScript.RECALL, preparePopup);
	}

	private void removeListeners()
	{
		NotificationCenter.instance.removeListener("levelCompletePopup" + PopupScript.RECALL, preparePopup);
	}

	private void preparePopup(Hashtable data)
	{
		acquireContents(data);
		displayContents();
	}

	private void acquireContents (Hashtable data) {
		Level level = (Level)data["level"];
		// Each key must be present with the exact type: a missing time or record unboxes null and
		// throws, and a missing level fails on level.number.
		time = (int)data["time"];
		number = level.number;
		record = (bool)data["record"];
		category = level.packageCategory;
	}

	private void displayContents() {
		levelNumber.GetComponent<TextMesh>().text = category.ToString() + " " + number.ToString();
		completionTime.GetComponent<TextMesh>().text = Utils.timeFormat(time);
		timeRecord.SetActive(record);

		// The badge's parent lays out its children, so it is re-laid out after the badge's
		// visibility changes.
		timeRecord.transform.parent.GetComponent<FlexContainer>().updatePositions();
	}

	private void setRandomCongratulationText(){
		int index = UnityEngine.Random.Range(0, congratulationsMessages.Length);
		congratulationsText.text = congratulationsMessages [index];
	}
}
