/*
 * Drives the main menu scene: Start builds a fresh Preferences object, caches scene objects,
 * applies saved sound settings, hides every popup and picks at most one startup popup from a visit
 * counter. Each frame Update drags the level list, then turns a finished touch or click into a
 * raycast that touchClick routes by the hit object's name and the current mState. mState holds one
 * of the menu ids. The options menu and the three popups save the state they cover in the single
 * mPrevState and restore it on close, so only one of them may be open at a time. The chosen level
 * and difficulty are written to Preferences before the Game scene loads.
 */
using UnityEngine;

[System.Serializable]
public class MenuHandeler: MonoBehaviour{

	//States
	private int NONE = -1;
	/// <summary>
	/// EASY and MAIN_MENU have no initializer, so both are 0. Difficulty ids also index the saved
	/// data and the per-difficulty Preferences getters, so they must stay 0, 1 and 2.
	/// </summary>
	private int EASY;
	private int MEDIUM = 1;
	private int HARD = 2;
	/// <summary>
	/// Menu ids share values with difficulty ids but are only ever compared with mState.
	/// </summary>
	private int MAIN_MENU;
	private int LEVEL_MENU = 1;
	private int OPTIONS_MENU = 2;
	private int PURCHASE_POPUP = 3;
	private int RATE_POPUP = 4;
	private int LOGIN_POPUP = 5;
	
	//Prefabs
	private Preferences mPreferences;
	public Preferences mPreferencesPrefab;
	public LevelObject mLevelPrefab;
	
	//Attributes
	private int mState;
	/// <summary>
	/// Single slot for the state covered by the options menu or a popup; opening a second one
	/// before closing the first overwrites it.
	/// </summary>
	private int mPrevState;
	/// <summary>
	/// NONE (-1) on the main menu; 0 to 2 while the level list is shown.
	/// </summary>
	private int mDifficulty;
	
	//Objects
	private GameObject mMainMenu;
	private GameObject mLevelMenu;
	private Transform mLevelHolder;
	private OptionsMenu mOptionsMenu;
	private Transform mMusicObject;
	private Transform mSFXObject;
	private Transform mPurchasePopup;
	private Transform mRatePopup;
	private Transform mLoginPopup;
	private Transform mLoadingPopup;
	private Transform mInternetPopup;
	
	//Input flags
	private bool mTouching;
	/// <summary>
	/// Escape counts only as a press followed by a release, both seen by this object.
	/// </summary>
	private bool mBackButtonPressed;
	
	//ShiftScroll attributes
	private float mScrollLevelMenuOffset;
	/// <summary>
	/// Bounds the holder's z is clamped to on release: the minimum is the holder's starting z, and
	/// the maximum is set from the last row built by createLevelMenu.
	/// </summary>
	private float mScrollLevelMinPosZ;
	private float mScrollLevelMaxPosZ;
	private float mScrollStartDistance;
	/// <summary>
	/// Signed z distance moved by the last finished drag; touchClick reads it to tell a tap from a
	/// scroll.
	/// </summary>
	private float mScrollDistance;
	

