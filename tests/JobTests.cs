// One test for each of the game's jobs, through the scenes as the example builds them.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact starts from the fresh state that GameTest sets up. Where a case needs earlier
/// progress, it seeds PlayerPrefs keys, then drives the scenes with host commands. Going by the
/// assertions, "difficulty-(level-1)-0" marks a completed level and "difficulty-(level-1)-1" holds
/// its time in seconds.
/// </summary>
public class JobTests : GameTest
{
	[Fact]
	public void StartUpGlidesTheSplashLightThenOpensTheMenu()
	{
		Application.LoadLevel("Splash");
		// After 100 frames the light should sit between z -3 and -2 with no loading text yet, and
		// 150 more frames must be enough to reach the menu.
		Run("frames 100");
		Assert.InRange(Find("Light").transform.position.z, -3f, -2f);
		Assert.Null(GameObject.Find("loadingText"));
		Run("frames 150");
		Assert.Equal("Menu", Engine.Scene);
		// Loading the boot scene again should land back on the menu after a single frame.
		Application.LoadLevel("Boot");
		Run("frames 1");
		Assert.Equal("Menu", Engine.Scene);
	}

	[Fact]
	public void MainMenuShowsEachDifficultysGameAndRecord()
	{
		// Normal mode (difficulty 1) has level 1 done in 75 seconds, so it shows level 2 and
		// "00:01:15". The record of 4 levels in 3725 seconds reads "01:02:05" (1 h, 2 min, 5 s).
		// Easy has nothing saved, so it shows dashes.
		PlayerPrefs.SetInt("1-0-0", 1);
		PlayerPrefs.SetInt("1-0-1", 75);
		PlayerPrefs.SetInt("1-highscores-0", 4);
		PlayerPrefs.SetInt("1-highscores-1", 3725);
		Menu();
		Assert.Equal("Level: 2", Text("normalMode/currentgame/level"));
		Assert.Equal("Time: 00:01:15", Text("normalMode/currentgame/time"));
		Assert.Equal("Level: 4", Text("normalMode/highscore/level"));
		Assert.Equal("Time: 01:02:05", Text("normalMode/highscore/time"));
		Assert.Equal("Level: -", Text("easyMode/highscore/level"));
		Assert.Equal("Time: -:--", Text("easyMode/currentgame/time"));
	}

	[Fact]
	public void LevelMenuShowsUnlockedAndLockedTilesFourToARow()
	{
		// Only easy level 1 is done, in 30 seconds. That makes level 2 the open tile that shows
		// just its number, and leaves level 3 locked.
		PlayerPrefs.SetInt("0-0-0", 1);
		PlayerPrefs.SetInt("0-0-1", 30);
		PlayerPrefs.SetInt("0-life", 1);
		Menu();
		Run("tap easyMode");
		Assert.Equal("00:00:30", Text("level_1/complete/time"));
		Assert.Equal("2", Text("level_2/complete/level_nr"));
		Assert.Null(Find("level_2/incomplete"));
		Assert.Null(Find("level_3/complete"));
		Assert.NotNull(Find("level_3/incomplete"));
		// With four tiles to a row, tile 5 starts the second row: it has the same x as tile 1 and
		// a lower z.
		Vector3 first = Find("level_1").transform.position, fifth = Find("level_5").transform.position;
		Assert.Equal(first.x, fifth.x, 3);
		Assert.True(fifth.z < first.z);
		Assert.Equal(new[] { "00:00:30", "3", "Easy" }, new[] { Text("bottombar/time"), Text("bottombar/life"), Text("bottombar/difficulty") });
	}

	[Fact]
	public void DraggingTheTilesScrollsThemAndSnapsBackWithoutStartingALevel()
	{
		// Levels 1 to 4 are saved as done, so level 5 is unlocked.
		for (int i = 0; i < 4; i++)
			PlayerPrefs.SetInt("0-" + i + "-0", 1);
		Menu();
		// Pressing at y 535 and moving up 400 pixels in two steps should put the holder at z -200
		// while the finger is down. Releasing snaps it back to 0.
		Run("tap easyMode", "down 100 535", "move 100 335", "move 100 135");
		Assert.Equal(-200, Find("holder").transform.position.z, 3);
		Run("up", "frames 1");
		Assert.Equal(0, Find("holder").transform.position.z, 3);
		// A drag of a tile's height that ends on unlocked level 5 does not start it; a tap that slips a few pixels does.
		Run("down 82 535", "move 82 635", "up", "frames 1");
		// The 100-pixel drag the other way should leave the holder resting at z 50 after release.
		Assert.Equal(50, Find("holder").transform.position.z, 3);
		Assert.Equal("Menu", Engine.Scene);
		// Leaving and reopening the level menu resets the holder to 0, so the slip of 3 and 4
		// pixels below lands on tile 5 again.
		Run("back", "tap easyMode");
		Assert.Equal(0, Find("holder").transform.position.z, 3);
		Run("down 82 535", "move 85 539", "up", "frames 1");
		Assert.Equal("Game", Engine.Scene);
		Assert.Equal(5, Prefs.getCurrentLevel());
	}

