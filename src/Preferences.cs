/*
 * Awake keeps this object alive across scene loads, creates the ad and server-data prefabs only
 * when no object with their name exists yet, builds the level and saved-data tables, and reads
 * full-version ownership from the Store object.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public partial class Preferences : MonoBehaviour {
	int DEFAULT_LIFE = 3;
	
	public Transform mAdsPrefab;
	public Transform mServerDataPrefab;
	public Transform mAdmanagerPrefab;
	
	Array mLevels = new Array();
	int[,,] mSavedData;
	int[,] mHighscores;
	int mCurrentLevel = 0;
	int mCurrentDifficulty = 0;
	int[] mLife;
	
	int mMenuTimesShowed = 0;
	int mMenuTimesShowedSession = 0;
	
	bool mFullVersion = false;
	bool mHasRated = false;
	bool mMasterSoundActivated = true;
	bool mMusicActivated = true;
	bool mSFXActivated = true;
    
	public void Awake(){
		Object.DontDestroyOnLoad(gameObject);
    // Instanstiate the proper MoPub prefab and check against duplicates prefabs
    if (GameObject.Find("MoPubAndroidManager")==null){
      Transform aAndroidMopubManager = (Transform)Object.Instantiate(mAdsPrefab);
      // Renaming matters because Instantiate appends "(Clone)", so without it the Find check above
      // would miss this instance and spawn another.
      aAndroidMopubManager.name = "MoPubAndroidManager";
    }
    if (GameObject.Find("AdManager")==null){
      Transform aAdmobManager = (Transform)Object.Instantiate(mAdmanagerPrefab);
      aAdmobManager.name = "AdManager";
    }
    if (GameObject.Find("ServerData")==null){
      Transform aServerData = (Transform)Object.Instantiate(mServerDataPrefab);
      aServerData.name = "ServerData";
    }
		
		generateLevels();
		generateSavedData();
		
		// A GameObject named "Store" must already exist, otherwise Find returns null and
		// GetComponent throws.
		Store aStore = (Store)GameObject.Find("Store").GetComponent(typeof(Store));
		mFullVersion = aStore.HasPurchasedItem("fullgame");
		// Only the session counter is reset here; mMenuTimesShowed keeps its value.
		mMenuTimesShowedSession = 0;
	}
}