	//Start function called on start
	public virtual void Start(){
		
		//Intializing preferences
		GameObject prefObject = GameObject.Find("Preferences");
		// Any Preferences object already in the scene is destroyed, and a new one is instantiated
		// under the same name, which OptionsMenu.Start looks up.
		if(prefObject != null)
			Destroy(prefObject);		
		mPreferences = Instantiate(mPreferencesPrefab,Vector3.zero,Quaternion.Euler(0,0,0)) as Preferences;
		mPreferences.name = "Preferences";
		
		
		//Initializing attributes
		mState = MAIN_MENU;
		mDifficulty = NONE;
		
		//Initialising objects
		mMainMenu = GameObject.Find("MainMenu");
		mLevelMenu = GameObject.Find("LevelMenu");
		mLevelHolder = (mLevelMenu.transform).Find("holder");
		mOptionsMenu = (OptionsMenu)GameObject.Find("OptionsMenu").GetComponent(typeof(OptionsMenu));
		Transform sound = (Transform)GameObject.Find("Sound").GetComponent(typeof(Transform));
		mMusicObject = sound.Find("Music");
		mSFXObject = sound.Find("SFX");
		// GameObject.Find skips inactive objects, and OptionsMenu finds its check buttons with it,
		// so the saved sound settings are applied before the options menu is hidden.
		toggleSFX(mPreferences.isSFXActivated());
		toggleMusic(mPreferences.isMusicActivated());
		mOptionsMenu.gameObject.SetActive(false);
		// Each popup is found while still active and then hidden, so the scene must start with all
		// of them active. Otherwise Find returns null and the GetComponent call throws.
		mPurchasePopup = (Transform)GameObject.Find("PurchasePopup").GetComponent(typeof(Transform));
		mPurchasePopup.gameObject.SetActive(false);
		mRatePopup = (Transform)GameObject.Find("RatePopup").GetComponent(typeof(Transform));
		mRatePopup.gameObject.SetActive(false);
		mLoginPopup = (Transform)GameObject.Find("LoginPopup").GetComponent(typeof(Transform));
		mLoginPopup.gameObject.SetActive(false);
		mLoadingPopup = (Transform)GameObject.Find("loadingScreen").GetComponent(typeof(Transform));
		mLoadingPopup.gameObject.SetActive(false);
		mInternetPopup = (Transform)GameObject.Find("InternetPopup").GetComponent(typeof(Transform));
		mInternetPopup.gameObject.SetActive(false);
		
		// The holder's starting z becomes the top scroll bound, and it is restored each time a
		// level list is built.
		mScrollLevelMinPosZ = mLevelHolder.transform.position.z;
		
		//Change menu to main
		changeMenu(MAIN_MENU,NONE);
		
		//Popups handler
		int menuTimesShowed = mPreferences.getMenuTimesShowed();
		if(menuTimesShowed == 0){
			openLoginPopup(true);
			mPreferences.setMenuTimesShowed(menuTimesShowed+1);
		}else if(menuTimesShowed == 3){
			if(!mPreferences.getHasRated())
				openRatePopup(true);
			if(!mPreferences.isFullVersion())
				mPreferences.setMenuTimesShowed(menuTimesShowed+1);
			else
				mPreferences.setMenuTimesShowed(1);
			
		}else if(menuTimesShowed == 5){
			if(!mPreferences.isFullVersion())
				openPurchasePopup(true);
			mPreferences.setMenuTimesShowed(1);
		}else{
			mPreferences.setMenuTimesShowed(menuTimesShowed+1);
		}

		//Get the ad manager and request an add.
		AdManager ad = (AdManager)GameObject.Find("AdManager").GetComponent(typeof(AdManager));
		ad.HideBanner();
		ad.RequestInterstitial(false);

		//Update login button all secondes
		InvokeRepeating("updateLoginOption",0,1);
	}
	
	
	//Update function called each frame
	public virtual void Update(){
		//Update if the list of levels has been shift
		scrollLevelMenu();
		
		if(Input.GetKeyDown(KeyCode.Escape))
			mBackButtonPressed = true;
		// Back fires on release, only after a press was seen, and then clears the flag.
		if(Input.GetKeyUp(KeyCode.Escape) && mBackButtonPressed){
			backButtonPressed();
			mBackButtonPressed = false;
		}
		
		//Track if the screen is touch
		if(Input.touchCount>0 || (Input.GetMouseButton(0) && Application.platform == RuntimePlatform.Android))
			mTouching = true;
		// On Android a held mouse button stands for the touch and its release ends it; elsewhere
		// the touch ends when touchCount drops to 0. scrollLevelMenu ran earlier this frame, so on
		// the release frame mScrollDistance already holds the finished drag when touchClick checks
		// it.
		if(mTouching){
			//When a finger leave the screen it call touchClick.
			if(((Input.touchCount==0) && (Application.platform!=RuntimePlatform.Android)) ||
				    (Input.GetMouseButtonUp(0) && Application.platform == RuntimePlatform.Android)){
				touchClick();
				mTouching=false;
			}
		}
	}

