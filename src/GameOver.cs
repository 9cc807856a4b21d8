/*
 * Fills in and shows the game-over panel. On Start the panel hides itself; initialize writes the
 * reached level, the record, the total time, a login-dependent message and a replay label for the
 * difficulty. It then logs the failure and resets the stored data for that difficulty.
 */
using UnityEngine;

[System.Serializable]
public class GameOver : MonoBehaviour
{	
	public TextMesh mLevelReached;
	public TextMesh mLevelRecord;
	public TextMesh mTotalTime;
	public TextMesh mNewGameText;
	public TextMesh mInfoText;

	private Preferences mPreferences;
	
	public void Start ()
	{
		mPreferences = (Preferences) GameObject.Find ("Preferences").GetComponent (typeof(Preferences));
		gameObject.SetActive(false);
	}
	
	public void initialize () {
		mLevelReached.text = "You made it to level: " + mPreferences.getLastLevel(mPreferences.getCurrentDifficulty()) + "!";
		mLevelRecord.text = "Highscore: " + mPreferences.getLevelRecord(mPreferences.getCurrentDifficulty());
		mTotalTime.text = "Time: "+mPreferences.getFormatedTime(mPreferences.getTotalTime(mPreferences.getCurrentDifficulty()));
		
		if(GPGS.IsLoggedIn())
			mInfoText.text = "Your score has been submitted!";
		else
			mInfoText.text = "Not logged in, submit score later!";
		
		string d = null;
		
		if(mPreferences.getCurrentDifficulty () == 0)
			d = "easy";
		else if(mPreferences.getCurrentDifficulty () == 1)
			d = "normal";
		else if(mPreferences.getCurrentDifficulty () == 2)
			d = "hard";
		
		if(mPreferences.getCurrentDifficulty() == 0)
			mNewGameText.text = "Replay";
		
		if(mPreferences.getCurrentDifficulty() == 1)
			mNewGameText.text = "Replay from level: " + ((mPreferences.getLastLevel(mPreferences.getCurrentDifficulty())-1)/10*10+1);
		
		if(mPreferences.getCurrentDifficulty() == 2)
			mNewGameText.text = "Start a new game (hard)";
		
		Statistics.LogEvent("Level Failed: " + mPreferences.getLastLevel(mPreferences.getCurrentDifficulty())+" ("+d+")");
		
		// The reset comes after every text is built, because those texts read the stored values.
		mPreferences.resetData(mPreferences.getCurrentDifficulty());
		
		gameObject.SetActive(true);
	}
}
