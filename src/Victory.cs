/*
 * Shows the level-complete panel, which is hidden after Start caches Preferences. initialize
 * displays the new time and the previous time, then saves the result. It also awards an
 * achievement on every tenth level up to 100 and logs the completion.
 */
using UnityEngine;
using Boo.Lang.Runtime;

[System.Serializable]
public class Victory : MonoBehaviour
{
	public virtual void Start()
	{
		mPreferences = ((Preferences)GameObject.Find("Preferences").GetComponent(typeof(Preferences)));
		gameObject.SetActive(false);
	}

	public virtual void initialize(int time)
	{
		int currentLevel = mPreferences.getCurrentLevel();
		int currentDifficulty = mPreferences.getCurrentDifficulty();
		gameObject.SetActive(true);
		mCurrentLevel.text = ("Level " + currentLevel + " complete!");
		mTimeText.text = ("Time: " + mPreferences.getFormatedTime(time));
		// The previous time is read before saveData, which may overwrite it with the new time.
		mLastTimeText.text = ("Previous: " + mPreferences.getFormatedTime(mPreferences.getTime(currentDifficulty, currentLevel)));
		mPreferences.saveData(currentDifficulty, currentLevel, true, time, false);
		string dif = string.Empty;
		if((currentDifficulty == 0))
		{
			dif = "easy";
		}
		else if((currentDifficulty == 1))
		{
			dif = "medium";
		}
		else if((currentDifficulty == 2))
		{
			dif = "hard";
		}
		// Awards for levels 10, 20, … 100. A difficulty outside 0–2 leaves dif empty.
		if((((currentLevel > 0) && (currentLevel <= 100)) && ((currentLevel % 10) == 0)))
		{
			GPGS.AddAchievement(("achievement_" + dif + "_level_" + currentLevel));
		}
		Statistics.LogEvent(("Level Completed: " + currentLevel + " (" + dif + ")"));
	}

	public TextMesh mCurrentLevel;
	public TextMesh mTimeText;
	public TextMesh mLastTimeText;
	Preferences mPreferences;
}