	//Called when a finger leave the screen, it will check where has been touch
	public virtual void touchClick(){
		RaycastHit hit = new RaycastHit();
		// A tap that hits no collider is ignored.
		if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit)){
			// While the internet popup is up, only its two buttons respond.
			if(!mInternetPopup.gameObject.activeSelf){
				// These are sequential ifs, not else-ifs, so a state changed here also steers the
				// later blocks on the same hit. After a mode button switches to LEVEL_MENU, the
				// name "easyMode" matches nothing there.
				if(mState==MAIN_MENU){  //Main menu State
					if(hit.transform.name == "easyMode") 
						changeMenu(LEVEL_MENU,EASY);
					if(hit.transform.name == "normalMode")
						changeMenu(LEVEL_MENU,MEDIUM);
					if(hit.transform.name == "hardMode")
						changeMenu(LEVEL_MENU,HARD);
				}
				if(mState==LEVEL_MENU){ //Play the choosen level (if selected)
					for(var i=1;i<=mPreferences.getLevelAmount();i++){
						if(hit.transform.name == "level_"+i &&
						    Mathf.Sqrt(Mathf.Pow(mScrollDistance,2))<15){
							var levelObject = (LevelObject)hit.transform.gameObject.GetComponent("LevelObject");
							// Locked levels ignore taps. The level and difficulty are stored, and
							// the loading screen is shown, before the Game scene loads.
							if(levelObject.isUnlocked()){
								mPreferences.setCurrentLevel(i);
								mPreferences.setCurrentDifficulty(mDifficulty);
								mLoadingPopup.gameObject.SetActive(true);
								Application.LoadLevel("Game");
							}
						}
					}
					
				}
				
				if(mState==MAIN_MENU || mState==LEVEL_MENU){ //If in Main menu or Level selection menu
					if(hit.transform.name == "navbarOptions")
						optionsButtonPressed();
					if(hit.transform.name == "navbarBack")
						backButtonPressed();
					if(hit.transform.name == "navbarLeaderboards")
						leaderboardsButtonPressed();
					if(hit.transform.name == "navbarAchievements")
						achievementsButtonPressed();
				}else if(mState==OPTIONS_MENU){ //If in Options menu
					// Any hit in the options menu that is not one of its buttons falls to the
					// final else and closes the menu.
					if(hit.transform.name == "optionsSFX") 
						toggleSFX(!mPreferences.isSFXActivated());
					else if(hit.transform.name == "optionsMusic")
						toggleMusic(!mPreferences.isMusicActivated());
					else if(hit.transform.name == "optionsRateGame"){
						// closeOptions restores mState first, so a popup opened next saves the
						// menu behind the options menu in mPrevState, not OPTIONS_MENU.
						closeOptions();
						rateGame();
					}else if(hit.transform.name == "optionsGetFull"){
						closeOptions();
						openStore();
					}else if(hit.transform.name == "optionsLogout"){
						closeOptions();
						logoutLogin();
					}else if(hit.transform.name == "optionsSubmitHS"){
						closeOptions();
						submitHS();
					}else
						optionsButtonPressed();
				}else if(mState==PURCHASE_POPUP){ // If in purchase popup
					if(hit.transform.name == "purchasePopupClose")
						openPurchasePopup(false);
					if(hit.transform.name == "purchasePopupOpen"){
						openStore();
						openPurchasePopup(false);
					}
				}else if(mState==RATE_POPUP){ //If in rate popup
					if(hit.transform.name == "ratePopupClose")
						openRatePopup(false);
					if(hit.transform.name == "ratePopupOpen"){
						rateGame();
						openRatePopup(false);
					}
				}else if (mState==LOGIN_POPUP){ //If in login popup
					if(hit.transform.name == "loginPopupClose")
						openLoginPopup(false);
					if(hit.transform.name == "loginPopupOpen"){
						loginFromPopup();
						openLoginPopup(false);
					}
				}
			}else{ //If the internet popup is active
				if(hit.transform.name == "internetPopupClose")
					mInternetPopup.gameObject.SetActive(false);
				if(hit.transform.name == "internetPopupOpen"){
					mInternetPopup.gameObject.SetActive(false);
					loginFromPopup();
				}		
			}
		}
	}
	
	public virtual void logoutLogin(){
		// Acts as a toggle. When logged out and online it logs in, when offline it shows the
		// internet popup, and otherwise it logs out.
		if(!GPGS.IsLoggedIn()){
			if(Application.internetReachability!=NetworkReachability.NotReachable)
				GPGS.Login();
			else
				mInternetPopup.gameObject.SetActive(true);
		}else
			GPGS.Logout ();
	}

	/// <summary>
	/// Without a login, this and the achievements button open the login popup instead.
	/// </summary>
	public virtual void leaderboardsButtonPressed(){
		if(!GPGS.IsLoggedIn())
			openLoginPopup(true);
		else
			GPGS.ShowLeaderboards();
	}
	public virtual void achievementsButtonPressed(){
		if(!GPGS.IsLoggedIn())
			openLoginPopup(true);
		else
			GPGS.ShowAchievements();
	}

	public virtual void backButtonPressed(){
		// There is no branch for popup states, so Escape does nothing while a popup is open.
		if(mState==OPTIONS_MENU) //Open/Close the options menu
			optionsButtonPressed();
		else if(mState==LEVEL_MENU) //Change menu to main menu
			changeMenu(MAIN_MENU,NONE);
		else if(mState==MAIN_MENU) //Quit the application
			Application.Quit();
	}

	
	//Change the current menu to show 
	public virtual void changeMenu(int state, int difficulty){
		
		mDifficulty = difficulty;
		mState = state;
		// Only LEVEL_MENU and MAIN_MENU change the visible menu; any other id only sets mState and
		// mDifficulty. The list is rebuilt before updateBottomBar reads mDifficulty.
		if(state == LEVEL_MENU){
			createLevelMenu();
			mMainMenu.SetActive(false);
			mLevelMenu.SetActive(true);
			updateBottomBar();
		}else if(state == MAIN_MENU){
			mMainMenu.SetActive(true);
			mLevelMenu.SetActive(false);
			updateMainMenu();
		}
	}
	
	//Create level presentation menu
	public virtual void createLevelMenu()
	{
		// savedData is indexed [difficulty, level-1, field], so mDifficulty must be 0 to 2 here.
		var savedData = mPreferences.getSavedData();
		LevelObject tempLevel = null;
		Vector3 sizes = new Vector3();
		float startX;
		float x = mLevelPrefab.transform.position.x;
		startX = x;
		float y = mLevelPrefab.transform.position.y;
		float z = mLevelPrefab.transform.position.z;

		// The previous list's level objects are destroyed and the holder is moved back to its top
		// before the new grid is laid out.
		foreach(Transform child in mLevelHolder){
			Destroy(child.gameObject);
		}
		// A new list starts at the top, wherever the last scroll left the holder.
		Vector3 holderPos = mLevelHolder.position;
		holderPos.z = mScrollLevelMinPosZ;
		mLevelHolder.position = holderPos;
		
		// Levels sit four to a row: x steps by 1.05 widths, and after every fourth level x returns
		// to startX and z drops by 1.05 depths.
		for(var i=1; i<=mPreferences.getLevelAmount();i++)
		{
			
			tempLevel =(LevelObject) Instantiate(mLevelPrefab, new Vector3(x, y, z), mLevelPrefab.transform.rotation);
			sizes = tempLevel.collider.bounds.size;
			tempLevel.transform.parent = mLevelHolder;
			// Level 1 is unlocked; any other level i is unlocked when field 0 of level i-1 equals
			// 1.
			tempLevel.initialize(i,(i==1 || savedData[mDifficulty,i-2,0]==1),savedData[mDifficulty,i-1,1]);
			x+=sizes.x*1.05f;
			// Recomputed for each level, so the final value comes from the last row's z plus 0.6
			// depths. Example: prefab z 0, depth 2, eight levels. Level 4 gives 1.2, then z
			// becomes -2.1, and levels 5 to 8 give 2.1 + 1.2 = 3.3.
			mScrollLevelMaxPosZ= -z+sizes.z*0.6f;
			if(i%4==0)
			{
				x = startX;
				z-=sizes.z*1.05f;
			}
		}
		
	}
	
	public virtual void scrollLevelMenu(){
		if(mState==LEVEL_MENU){//If in the level selection menu
			if(mTouching || (Input.GetMouseButton(0) && Application.platform == RuntimePlatform.Android))
			{
				// The finger is projected into the world at the screen depth of this object's
				// position.
				Vector3 objectScreenPos = Camera.main.WorldToScreenPoint(transform.position);
				Vector3 mousePos = Input.mousePosition;
				Vector3 targetPoint = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x,mousePos.y, objectScreenPos.z));
				// On the first frame of a drag, the offset stops the holder from jumping to the
				// finger, and the start z is saved to measure the drag.
				if(mScrollLevelMenuOffset==0){
					mScrollLevelMenuOffset = mLevelHolder.position.z - targetPoint.z;
					mScrollStartDistance = mLevelHolder.position.z;
				}
				float posZ = targetPoint.z + mScrollLevelMenuOffset;
				Vector3 newPos = mLevelHolder.position;
				newPos.z = posZ;
				mLevelHolder.position = newPos;
			}
			//If touching stop
			if(mTouching){
				if(((Input.touchCount==0) && (Application.platform!=RuntimePlatform.Android)) ||
				    (Input.GetMouseButtonUp(0) && Application.platform == RuntimePlatform.Android)){
					// On release the drag distance is stored for touchClick, and the offset is
					// cleared so the next drag captures it again. The holder is then clamped
					// between the min and max bounds.
					if(mScrollDistance!=(mScrollStartDistance-mLevelHolder.position.z))
						mScrollDistance=(mScrollStartDistance-mLevelHolder.position.z);
					mScrollLevelMenuOffset=0;
					if(mLevelHolder.position.z<mScrollLevelMinPosZ){
						float posZ = mScrollLevelMinPosZ;
						Vector3 newPos = mLevelHolder.position;
						newPos.z = posZ;
						mLevelHolder.position = newPos;
					}
					if(mLevelHolder.position.z>mScrollLevelMaxPosZ){
						float posZ = mScrollLevelMaxPosZ;
						Vector3 newPos = mLevelHolder.position;
						newPos.z = posZ;
						mLevelHolder.position = newPos;
					}
				}
			}
		}
	}
	
	public virtual void updateMainMenu(){
		// Index i doubles as the difficulty id 0 to 2, so the names must stay in EASY, MEDIUM,
		// HARD order.
		var difficulty = new string[3]{"easyMode","normalMode","hardMode"};
		for(var i=0; i<difficulty.Length;i++){
			var diff = mMainMenu.transform.Find(difficulty[i]);
			var currentData = diff.transform.Find("currentgame");
			var recordData = diff.transform.Find("highscore"); 
			//User Data
			var currLevelText = (TextMesh)currentData.Find("level").gameObject.GetComponent(typeof(TextMesh));
			var currTimeText = (TextMesh)currentData.Find("time").gameObject.GetComponent(typeof(TextMesh));
			//Record Data
			var recordLevelText = (TextMesh)recordData.Find("level").gameObject.GetComponent(typeof(TextMesh));
			var recordTimeText = (TextMesh)recordData.Find("time").gameObject.GetComponent(typeof(TextMesh));
			//Updating
			currLevelText.text = "Level: "+mPreferences.getLastLevel(i);
			currTimeText.text = "Time: "+mPreferences.getFormatedTime(mPreferences.getTotalTime(i));
			var levelRecord = mPreferences.getLevelRecord(i);
			// A level record of 0 means none yet and shows "-"; the object cast lets the
			// conditional mix an int and a string.
			recordLevelText.text = "Level: "+((levelRecord!=0)?(object)levelRecord:"-");
			recordTimeText.text = "Time: "+mPreferences.getFormatedTime(mPreferences.getTimeRecord(i));
		}
	}

	
	public virtual void updateBottomBar(){
		var bottomBar = mLevelMenu.transform.Find("bottombar");
		var timeText = (TextMesh)bottomBar.Find("time").gameObject.GetComponent(typeof(TextMesh));
		var lifeText = (TextMesh)bottomBar.Find("life").gameObject.GetComponent(typeof(TextMesh));
		var difficultyText = (TextMesh)bottomBar.Find("difficulty").gameObject.GetComponent(typeof(TextMesh));
		
		timeText.text = mPreferences.getFormatedTime(mPreferences.getTotalTime(mDifficulty));
		// Opening the easy level list tops its lives up to at least 3.
		if(mDifficulty==EASY && mPreferences.getLife(mDifficulty)<3)
			mPreferences.setLife(EASY, 3);
		lifeText.text = ""+mPreferences.getLife(mDifficulty);
		string difficultyName = null;
		if(mDifficulty==EASY)
			difficultyName = "Easy";
		if(mDifficulty==MEDIUM)
			difficultyName = "Normal";
		if(mDifficulty==HARD)
			difficultyName = "Hard";
		difficultyText.text = difficultyName;
	}

	//Option button pressed
	public virtual void optionsButtonPressed(){
		// Opening the options menu saves the current state in mPrevState, and closeOptions
		// restores it.
		if(mState==OPTIONS_MENU)//If in Options menu
			closeOptions();
		else{//If not in Options menu
			mOptionsMenu.gameObject.SetActive(true);
			mPrevState = mState;
			mState = OPTIONS_MENU;
		}

	}

	//Close options menu
	public virtual void closeOptions(){
		mOptionsMenu.gameObject.SetActive(false);
		mState = mPrevState;
	}
	
	//Toogle SFX in the options menu
	public virtual void toggleSFX(bool b){
		// Saves the setting, updates the check button and enables or disables the matching sound
		// object; toggleMusic does the same for music.
		mPreferences.setSFXActivated(b);
		mOptionsMenu.toggleSFX(b);
		mSFXObject.gameObject.SetActive(b);
	}

	//Toogle Music in the options menu
	public virtual void toggleMusic(bool b){
		mPreferences.setMusicActivated(b);
		mOptionsMenu.toggleMusic(b);
		mMusicObject.gameObject.SetActive(b);
	}

	//Rate the Game in the options menu
	public virtual void rateGame(){
		// Marks the game as rated before opening the store page, then reloads the Menu scene,
		// which reruns Start.
		mPreferences.setHasRated(true);
		
		Application.OpenURL("market://details?id=com.example.game.BreakTheBlocks");
		Application.LoadLevel("Menu");
	}

	//Open the store in the Options menu
	public virtual void openStore(){
		// Does nothing when the full version is already owned.
		if(!mPreferences.isFullVersion()){
			var store = (Store)GameObject.Find("Store").GetComponent(typeof(Store));
			store.OpenStore("fullgame");
		}
	}

	//Open/Close the purchase popup in the Options menu
	public virtual void openPurchasePopup(bool b){
		// All three popup methods follow this pattern: opening saves mState in mPrevState, and
		// closing restores it.
		mPurchasePopup.gameObject.SetActive(b);
		if(b){
			mPrevState = mState;
			mState = PURCHASE_POPUP;
		}else
			mState = mPrevState;
	}
	
	//Open/Close the rate popup in the Options menu
	public virtual void openRatePopup(bool b){
		mRatePopup.gameObject.SetActive(b);
		if(b){
			mPrevState = mState;
			mState = RATE_POPUP;
		}else
			mState = mPrevState;
	}

	//Open/Close the login popup in the Options menu
	public virtual void openLoginPopup(bool b){
		mLoginPopup.gameObject.SetActive(b);
		if(b){
			mPrevState = mState;
			mState = LOGIN_POPUP;
		}else
			mState = mPrevState;
	}

	public virtual void loginFromPopup(){
		// Unlike logoutLogin, this never logs out.
		if(!GPGS.IsLoggedIn()){
			if(Application.internetReachability!=NetworkReachability.NotReachable)
				GPGS.Login();
			else
				mInternetPopup.gameObject.SetActive(true);
		}
	}

	//Function called every 1 second : update the state of the login button
	public virtual void updateLoginOption(){
		mOptionsMenu.toggleLoginOption(GPGS.IsLoggedIn());
	}

	public virtual void submitHS(){
		// When logged in, submits the level and time records of all three difficulties; otherwise
		// it opens the login popup.
		if(!GPGS.IsLoggedIn())
			openLoginPopup(true);
		else
			for(var i=0; i<3; i++)
				mPreferences.addLeaderboardScore(i, mPreferences.getLevelRecord(i), mPreferences.getTimeRecord(i));
	}
}
