// The host's part: builds in code each scene's objects and prefabs that the scripts find by name,
// hold in their public fields, hit by name or cast to, with the values the engine's inspector would
// hold. Missing art is a blank placeholder material or texture with a name.
using UnityEngine;

/// <summary>
/// Engine.LoadLevel calls each builder with Engine.building set, then wakes every active in-scene
/// behaviour that is not yet woken, then starts them.
/// </summary>
public static class Scenes
{
	// Where ServerData asks for the ad settings: the admin-server stand-in on this machine.
	public static string AdServerUrl = "http://127.0.0.1:8642/admin/getData.php?id=2";

	/// <summary>
	/// "Boot" builds only an object named "Splash" that carries the Splash behaviour. It has none
	/// of the light, loading label or camera that the "Splash" scene builds.
	/// </summary>
	public static void Register()
	{
		Engine.Register("Splash", Splash);
		Engine.Register("Boot", () => Obj("Splash", null, 0, 0, 0).AddComponent<Splash>());
		Engine.Register("Menu", Menu);
		Engine.Register("Game", Game);
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent; y is
	/// height, and Host.Show prints only x and z.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Box(GameObject go, float width, float depth)
	{
		// The collider is always 0.3 high; width runs along x and depth along z.
		go.AddComponent<Collider>().size = new Vector3(width, 0.3f, depth);
		return go;
	}

	static GameObject Button(string name, GameObject parent, float x, float y, float z, float width, float depth)
	{
		// A button carries no script of its own, only a name and a collider.
		return Box(Obj(name, parent, x, y, z), width, depth);
	}

	static TextMesh Text(GameObject go, string text)
	{
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	static TextMesh Label(string name, GameObject parent, float x, float z, string text)
	{
		// Labels sit 0.1 above their parent's origin.
		return Text(Obj(name, parent, x, 0.1f, z), text);
	}

	/// <summary>
	/// The material's name is what Host.Show prints in brackets; no texture is set.
	/// </summary>
	static Material Mat(string name) { return new Material(Shader.Find("Diffuse")) { name = name }; }

	static Renderer Look(GameObject go, string material)
	{
		// Each call makes a new material, so no two renderers share one.
		Renderer r = go.AddComponent<Renderer>();
		r.material = Mat(material);
		return r;
	}

	static Camera MainCamera(float height, float size)
	{
		GameObject go = Obj("Main Camera", null, 0, height, 0);
		// The tag is what makes this the camera that Camera.main returns, and Host's tap projects
		// through it.
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		// Menu uses a far larger view (size 200 from height 300) than Splash and Game (size 8 from
		// height 20), matching its layout in hundreds of units.
		camera.orthographicSize = size;
		return camera;
	}

	static void Splash()
	{
		// The light carries SplashLight, whose mLoadingText is the "Loading..." label built below
		// it.
		GameObject light = Obj("Light", null, 0, 5, 0);
		SplashLight splash = light.AddComponent<SplashLight>();
		splash.mLoadingText = Label("loadingText", null, 0, -4, "Loading...");
		MainCamera(20, 8);
	}

	public static void Menu()
	{
		// Preferences and the three objects it holds are prefabs, outside the scene, and scripts
		// reach them through these fields. Engine.Clone on a component returns the copy's matching
		// component, with references inside the copied tree pointed at the copy.
		MenuHandeler menu = Obj("MenuHandeler", null, 0, 0, 0).AddComponent<MenuHandeler>();
		Preferences preferences = Engine.Prefab("Preferences").AddComponent<Preferences>();
		preferences.mAdsPrefab = Engine.Prefab("MoPubAndroidManager").transform;
		GameObject serverData = Engine.Prefab("ServerData");
		// The URL is read from the static field when Menu builds, so it can be changed before the
		// scene loads.
		serverData.AddComponent<ServerData>().mDataUrl = AdServerUrl;
		preferences.mServerDataPrefab = serverData.transform;
		GameObject adManager = Engine.Prefab("AdManager");
		adManager.AddComponent<AdManager>();
		preferences.mAdmanagerPrefab = adManager.transform;
		menu.mPreferencesPrefab = preferences;

		// A level tile, 50 units square: the first of four to a row. The menu is built at 2 pixels a unit,
		// so the 15 units that MenuHandeler lets a tap slip are a short slip of the finger.
		GameObject tile = Box(Engine.Prefab("level"), 50, 50);
		tile.transform.localPosition = new Vector3(-78.75f, 0, 120);
		// A tile has a complete part, holding level number and time labels, and an incomplete
		// part, raised 1 and drawn with the locked material.
		GameObject complete = Obj("complete", tile, 0, 0, 0);
		Label("level_nr", complete, 0, 8, "");
		Label("time", complete, 0, -12, "");
		Look(Obj("incomplete", tile, 0, 1, 0), "locked");
		// The field holds the LevelObject component, not the tile object.
		menu.mLevelPrefab = tile.AddComponent<LevelObject>();

		Obj("Store", null, 0, 0, 0).AddComponent<Store>();

		GameObject mainMenu = Obj("MainMenu", null, 0, 0, 0);
		string[] modes = { "easyMode", "normalMode", "hardMode" };
		for (int i = 0; i < 3; i++)
		{
			// Mode buttons are 200 by 60 at z 80, 0 and -80, which leaves 20 between them; each
			// caption is on the button itself.
			GameObject mode = Button(modes[i], mainMenu, 0, 0, 80 - 80 * i, 200, 60);
			Text(mode, new[] { "Easy", "Normal", "Hard" }[i]);
			foreach (string part in new[] { "currentgame", "highscore" })
			{
				// currentgame sits at x -50 and highscore at x 50, both 15 below the button's
				// centre and 1 above it, and each holds level and time labels.
				GameObject data = Obj(part, mode, part == "currentgame" ? -50 : 50, 1, -15);
				Label("level", data, 0, 0, "");
				Label("time", data, 0, -10, "");
			}
		}

		GameObject levelMenu = Obj("LevelMenu", null, 0, 0, 0);
		Obj("holder", levelMenu, 0, 0, 0);
		// The bottom bar is tappable as a whole; its three labels sit at x -80, 0 and 80.
		GameObject bottomBar = Button("bottombar", levelMenu, 0, 10, -175, 240, 50);
		Label("time", bottomBar, -80, 0, "");
		Label("life", bottomBar, 0, 0, "");
		Label("difficulty", bottomBar, 80, 0, "");

		// The panel itself carries a 240 by 400 collider, and its rows sit 40 apart, from z 100
		// down to -100.
		GameObject options = Box(Obj("OptionsMenu", null, 0, 30, 0), 240, 400);
		OptionsMenu optionsMenu = options.AddComponent<OptionsMenu>();
		// Both check marks start with a material named checked, and OptionsMenu is given both
		// materials.
		optionsMenu.mCheckedMaterial = Mat("checked");
		optionsMenu.mUncheckedMaterial = Mat("unchecked");
		Text(Button("optionsSFX", options, 0, 10, 100, 200, 30), "Sound effects");
		Look(Obj("checkSFX", options, 80, 15, 100), "checked");
		Text(Button("optionsMusic", options, 0, 10, 60, 200, 30), "Music");
		Look(Obj("checkMusic", options, 80, 15, 60), "checked");
		Text(Button("optionsRateGame", options, 0, 10, 20, 200, 30), "Rate the game");
		Text(Button("optionsGetFull", options, 0, 10, -20, 200, 30), "Get the full version");
		Text(Button("optionsLogout", options, 0, 10, -60, 200, 30), "Login to Google");
		Text(Button("optionsSubmitHS", options, 0, 10, -100, 200, 30), "Submit highscores");

		// Navbar buttons at x -90, -30, 30 and 90 are 50 wide, which leaves 10 between them; each
		// material takes its button's name.
		string[] navbar = { "navbarBack", "navbarAchievements", "navbarLeaderboards", "navbarOptions" };
		for (int i = 0; i < 4; i++)
			Look(Button(navbar[i], null, -90 + 60 * i, 10, 175, 50, 40), navbar[i]);

		// Sound, Music and SFX are empty objects, there only to be found by name.
		GameObject sound = Obj("Sound", null, 0, 0, 0);
		Obj("Music", sound, 0, 0, 0);
		Obj("SFX", sound, 0, 0, 0);

		string[] popups = { "Purchase", "Rate", "Login", "Internet" };
		string[] questions = { "Get the full version?", "Rate the game?", "Login to Google?", "No internet connection." };
		for (int i = 0; i < 4; i++)
		{
			// The popups are named PurchasePopup, RatePopup, LoginPopup and InternetPopup, placed
			// at heights 50, 60, 70 and 80, so each later one sits higher.
			GameObject popup = Obj(popups[i] + "Popup", null, 0, 50 + 10 * i, 0);
			Label("question", popup, 0, 20, questions[i]);
			// Button names use the lower-case prefix, as in purchasePopupClose or
			// internetPopupOpen; only the Internet popup's second button reads Retry.
			string prefix = popups[i].ToLower() + "Popup";
			Text(Button(prefix + "Close", popup, -50, 10, -30, 80, 40), "Close");
			Text(Button(prefix + "Open", popup, 50, 10, -30, 80, 40), i == 3 ? "Retry" : "OK");
		}
		// The position set here replaces Label's height of 0.1 with 100.
		Label("loadingScreen", null, 0, 0, "Loading...").transform.localPosition = new Vector3(0, 100, 0);
		MainCamera(300, 200);
	}

	static void Game()
	{
		// The three handlers share one object, so a script on it can reach the others with
		// GetComponent.
		GameObject handler = Obj("GameHandeler", null, 0, 0, 0);
		GameHandeler game = handler.AddComponent<GameHandeler>();
		LevelHandeler levels = handler.AddComponent<LevelHandeler>();
		MaterialHandeler materials = handler.AddComponent<MaterialHandeler>();
		materials.mCrack1 = new Texture { name = "crack1" };
		materials.mCrack2 = new Texture { name = "crack2" };
		materials.mExplosiveMaterial = Mat("explosive");
		string[] sounds = { "powerup", "brick_hit", "brick_break", "explosion", "life_lost", "victory", "game_over" };
		// Sources and clips share indices in the order of sounds, so index 3 is the explosion.
		// Each source is a separate component on the handler object.
		game.mSounds = new AudioSource[7];
		game.mSoundClips = new AudioClip[7];
		for (int i = 0; i < 7; i++)
		{
			game.mSounds[i] = handler.AddComponent<AudioSource>();
			game.mSoundClips[i] = new AudioClip { name = sounds[i] };
		}

		GameObject playerObject = Obj("Player", null, 0, 0, -6);
		Player player = playerObject.AddComponent<Player>();
		GameObject pad = Box(Obj("pad", playerObject, 0, 0, 0), 1, 1);
		pad.transform.localRotation = Quaternion.Euler(0, 90, 0);
		pad.transform.localScale = new Vector3(0.3f, 0.3f, 2);
		Look(pad, "pad");
		pad.AddComponent<PlayerCollision>().mPlayer = player;
		player.mGameHandeler = game;
		player.mCenterPad = pad.transform;
		// The edges sit 1 unit on either side of the player's origin, and the magnet sits 0.2
		// above it.
		player.mLeftPadEdge = Obj("leftEdge", playerObject, -1, 0, 0).transform;
		player.mRightPadEdge = Obj("rightEdge", playerObject, 1, 0, 0).transform;
		GameObject magnet = Obj("magnet", playerObject, 0, 0.2f, 0);
		Look(magnet, "magnet");
		player.mMagneticObject = magnet.transform;
		game.mPlayer = player;

		// Power-ups 1 to 12, in the order of Player.powerup.
		string[] powers = { "speedUp", "speedDown", "padWider", "padNarrower", "extraBall", "magnetic", "fireball",
			"lifeUp", "lifeDown", "unbuff", "showHidden", "hideAll" };
		Transform[] powerups = new Transform[12];
		for (int i = 0; i < 12; i++)
		{
			GameObject p = Box(Engine.Prefab(powers[i]), 0.4f, 0.4f);
			p.tag = "Powerup";
			p.GetComponent<Collider>().isTrigger = true;
			p.AddComponent<Rigidbody>().isKinematic = true;
			// mType counts from 1, so speedUp is 1 and hideAll is 12. Each power-up is a kinematic
			// trigger tagged Powerup.
			p.AddComponent<Powerup>().mType = i + 1;
			Look(p, powers[i]);
			powerups[i] = p.transform;
		}

		GameObject explosion = Engine.Prefab("explosion");
		Look(explosion, "explosion");
		explosion.AddComponent<SpriteSheet>();
		explosion.AddComponent<TimedObjectDestructor>();

		GameObject ball = Box(Engine.Prefab("Ball"), 0.3f, 0.3f);
		ball.tag = "Ball";
		ball.AddComponent<Rigidbody>();
		Ball ballScript = ball.AddComponent<Ball>();
		Look(ball, "ball");
		GameObject trails = Obj("Trails", ball, 0, 0, 0);
		ballScript.mNormalTrail = Obj("normalTrail", trails, 0, 0, 0).transform;
		ballScript.mFireTrail = Obj("fireTrail", trails, 0, 0, 0).transform;
		// The fireball box, 2.7 by 1.4, is a trigger inside the ball's tree, so a cloned ball's
		// mFireballObject and trail fields point at its own copies. mExplosionPrefab lies outside
		// the tree, so every clone keeps pointing at the explosion prefab.
		GameObject fireball = Box(Obj("Fireball", ball, 0, 0, 0), 2.7f, 1.4f);
		fireball.GetComponent<Collider>().isTrigger = true;
		ballScript.mFireballObject = fireball.AddComponent<BallCollisionTracker>();
		ballScript.mStickyBallOffset = -0.4f;
		ballScript.mBallScoreOffset = -1;
		ballScript.mExplosionPrefab = explosion.transform;
		ballScript.mNormalMaterial = Mat("ball");
		ballScript.mFireballMaterial = Mat("fireball");
		// On clone the array is copied with each entry remapped; these prefabs lie outside the
		// ball's tree, so clones keep the same twelve.
		ballScript.mPowers = powerups;
		game.mBallPrefab = ball.transform;

		// A brick 0.9 by 0.45: nine to a row fill the playfield between the walls.
		GameObject brick = Box(Engine.Prefab("brick"), 0.9f, 0.45f);
		brick.tag = "Brick";
		brick.transform.localPosition = new Vector3(-3.51f, 0, 6);
		Look(Obj("mesh", brick, 0, 0, 0), "brick");
		// The shadow is offset 0.05 along x, 0.1 down and 0.05 back along z from the brick.
		Look(Obj("shadow", brick, 0.05f, -0.1f, -0.05f), "shadow");
		GameObject particle = Engine.Prefab("breakParticles");
		// mBreakParticle lies outside the brick's tree, so every cloned brick keeps pointing at
		// this one particle prefab.
		particle.AddComponent<ParticleSystem>();
		Look(particle, "particles");
		particle.AddComponent<TimedObjectDestructor>();
		levels.mBrick = brick.AddComponent<Brick>();
		levels.mBrick.mBreakParticle = particle.transform;
		// The explosion range, 2.4 by 1.2, is a kinematic trigger, like the power-ups.
		GameObject range = Box(Engine.Prefab("explosionRange"), 2.4f, 1.2f);
		range.GetComponent<Collider>().isTrigger = true;
		range.AddComponent<Rigidbody>().isKinematic = true;
		range.AddComponent<BallCollisionTracker>();
		levels.mExplosion = range.transform;

		Box(Obj("wallLeft", null, -4.5f, 0, 0), 1, 17);
		Box(Obj("wallRight", null, 4.5f, 0, 0), 1, 17);
		Box(Obj("wallTop", null, 0, 0, 7.5f), 10, 1);
		// Level and Powerups are empty parents, found by name.
		Obj("Level", null, 0, 0, 0);
		Obj("Powerups", null, 0, 0, 0);

		GameObject gameOver = Obj("GameOver", null, 0, 5, 0);
		GameOver over = gameOver.AddComponent<GameOver>();
		over.mLevelReached = Label("levelReached", gameOver, 0, 3, "");
		over.mLevelRecord = Label("levelRecord", gameOver, 0, 2, "");
		over.mTotalTime = Label("totalTime", gameOver, 0, 1, "");
		over.mInfoText = Label("info", gameOver, 0, 0, "");
		// The new-game caption is left empty here; GameOver holds its TextMesh in mNewGameText.
		over.mNewGameText = Text(Button("gameoverNew", gameOver, 0, 1, -2, 6, 1), "");
		Text(Button("gameoverExit", gameOver, 0, 1, -3.5f, 6, 1), "Exit");

		GameObject pause = Obj("Pause", null, 0, 5, 0);
		Label("paused", pause, 0, 2, "Paused");
		Text(Button("pauseContinue", pause, 0, 1, 0, 6, 1), "Continue");
		Text(Button("pauseRetry", pause, 0, 1, -1.5f, 6, 1), "Retry");
		Text(Button("pauseExit", pause, 0, 1, -3, 6, 1), "Exit");

		GameObject victoryObject = Obj("Victory", null, 0, 5, 0);
		Victory victory = victoryObject.AddComponent<Victory>();
		victory.mCurrentLevel = Label("level", victoryObject, 0, 3, "");
		victory.mTimeText = Label("time", victoryObject, 0, 2, "");
		victory.mLastTimeText = Label("previous", victoryObject, 0, 1, "");
		Text(Button("victoryContinue", victoryObject, 0, 1, -1, 6, 1), "Continue");
		Text(Button("victoryRetry", victoryObject, 0, 1, -2.5f, 6, 1), "Retry");
		Text(Button("victoryExit", victoryObject, 0, 1, -4, 6, 1), "Exit");

		// Both icons of each pair share one spot, 0.1 above their button.
		GameObject navbar = Obj("Navbar", null, 0, 6, 7.5f);
		GameObject navPause = Button("navPause", navbar, -3.5f, 0, 0, 1.5f, 1);
		Look(Obj("pause_ic", navPause, 0, 0.1f, 0), "pause_ic");
		Look(Obj("unpause_ic", navPause, 0, 0.1f, 0), "unpause_ic");
		GameObject navSound = Button("navSound", navbar, 3.5f, 0, 0, 1.5f, 1);
		Look(Obj("mute_ic", navSound, 0, 0.1f, 0), "mute_ic");
		Look(Obj("unmute_ic", navSound, 0, 0.1f, 0), "unmute_ic");

		// Game's Sound has only a Music child, not the SFX child that Menu builds.
		Obj("Music", Obj("Sound", null, 0, 0, 0), 0, 0, 0);
		GameObject timer = Obj("Timer", null, -3, 1, -7.5f);
		// The timer's text is on the Timer's own object and starts at 0:00; GetComponent then
		// fetches the Timer just added.
		timer.AddComponent<Timer>().mTimeText = Text(timer, "0:00");
		game.mTimer = timer.GetComponent<Timer>();
		game.mLifeText = Label("Life", null, 3, -7.5f, "");
		// The FPS object carries a GUIText and the Debug behaviour.
		Obj("FPS", null, 0, 1, -7.5f).AddComponent<GUIText>().gameObject.AddComponent<Debug>();
		// The game uses the same camera height and size as the Splash scene.
		player.mCamera = MainCamera(20, 8);
	}
}