	[Fact]
	public void TappingAnUnlockedTileStartsThatLevelAndALockedOneDoesNothing()
	{
		Menu();
		// Nothing is saved, so level 2 is locked and tapping it leaves the menu open. Level 1
		// opens and holds nine bricks.
		Run("tap easyMode", "tap level_2");
		Assert.Equal("Menu", Engine.Scene);
		Run("tap level_1");
		Assert.Equal("Game", Engine.Scene);
		Assert.Null(GameObject.Find("Pause"));
		Assert.Equal(1, Prefs.getCurrentLevel());
		Assert.Equal(9, Find("Level").GetComponentsInChildren<Brick>().Length);
	}

	[Fact]
	public void BackKeyLeavesMenusClosesOptionsQuitsAndPausesAGame()
	{
		Menu();
		// Back from the level menu returns to the main menu, and back from options closes them
		// without asking to quit.
		Run("tap easyMode", "back");
		Assert.NotNull(GameObject.Find("MainMenu"));
		Run("tap navbarOptions", "back");
		Assert.Null(GameObject.Find("OptionsMenu"));
		Assert.False(Engine.QuitRequested);
		// In a game, back opens the pause menu and a second back closes it. Back on a freshly
		// loaded main menu sets QuitRequested.
		Run("tap easyMode", "tap level_1", "frames 2", "back");
		Assert.NotNull(GameObject.Find("Pause"));
		Run("back");
		Assert.Null(GameObject.Find("Pause"));
		Application.LoadLevel("Menu");
		Run("frames 1", "back");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void OptionsToggleSoundRateOpenTheStoreLogInAndSubmitHighscores()
	{
		// The easy record of 12 levels in 3500 seconds is what Submit sends: 12 × 1000 − 3500 =
		// 8500.
		PlayerPrefs.SetInt("0-highscores-0", 12);
		PlayerPrefs.SetInt("0-highscores-1", 3500);
		Menu();
		// Unticking both switches removes the SFX and Music objects under Sound; the stored "sfx"
		// value is then expected to read 1.
		Run("tap navbarOptions", "tap optionsSFX", "tap optionsMusic");
		Assert.Equal("unchecked", Find<Renderer>("checkSFX").material.name);
		Assert.Equal("unchecked", Find<Renderer>("checkMusic").material.name);
		Assert.Null(Find("Sound/SFX"));
		Assert.Null(Find("Sound/Music"));
		Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
		Assert.Equal("Login to Google", Text("optionsLogout"));
		// Sixty frames after the login tap, reopening options shows the logout label.
		Run("tap optionsLogout", "frames 60", "tap navbarOptions");
		Assert.Equal("Logout from Google", Text("optionsLogout"));
		Run("tap optionsSubmitHS");
		Assert.Contains("GPGS: score 8500 sent to leaderboard_easy", Printed);
		Run("tap navbarOptions", "tap optionsGetFull");
		Assert.Contains("Store: opened for fullgame", Printed);
		// A press and release at (240, 700), over no named control, should close options.
		Run("tap navbarOptions", "down 240 700", "up");
		Assert.Null(GameObject.Find("OptionsMenu"));
		Run("tap navbarOptions", "tap optionsRateGame");
		Assert.Contains("Application: open market://details?id=com.example.game.BreakTheBlocks", Printed);
		Assert.Equal(1, PlayerPrefs.GetInt("hasRated"));
		// Splitting on "Scene: Menu" gives one more piece than there are occurrences, so the menu
		// scene must be announced exactly twice in the whole test.
		Assert.Equal(2, Printed.Split("Scene: Menu").Length - 1);
	}

	[Fact]
	public void PopupsFollowTheMenuCount()
	{
		// A menu loaded directly, without the Menu helper, shows the login popup, and its open
		// button signs the player in.
		Application.LoadLevel("Menu");
		Run("frames 1");
		Assert.NotNull(GameObject.Find("LoginPopup"));
		Run("tap loginPopupOpen");
		Assert.Null(GameObject.Find("LoginPopup"));
		Assert.True(GPGS.IsLoggedIn());
		// The menushowed counter picks the popup: 3 gives the rate popup and 5 the purchase popup.
		// The rate popup is gone one frame after its button opens the market.
		PlayerPrefs.SetInt("menushowed", 3);
		Application.LoadLevel("Menu");
		Run("frames 1", "tap ratePopupOpen");
		Assert.Contains("Application: open market://", Printed);
		Run("frames 1");
		Assert.Null(GameObject.Find("RatePopup"));
		PlayerPrefs.SetInt("menushowed", 5);
		Application.LoadLevel("Menu");
		Run("frames 1");
		Assert.NotNull(GameObject.Find("PurchasePopup"));
		Run("tap purchasePopupOpen");
		Assert.Contains("Store: opened for fullgame", Printed);
		Assert.Null(GameObject.Find("PurchasePopup"));
	}

	[Fact]
	public void OfflineLoginOpensTheInternetPopupWhichRetries()
	{
		Application.LoadLevel("Menu");
		// With the network off, the login button opens the internet popup instead of signing in.
		Run("frames 1", "net off", "tap loginPopupOpen");
		Assert.NotNull(GameObject.Find("InternetPopup"));
		Run("tap internetPopupClose");
		Assert.Null(GameObject.Find("InternetPopup"));
		// Logging in from options while still offline reopens the internet popup. Its open button
		// retries once the network is back on, and signs in.
		Run("tap navbarOptions", "tap optionsLogout", "net on", "tap internetPopupOpen");
		Assert.Null(GameObject.Find("InternetPopup"));
		Assert.True(GPGS.IsLoggedIn());
	}

	[Fact]
	public void LeaderboardsAndAchievementsAskForLoginThenShow()
	{
		Menu();
		Run("tap navbarLeaderboards");
		Assert.NotNull(GameObject.Find("LoginPopup"));
		Run("tap loginPopupOpen", "tap navbarAchievements", "tap navbarLeaderboards");
		Assert.Contains("GPGS: achievements:", Printed);
		Assert.Contains("GPGS: leaderboards:", Printed);
	}

	[Fact]
	public void AdSettingsComeFromTheAdminServer()
	{
		using (Process server = AdServer())
			try
			{
				Menu();
			}
			finally
			{
				server.Kill();
			}
		AdManager ads = Find<AdManager>("AdManager");
		Assert.Equal("banner-2", ads.mBannerID);
		Assert.True(ads.mUseLimitedAds);
		Assert.False(ads.mOnlyMenuInterstitial);
		Assert.Equal(600, ads.mLimitedAdsTime);
		// In the menu the banner is hidden and an interstitial is requested. Starting a level
		// makes "banner shown" the last printed line.
		Assert.Contains("Ads: banner hidden\nAds: interstitial requested", Printed.Replace("\r", ""));
		Run("tap easyMode", "tap level_1", "frames 1");
		Assert.EndsWith("Ads: banner shown", Printed.Trim());
	}

	[Fact]
	public void LevelsAreLaidOutFromTheirMapsNineBricksARow()
	{
		// Easy level 14 is saved as done, which unlocks level 15.
		PlayerPrefs.SetInt("0-13-0", 1);
		Game("easyMode", 15);
		UnityScript.Lang.Array map = Prefs.getLevel(15);
		Brick[] bricks = Find("Level").GetComponentsInChildren<Brick>();
		Assert.Equal(16, bricks.Length);
		foreach (Brick b in bricks)
		{
			// Recovers the map slot from the brick's position. Rows step down from z 6 by 0.43875
			// and columns step right from x -3.51 by 0.8775, nine to a row. For example, a brick
			// at x -2.6325, z 5.56125 is row 1, column 1, so its slot is 1 × 9 + 1 = 10.
			int slot = (int)Math.Round((6 - b.transform.position.z) / 0.43875f) * 9 + (int)Math.Round((b.transform.position.x + 3.51f) / 0.8775f);
			int[] data = (int[])map[slot];
			// Each map entry holds type, colour and health. Explosive bricks (type 3) keep colour
			// -1, so their map colour is not compared.
			Assert.Equal(data, new[] { b.getType(), b.mType == 3 ? data[1] : b.mColor, b.getHealth() });
			Assert.InRange(b.mColor, b.mType == 3 ? -1 : 0, b.mType == 3 ? -1 : 8);
			// Per brick, having an explosion-range child must match type 3 and a hidden mesh must
			// match type 4.
			Assert.Equal(b.mType == 3, b.transform.Find("explosionRange(Clone)") != null);
			Assert.Equal(b.mType == 4, !b.transform.Find("mesh").renderer.enabled);
		}
		Assert.Equal(new[] { 1, 2, 3, 4 }, Array.ConvertAll(bricks, b => b.mType).Distinct().OrderBy(t => t));
		// Host.Show should list the top-left brick's mesh at -3.51, 6.00 with its material and
		// colour.
		Assert.Contains("mesh -3.51 6.00 [Diffuse 169,29,171]", Host.Show());
	}

	[Fact]
	public void PlayLaunchesTheBallWhichBouncesAndBreaksBricks()
	{
		Game("easyMode", 1);
		Run("tap Player");
		Assert.Equal(8, Ball.rigidbody.velocity.z, 0);
		// The pad follows the finger but stops at x 3 and -3.
		Hold(10);
		Assert.Equal(3, Find("Player").transform.position.x, 3);
		Hold(-10);
		Assert.Equal(-3, Find("Player").transform.position.x, 3);
		// Holding the pad 0.5 to the right of the ball keeps the ball in play. The loop runs until
		// the first of the nine bricks breaks, or until 240 frames pass.
		for (int i = 0; i < 240 && Find("Level").GetComponentsInChildren<Brick>().Length == 9; i++)
			Hold(Ball.transform.position.x + 0.5f);
		Assert.Equal(8, Find("Level").GetComponentsInChildren<Brick>().Length);
		Assert.Contains("Sound: brick_break", Printed);
		Assert.True(Ball.rigidbody.velocity.z < 0);
		// Once the falling ball meets the pad left of the pad's centre, the ball is expected to
		// head left.
		for (int i = 0; i < 120 && Ball.rigidbody.velocity.z < 0; i++)
			Hold(Ball.transform.position.x + 0.5f);
		Assert.True(Ball.rigidbody.velocity.x < 0);
	}

	[Fact]
	public void PowerUpsAreCaughtByThePadAndDoTheirEffects()
	{
		GPGS.Login();
		PlayerPrefs.SetInt("0-7-0", 1);
		Game("easyMode", 9);
		Catch(1);
		Assert.Equal(12, Ball.rigidbody.velocity.x, 1);
		Catch(2);
		Catch(2);
		Assert.Equal(4, Ball.rigidbody.velocity.x, 1);
		Catch(3);
		Assert.Equal(2.5f, Find("Player/pad").transform.localScale.z, 2);
		Run("frames 330");
		Assert.Equal(2, Find("Player/pad").transform.localScale.z);
		Catch(4);
		Assert.Equal(1.5f, Find("Player/pad").transform.localScale.z, 2);
		Catch(5);
		Catch(6);
		Catch(7);
		Assert.Equal(2, Find<GameHandeler>("GameHandeler").getBalls().Length);
		Assert.NotNull(Find("Player/magnet"));
		Assert.True(Find<GameHandeler>("GameHandeler").getBalls()[0].isFireball());
		Catch(8);
		Assert.Equal("- - - -", Text("Life"));
		Catch(9);
		Assert.Equal("- - -", Text("Life"));
		Catch(10);
		Run("frames 1");
		Assert.Null(Find("Player/magnet"));
		Assert.Single(Array.FindAll(Find<GameHandeler>("GameHandeler").getBalls(), b => b != null));
		Catch(11);
		Assert.All(Find("Level").GetComponentsInChildren<Brick>(), b => Assert.False(b.isInvisible()));
		Catch(12);
		Assert.All(Find("Level").GetComponentsInChildren<Brick>(), b => Assert.True(b.isInvisible()));
		Assert.Contains("GPGS: achievement unlocked achievement_rare_add_ball", Printed);
		Assert.Contains("GPGS: achievement unlocked achievement_hide_all", Printed);
		Transform missed = (Transform)UnityEngine.Object.Instantiate(Ball.mPowers[0], new Vector3(-3, 0, -5), Quaternion.identity);
		Hold(3);
		Run("frames 40");
		Assert.True(missed == null);
	}

	[Fact]
	public void LosingTheLastLifeShowsGameOverAndResetsNormalToItsBlockOfTen()
	{
		// Normal levels 1 to 19 are done and two lives remain, shown as "- -".
		for (int i = 0; i < 19; i++)
			PlayerPrefs.SetInt("1-" + i + "-0", 1);
		PlayerPrefs.SetInt("1-life", 2);
		PlayerPrefs.SetInt("1-highscores-0", 12);
		Game("normalMode", 20);
		Run("tap Player");
		// Keeping the pad on the far side from the ball lets the ball fall past it; each lost life
		// gets up to 600 frames.
		for (int i = 0; i < 600 && Text("Life") == "- -"; i++)
			Hold(Ball.transform.position.x > 0 ? -10 : 10);
		Assert.Equal("-", Text("Life"));
		// One frame after a lost life, the ball is back on the pad at z -5.6 and at the pad's x.
		Run("frames 1");
		Assert.Equal(Find("Player").transform.position.x, Ball.transform.position.x, 3);
		Assert.Equal(-5.6f, Ball.transform.position.z, 3);
		Run("tap Player");
		for (int i = 0; i < 600 && GameObject.Find("GameOver") == null; i++)
			Hold(Ball.transform.position.x > 0 ? -10 : 10);
		// Losing level 20 in normal sends the player back to level 11, the first of its block of
		// ten. The level record becomes 19 and lives return to 3, while the screen shows the
		// seeded highscore of 12. Signed out, the score is not sent.
		Assert.Equal("You made it to level: 20!", Text("GameOver/levelReached"));
		Assert.Equal("Highscore: 12", Text("GameOver/levelRecord"));
		Assert.Equal("Replay from level: 11", Text("gameoverNew"));
		Assert.Equal("Not logged in, submit score later!", Text("GameOver/info"));
		Assert.Contains("Statistics: Level Failed: 20 (normal)", Printed);
		Assert.Equal(11, Prefs.getLastLevel(1));
		Assert.Equal(19, Prefs.getLevelRecord(1));
		Assert.Equal(3, Prefs.getLife(1));
		// Replay starts level 11, and back followed by exit from pause returns to the menu.
		Run("tap gameoverNew", "frames 1");
		Assert.Equal(11, Prefs.getCurrentLevel());
		Run("back", "tap pauseExit");
		Assert.Equal("Menu", Engine.Scene);
	}

	[Fact]
	public void ClearingALevelShowsVictorySavesItAndContinues()
	{
		// A previous best of 999 seconds reads "00:16:39"; the new clear time is then saved over
		// it.
		PlayerPrefs.SetInt("0-0-1", 999);
		Game("easyMode", 1);
		Run("tap Player");
		// The pad is kept 0.6 beyond the ball, on the side away from x 0. The loop allows up to
		// 7200 frames.
		for (int i = 0; i < 7200 && GameObject.Find("Victory") == null; i++)
			Hold(Ball.transform.position.x + (Ball.transform.position.x < 0 ? -0.6f : 0.6f));
		Assert.Equal("Level 1 complete!", Text("Victory/level"));
		Assert.Equal("Previous: 00:16:39", Text("Victory/previous"));
		int time = Find<Timer>("Timer").getTime();
		Assert.Equal("Time: " + Prefs.getFormatedTime(time), Text("Victory/time"));
		Assert.Equal(time, PlayerPrefs.GetInt("0-0-1"));
		// Winning marks level 1 done and sets the easy level record to 1.
		Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("0-0-0"), PlayerPrefs.GetInt("0-highscores-0") });
		Run("tap victoryContinue", "frames 1");
		Assert.Equal(2, Prefs.getCurrentLevel());
		Assert.Equal("Game", Engine.Scene);
	}

	[Fact]
	public void PauseStopsEverythingAndEffectsKeepTheirFullTime()
	{
		Game("easyMode", 1);
		// The magnet is caught before launch, and 60 frames pass before the pause.
		Catch(6);
		Run("tap Player", "frames 60", "tap navPause");
		Vector3 ball = Ball.transform.position;
		string time = Text("Timer");
		Assert.NotNull(GameObject.Find("Pause"));
		// During 1800 paused frames, neither the ball nor the timer moves.
		Run("frames 1800");
		Assert.Equal(ball.z, Ball.transform.position.z);
		Assert.Equal(time, Text("Timer"));
		// After resuming, the magnet is still on at 420 frames and gone 120 frames later, so the
		// paused time did not run it down.
		Run("tap pauseContinue", "frames 420");
		Assert.NotNull(Find("Navbar/navPause/pause_ic"));
		Assert.Null(Find("Navbar/navPause/unpause_ic"));
		Assert.NotNull(Find("Player/magnet"));
		Assert.Null(GameObject.Find("Pause"));
		Run("frames 120");
		Assert.Null(Find("Player/magnet"));
		// Retry from pause restarts the timer at "0:00".
		Run("back", "tap pauseRetry", "frames 1");
		Assert.Equal("0:00", Text("Timer"));
	}

	[Fact]
	public void SoundButtonMutesAndUnmutesMusicAndEffects()
	{
		Game("easyMode", 1);
		// The first tap mutes: the icon swaps, music is removed and a caught power-up plays no
		// sound. The second tap brings both back.
		Run("tap navSound");
		Assert.Null(Find("Navbar/navSound/mute_ic"));
		Assert.NotNull(Find("Navbar/navSound/unmute_ic"));
		Assert.Null(Find("Sound/Music"));
		Catch(3);
		Assert.DoesNotContain("Sound: powerup", Printed);
		Run("tap navSound");
		Assert.NotNull(Find("Sound/Music"));
		Catch(3);
		Assert.Contains("Sound: powerup", Printed);
	}

	[Fact]
	public void TimerShowsMinutesAndSeconds()
	{
		Game("easyMode", 1);
		// 65 × 60 = 3900 frames should show as "1:05".
		Run("frames " + 65 * 60);
		Assert.Equal("1:05", Text("Timer"));
	}

	[Fact]
	public void SavedStateSurvivesARestart()
	{
		// Each run is a separate process whose working directory is this fresh temp folder.
		// PlayerPrefs.txt is written there and read back by the next run.
		string dir = Directory.CreateTempSubdirectory().FullName;
		// Sends the comma-separated commands as lines on standard input and closes it so the
		// program reaches end of input. It then returns everything the program printed.
		string Play(string commands)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location + " Menu")
			{
				WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true
			};
			using Process game = Process.Start(start);
			game.StandardInput.Write(commands.Replace(",", "\n"));
			game.StandardInput.Close();
			string printed = game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			return printed;
		}
		// The first run closes the login popup, unticks SFX, rates the game, then mutes music from
		// inside a level.
		Play("frames 2,tap loginPopupClose,tap navbarOptions,tap optionsSFX,tap optionsRateGame,frames 2,"
			+ "tap easyMode,tap level_1,frames 2,tap navSound,back,tap pauseExit,frames 2,quit");
		// The second run must show no popup and both switches unticked, and the file's counter
		// reads 4 after both runs.
		string shown = Play("frames 2,tap navbarOptions,show,quit");
		Assert.DoesNotContain("Popup", shown);
		Assert.Contains("checkSFX 80.00 100.00 [unchecked]", shown);
		Assert.Contains("checkMusic 80.00 60.00 [unchecked]", shown);
		Assert.Equal("menushowed=4", Array.Find(File.ReadAllLines(Path.Combine(dir, "PlayerPrefs.txt")), l => l.StartsWith("menushowed")));
	}

	[Fact]
	public void FpsShowsTheFrameCounts()
	{
		Game("easyMode", 1);
		Run("frames 120");
		// After 120 frames the counter should read 60 followed by a number in brackets.
		Assert.Matches(@"^FPS: 60 \(\d+\)$", Find<GUIText>("FPS").text);
	}

	[Fact]
	public void ExplosionsAnimateAndRemoveThemselves()
	{
		Game("easyMode", 1);
		// A fresh explosion changes its texture offset within six frames, shows one sixth of the
		// texture's width, and destroys itself within 60 frames.
		Transform explosion = (Transform)UnityEngine.Object.Instantiate(Ball.mExplosionPrefab);
		Run("frames 1");
		Material look = explosion.renderer.material;
		Vector2 first = look.GetTextureOffset("_MainTex");
		Run("frames 6");
		Assert.NotEqual(first.x, look.GetTextureOffset("_MainTex").x);
		Assert.Equal(1 / 6f, look.GetTextureScale("_MainTex").x, 4);
		Run("frames 60");
		Assert.True(explosion == null);
	}
}
