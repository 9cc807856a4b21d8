/*
 * Runs one play session. On start it builds the level from stored preferences, spawns the first
 * ball and sets up the sound and pause icons. Each frame it turns Escape presses and finished
 * touches into pause toggles, button actions or clicks passed on to the balls. Pause and resume
 * reach the player, balls, timer and powerups, and the paused span is fed back so timed effects do
 * not expire early. Lives, active balls and remaining bricks decide the end: mGameState goes from
 * 0 to 1 on victory or 2 on game over, and resume does nothing after either.
 */
using UnityEngine;

[System.Serializable]
public class GameHandeler : MonoBehaviour
{
	/// <summary>
	/// Seconds a brick reveal or hide lasts before Update reverts it; it is compared against
	/// Time.time.
	/// </summary>
	private int INVISIBLE_CD = 5;
	/// <summary>
	/// Every ball spawned this session. Entries are not removed here, so balls destroyed later read
	/// as null and each loop skips them.
	/// </summary>
	public UnityScript.Lang.Array mBalls = new UnityScript.Lang.Array();
	public Player mPlayer;
	public Timer mTimer;
	public TextMesh mLifeText;
	public Transform mBallPrefab;
	
	private Preferences mPreferences;
	private GameOver mGameOver;
	private GameObject mPauseScreen;
	private Victory mVictoryScreen;
	
	private bool mTouching;
	private bool mBackButtonPressed;
	private bool mPaused;
	/// <summary>
	/// 0 while playing, 1 after victory, 2 after game over; any non-zero value blocks resume.
	/// </summary>
	private int mGameState;
	/// <summary>
	/// Balls in play; when this reaches zero a life is lost and a replacement ball is spawned.
	/// </summary>
	private int mBallsActive;
	
	/// <summary>
	/// Whole-second Time.time when the current reveal or hide began; resume pushes it forward by
	/// the time spent paused.
	/// </summary>
	private int mInvisibleTimer;
	private bool mShowInvisibles;
	private bool mHideAll;
	
	public AudioSource[] mSounds;
	public AudioClip[] mSoundClips;

	public void Start ()
	{	
		mPreferences = (Preferences) GameObject.Find ("Preferences").GetComponent (typeof(Preferences));
		mGameOver = (GameOver) GameObject.Find ("GameOver").GetComponent (typeof(GameOver));
		mPauseScreen = GameObject.Find ("Pause");
		mVictoryScreen = (Victory) GameObject.Find ("Victory").GetComponent (typeof(Victory));
		
		mPauseScreen.SetActive(false);
		
		LevelHandeler lHandeler = (LevelHandeler) GetComponent(typeof(LevelHandeler));
		// The level index comes from preferences, so the scene reloads in touchClick choose their
		// level by changing the stored current level first.
		lHandeler.createLevel(mPreferences.getLevel(mPreferences.getCurrentLevel()));

		toggleMasterSound(mPreferences.isMusicActivated () || mPreferences.isSFXActivated ());

		mTouching = false;
		mGameState = 0;
		mBallsActive = 0;
		// Counts the first ball, leaving mBallsActive at 1.
		addBall();

		// On difficulty 0, a player who arrives with fewer than three lives is topped up to three
		// before the display is drawn.
		if(mPreferences.getCurrentDifficulty() == 0 && mPreferences.getLife(mPreferences.getCurrentDifficulty()) < 3)
			mPreferences.setLife(0, 3);

		updateLife();

		AdManager adManager = (AdManager) GameObject.Find ("AdManager").GetComponent (typeof(AdManager));
		adManager.ShowBanner ();

		GameObject pauseButton = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navPause").Find ("unpause_ic").gameObject;
		pauseButton.SetActive (false);
	}

	public void Update ()
	{
		// Android Back button (Escape keypress)
		if(Input.GetKeyDown(KeyCode.Escape))
			mBackButtonPressed = true;

		// Acting on release after a seen press fires the toggle once per press, not on every frame
		// the key is held.
		if(Input.GetKeyUp(KeyCode.Escape) && mBackButtonPressed) {
			backButtonPressed();

			mBackButtonPressed = false;
		}

		// Catch left mouse clicks and Touches
		if(Input.touchCount > 0 || (Input.GetMouseButton(0) && Application.platform == RuntimePlatform.WindowsEditor))
			mTouching = true;

		// The click is delivered on release: on a device when no touches remain, in the Windows
		// editor when the left button goes up.
		if(mTouching)
		if(Input.touchCount == 0 && Application.platform != RuntimePlatform.WindowsEditor || ( Input.GetMouseButtonUp(0) && Application.platform == RuntimePlatform.WindowsEditor )) {
			touchClick();
			mTouching = false;
		}
		
		if(!mPaused) {
			// Display invisible bricks
			if(mShowInvisibles && !(Time.time <= mInvisibleTimer + INVISIBLE_CD))
				hideInvisiblesBricks();

			if(mHideAll && !(Time.time <= mInvisibleTimer + INVISIBLE_CD))
				showAllBricks();
		}
	}

