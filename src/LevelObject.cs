/*
 * Drives one entry in a level list. Awake caches the complete and incomplete child sections and
 * the text meshes inside the complete one. initialize then renames the object after its level
 * number and shows the matching section.
 */
using UnityEngine;

[System.Serializable]
public class LevelObject : MonoBehaviour
{
	private Preferences mPreferences;
	private TextMesh mLevelNRText;
	private TextMesh mTimeText;
	private Transform mUnlockedSection;
	private Transform mLockedSection;
	private bool mUnlocked;
	
	public void Awake () {
		mPreferences = (Preferences) GameObject.Find ("Preferences").GetComponent (typeof(Preferences));
		mUnlockedSection = transform.Find("complete");
		mLockedSection = transform.Find("incomplete");
		mLevelNRText = (TextMesh) mUnlockedSection.Find ("level_nr").GetComponent (typeof(TextMesh));
		mTimeText = (TextMesh) mUnlockedSection.Find ("time").GetComponent (typeof(TextMesh));
	}
	
	public void initialize (int n, bool unlocked, int time) {
		name = "level_"+n;
		
		if(unlocked) {
			mLevelNRText.text = "" + n;
			mTimeText.text = ""+mPreferences.getFormatedTime(time);
			// Only one of the two sections stays active.
			mLockedSection.gameObject.SetActive(false);
		}else
			mUnlockedSection.gameObject.SetActive(false);
		
		mUnlocked = unlocked;
	}
	
	public bool isUnlocked () {
		return mUnlocked;
	}
}