	// Get all objects touched
	public void touchClick () {
		bool hit = false;

		RaycastHit hitRay = new RaycastHit();

		// Buttons are matched by the name of the object under the pointer.
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitRay))
		{
			// Gameover, Pause & Victory
			if(hitRay.transform.name == "gameoverNew") {
				// Restarts at the stored last level of the current difficulty by reloading the
				// scene, which runs Start again.
				mPreferences.setCurrentLevel(mPreferences.getLastLevel(mPreferences.getCurrentDifficulty()));
				mPreferences.setCurrentDifficulty(mPreferences.getCurrentDifficulty());
				
				Application.LoadLevel("Game");
			}

			if(hitRay.transform.name == "gameoverExit" || hitRay.transform.name == "pauseExit" || hitRay.transform.name == "victoryExit") {
				Application.LoadLevel("Menu");
			}

			if(hitRay.transform.name == "pauseRetry" || hitRay.transform.name == "victoryRetry") {
				Application.LoadLevel("Game");
			}

			// Resume game
			if(hitRay.transform.name == "pauseContinue") {
				backButtonPressed();
			}

			// Go to next level
			if(hitRay.transform.name == "victoryContinue" && mPreferences.getCurrentLevel()+1 <= mPreferences.getLevelAmount()) {
				mPreferences.setCurrentLevel(mPreferences.getCurrentLevel()+1);
				mPreferences.setCurrentDifficulty(mPreferences.getCurrentDifficulty());
				
				Application.LoadLevel("Game");
			}

			// Toggle pause button
			if(hitRay.transform.name == "navPause") {
				backButtonPressed();

				hit = true;
			}

			// Toggle sound button
			if(hitRay.transform.name == "navSound") {
				// Switches between all sound off and sound on, judged by whether either setting is
				// on now.
				toggleMasterSound(!(mPreferences.isMusicActivated () || mPreferences.isSFXActivated ()));

				hit = true;
			}
		}

		// Balls get the tap only while playing, and only when it did not hit a navbar button.
		if (!mPaused && !hit) {
			// Notify balls of click
			Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];
	
			for(int i=0;i<balls.Length;i++)
			if(balls[i] != null)
				balls[i].touchClick();
		}
	}

	// Toggle music and sound effects
	public void toggleMasterSound(bool b)
	{
		GameObject navImage = null;
		
		// Hide mute
		navImage = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navSound").Find ("mute_ic").gameObject;
		// b true shows the mute icon and hides the unmute icon; false does the reverse.
		navImage.SetActive(b);
		
		// Show unmute
		navImage = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navSound").Find ("unmute_ic").gameObject;
		navImage.SetActive(!b);
		
		// Turning on restores both settings only when both are off, so a single enabled one is
		// left as it is; turning off clears both. The music object then follows the music setting
		// alone.
		if(b){
			if(!mPreferences.isMusicActivated() && !mPreferences.isSFXActivated()) {
				mPreferences.setMusicActivated(true);
				mPreferences.setSFXActivated(true);
			}
		} else {
			mPreferences.setMusicActivated(false);
			mPreferences.setSFXActivated(false);
		}
		
		toggleMusic(mPreferences.isMusicActivated());
	}

	// Pause game
	public void backButtonPressed () {
		GameObject navImage = null;

		// Alternates between pause and resume and swaps the navbar icons to match.
		if(!mPaused) {
			pause(true);

			// Hide pause24_ic
			navImage = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navPause").Find ("pause_ic").gameObject;
			navImage.SetActive(false);
			
			// Show unpause24_ic
			navImage = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navPause").Find ("unpause_ic").gameObject;
			navImage.SetActive(true);
		} else {
			resume(true);

			// Show pause24_ic
			navImage = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navPause").Find ("pause_ic").gameObject;
			navImage.SetActive(true);
			
			// Hide unpause24_ic
			navImage = ((Transform)GameObject.Find ("Navbar").GetComponent (typeof(Transform))).Find ("navPause").Find ("unpause_ic").gameObject;
			navImage.SetActive(false);
		}
	}

	// Pause game
	public void pause (bool show) {
		mPlayer.pause();
		
		Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];
		
		for(int i=0;i<balls.Length;i++)
		if(balls[i] != null)
			balls[i].pause();

		mTimer.pause();
		
		Powerup[] powerups = getAllPowerups();
		
		for(int i=0;i<powerups.Length;i++)
			powerups[i].pause();
	
		mPaused = true;

		// Victory and game over pass false, so their own screens appear instead of the pause
		// screen.
		if(show)
			mPauseScreen.SetActive(true);
	}

	// Resume game
	public void resume (bool hide) {
		// A game that ended in victory or game over stays frozen.
		if(mGameState > 0)
			return;

		// Resume time and return time difference
		int dif = mTimer.resume();

		// Moving the start by the paused span keeps the effect from expiring during the pause;
		// e.g. with dif 3, a hide started at 10 now ends after 18 instead of 15.
		if(mShowInvisibles || mHideAll)
			mInvisibleTimer += dif;

		// Resume player speed
		mPlayer.resume(dif);

		// Resume speed
		Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];
		
		for(int i=0;i<balls.Length;i++)
		if(balls[i] != null)
			balls[i].resume(dif);

		// Resume powerups
		Powerup[] powerups = getAllPowerups();
		
		for(int i=0;i<powerups.Length;i++)
			powerups[i].resume();

		mPaused = false;

		if(hide)
			mPauseScreen.SetActive(false);
	}
	
	public Timer getTimer () {
		return mTimer;
	}
	
	// Increase speed for each ball
	public void addBallsSpeed (float s) {
		Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];
		
		for(int i=0;i<balls.Length;i++)
		if(balls[i] != null)
			balls[i].addSpeed(s);
	}
	
	public void addBall () {
		// Spawns at the player's x and z, at the prefab's own height, with no rotation.
		Transform b = (Transform) Instantiate(mBallPrefab, new Vector3 (mPlayer.transform.position.x, mBallPrefab.position.y, mPlayer.transform.position.z), Quaternion.Euler(0, 0, 0));
		Ball ballScript = (Ball) b.gameObject.GetComponent(typeof(Ball));
		
		// Attach the new ball to the player untill the initial one has beed release
		bool ballHeld = false;
		
		Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];
		
		// Any existing ball that is not active means one is still held, so the new ball is also
		// attached to the player and fired.
		for(int i=0;i<balls.Length;i++)
		if(balls[i] != null && !balls[i].isActive())
				ballHeld = true;

		if(ballHeld) {
			ballScript.followPlayer();
			ballScript.fire();
		}
	
		mBalls.Add(ballScript);
		addBallsActive(1);
	}
	
	public Ball[] getBalls () {
		return mBalls.ToBuiltin(typeof(Ball)) as Ball[];
	}
	
	// Keep track of all active balls
	public void addBallsActive (int n) {

		mBallsActive += n;

		// Losing the last ball first spawns a replacement, which brings the count back to 1, then
		// takes a life and plays sound index 4; e.g. one ball with n = -1 gives 0, then 1 again
		// after addBall.
		if(mBallsActive == 0) {
			addBall ();

			addLife(-1);

			playSound(4);
		}
	}
	
	public void setFireball () {
		bool done = false;
		
		Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];
		
		// Stops after the first ball that is not already a fireball, so each call converts at most
		// one ball.
		for(int i=0;i<balls.Length && !done;i++)
		if(balls[i] != null && !balls[i].isFireball())
		{
				balls[i].setFireball(true);
				done = true;
		}
	}
	
	public void addLife (int n) {
		int life = mPreferences.getLife(mPreferences.getCurrentDifficulty());
		life += n;
		
		// Lives stay between 0 and 5; e.g. 5 plus 1 stays 5, and 1 minus 2 becomes 0.
		if(life > 5)
			life = 5;
		
		if(life <= 0)
			life = 0;
		
		mPreferences.setLife(mPreferences.getCurrentDifficulty(), life);
		
		// gameOver runs before updateLife, so the state is already 2 and the display is cleared.
		if(life == 0)
			gameOver ();
	
		updateLife ();
	}
	
	public void updateLife () {
		string ls = string.Empty;
		
		int life = mPreferences.getLife(mPreferences.getCurrentDifficulty());
		if(mGameState == 2)
			life = 0;

		// Draws one dash per life with spaces between; e.g. 3 lives gives "- - -".
		for(int i=0;i<life;i++) {
			ls += "-";
			
			if(i != life-1)
				ls += " ";
		}
		
		mLifeText.text = ls;
	}
	
	public void removeBuffs () {
		mPlayer.removeBuffs ();

		bool firstKept = false;
		
		Ball[] balls = mBalls.ToBuiltin(typeof(Ball)) as Ball[];

		// Super ball gets deleted
		for(int i=0;i<balls.Length;i++)
		if(balls[i] != null){
			if(firstKept)
				balls[i].die();
			else
				balls[i].removeBuffs ();
			
			firstKept = true;
		}
	}
	
	public Brick[] getAllBricks () {
		GameObject level = GameObject.Find ("Level");
		// Bricks are found under the Level object, where createLevel parents them; this overload
		// returns only components on active objects.
		return level.GetComponentsInChildren<Brick> ();
	}
	
	public Powerup[] getAllPowerups () {
		GameObject powerups = GameObject.Find ("Powerups");
		return powerups.GetComponentsInChildren<Powerup> ();
	}
	
	public void showInvisiblesBricks () {
		Brick[] bricks = getAllBricks ();
		for(int i=0;i<bricks.Length;i++)
			if(bricks[i].isInvisible())
				bricks[i].setInvisible(false);
	
		// Starts the revert clock for Update and cancels any hide-all in progress, so only one
		// effect is timed at a time.
		mInvisibleTimer = (int)Time.time;
		mShowInvisibles = true;
		mHideAll = false;
	}
	
	public void hideInvisiblesBricks () {
		Brick[] bricks = getAllBricks ();
		for(int i=0;i<bricks.Length;i++)
			if(bricks[i].getType() == 4 && bricks[i].getHealth() == bricks[i].getCurrentHealth() && !bricks[i].isInvisible())
				bricks[i].setInvisible(true);

		mShowInvisibles = false;
	}
	
	public void hideAllBricks () {
		Brick[] bricks = getAllBricks ();
		for(int i=0;i<bricks.Length;i++)
			bricks[i].setInvisible(true);
	
		mInvisibleTimer = (int)Time.time;
		mHideAll = true;
		mShowInvisibles = false;
	}
	
	public void showAllBricks () {
		Brick[] bricks = getAllBricks ();
		for(int i=0;i<bricks.Length;i++)
			if(bricks[i].getType() != 4 || (bricks[i].getType() == 4 && bricks[i].getHealth() != bricks[i].getCurrentHealth()))
				bricks[i].setInvisible(false);
	
		mHideAll = false;
	}
	
	public void checkRemainingBricks () {
		int rBricks = 0;
		
		Brick[] bricks = getAllBricks ();
		for(int i=0;i<bricks.Length;i++)
			if(bricks[i].isActive() && bricks[i].getType() != 2)
				if(bricks[i].getType() == 4) {
					if(bricks[i].getCurrentHealth () != bricks[i].getHealth())
						rBricks++;
				} else
					rBricks++;
		
		// The victory opens once, while the game still runs.
		if (rBricks == 0 && mGameState == 0) {
			mGameState = 1;
			pause(false);
			mVictoryScreen.initialize(mTimer.getTime());
			playSound(5);
			toggleMusic(false);
		}
	}
	
	public void gameOver () {
		// Set before pause, so resume stays blocked and updateLife shows no lives.
		mGameState = 2;
		pause(false);
		mGameOver.initialize();
		playSound(6);
		toggleMusic(false);
	}
	
	public int[] getNormalPowerups () {
		// Each call returns a new array, so callers may change it freely.
		return new int[]{1, 2, 3, 4};
	}
	
	public int[] getRarePowerups () {
		return new int[]{5, 6, 7, 8, 9, 10, 11, 12};
	}

	public void playSound (int s) {
		if(mPreferences.isSFXActivated())
			mSounds[s].PlayOneShot(mSoundClips[s]);
	}

	public void toggleMusic(bool b)
	{
		// Music is switched by activating or deactivating the Music child of the Sound object.
		GameObject sound = GameObject.Find("Sound");
		Transform music = sound.transform.Find("Music");
		music.gameObject.SetActive(b);
	}
}
