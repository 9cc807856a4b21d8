// The rules that the jobs rest on, related cases grouped.
using System.Net;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Calls the game's methods directly once a menu or level is up, so each rule is checked without
/// playing it out.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void SaveDataKeepsTheBestTimeUnlessForcedAndUpdatesTheRecord()
	{
		Menu();
		// As called here, the arguments are difficulty, level, done, time and force. Saving 80
		// over 50 keeps 50. Adding level 2 in 40 makes the record two levels in 50 + 40 = 90
		// seconds.
		Prefs.saveData(0, 1, true, 50, false);
		Prefs.saveData(0, 1, true, 80, false);
		Assert.Equal(50, Prefs.getTime(0, 1));
		Prefs.saveData(0, 2, true, 40, false);
		Assert.Equal(new[] { 2, 90 }, new[] { Prefs.getLevelRecord(0), Prefs.getTimeRecord(0) });
		// The forced save with done false and time 0 clears both the time and the done flag of
		// level 1.
		Prefs.saveData(0, 1, false, 0, true);
		Assert.Equal(0, Prefs.getTime(0, 1));
		Assert.Equal(0, PlayerPrefs.GetInt("0-0-0"));
	}

	[Fact]
	public void LastLevelCountsEveryCompletedLevel()
	{
		Menu();
		// Hard levels 1 and 5 are done, and these two completed levels give a last level of 3: one
		// past the count, not past the highest level.
		Prefs.saveData(2, 1, true, 10, false);
		Prefs.saveData(2, 5, true, 10, false);
		Assert.Equal(3, Prefs.getLastLevel(2));
	}

	[Fact]
	public void ResetDataKeepsEasySendsNormalBackToItsBlockAndClearsHardButKeepsTheRecords()
	{
		Menu();
		// All 27 levels are done in each difficulty with no lives left, and reset restores 3
		// lives. Easy carries on at 28, normal goes back to 21 (the first of its block of ten) and
		// clears that level's time, and hard restarts at 1. The record of 27 stays in all three.
		for (int diff = 0; diff < 3; diff++)
		{
			for (int level = 1; level <= 27; level++)
				Prefs.saveData(diff, level, true, 10, false);
			Prefs.setLife(diff, 0);
			Prefs.resetData(diff);
			Assert.Equal(3, Prefs.getLife(diff));
		}
		Assert.Equal(new[] { 28, 21, 1 }, new[] { Prefs.getLastLevel(0), Prefs.getLastLevel(1), Prefs.getLastLevel(2) });
		Assert.Equal(0, Prefs.getTime(1, 21));
		Assert.Equal(new[] { 27, 27, 27 }, new[] { Prefs.getLevelRecord(0), Prefs.getLevelRecord(1), Prefs.getLevelRecord(2) });
	}

	[Fact]
	public void FormatedTimeShowsHoursMinutesSecondsOrNone()
	{
		Menu();
		// 3725 seconds is 1 h, 2 min, 5 s, and zero means no time.
		Assert.Equal("01:02:05", Prefs.getFormatedTime(3725));
		Assert.Equal("-:--", Prefs.getFormatedTime(0));
	}

	[Fact]
	public void LeaderboardScoreIsLevelsTimesThousandLessTimeForASignedInPlayer()
	{
		Menu();
		// Signed out, nothing is sent. Signed in, easy sends 12 × 1000 − 3500 = 8500, while hard
		// gives 1 × 1000 − 5000 = −4000 and sends 0.
		Prefs.addLeaderboardScore(0, 12, 3500);
		Assert.DoesNotContain("GPGS: score", Printed);
		GPGS.Login();
		Prefs.addLeaderboardScore(0, 12, 3500);
		Prefs.addLeaderboardScore(2, 1, 5000);
		Assert.Contains("GPGS: score 8500 sent to leaderboard_easy", Printed);
		Assert.Contains("GPGS: score 0 sent to leaderboard_hard", Printed);
	}

	/// <summary>
	/// Answers the first request on a free loopback port with the given body, then points the ad
	/// URL at it. Disposing the listener stops it.
	/// </summary>
	static HttpListener Serve(string body)
	{
		int port = FreePort();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(() =>
		{
			HttpListenerContext context = listener.GetContext();
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		});
		Scenes.AdServerUrl = "http://127.0.0.1:" + port + "/admin/getData.php?id=2";
		return listener;
	}

	[Fact]
	public void AdSettingsSkipEntriesWithoutSeparatorAndBadNumbers()
	{
		// Entries are split on "-:-", and keys from values on "-;-". "junk" has no separator and
		// is skipped, and "12x" is not a number, so mServerTime stays 0. "On" leaves
		// mUseBannersAds false.
		using (Serve("bannerID-;-b7-:-junk-:-serverTime-;-12x-:-limitedAdsAmount-;-5-:-useBanners-;-On"))
			Menu();
		AdManager ads = Find<AdManager>("AdManager");
		Assert.Equal("b7", ads.mBannerID);
		Assert.Equal(0, ads.mServerTime);
		Assert.Equal(5, ads.mLimitedAdsAmount);
		Assert.False(ads.mUseBannersAds);
	}

	[Fact]
	public void AnUnreachableAdminServerLeavesTheDefaults()
	{
		// The constructor's ad URL points at a free port where nothing listens, so the defaults
		// stay: an empty banner ID and banners on. Loading still finishes.
		Menu();
		AdManager ads = Find<AdManager>("AdManager");
		Assert.Equal("", ads.mBannerID);
		Assert.True(ads.mUseBannersAds);
		Assert.Contains("Ads: loaded", Printed);
	}

	[Fact]
	public void BrickDamageShowsCracksAndHiddenBricksShowWhenHit()
	{
		Game("easyMode", 1);
		Brick brick = Find("Level").GetComponentsInChildren<Brick>()[0];
		Renderer mesh = brick.transform.Find("mesh").renderer;
		// Type 1, colour 2, health 4: hits leaving 3 and 2 show crack1, and the hit leaving 1
		// shows crack2. The fourth hit returns true and removes the brick.
		brick.initialize(1, 2, 4, null);
		Assert.False(brick.removeHealth(1));
		Assert.Equal("crack1", mesh.material.GetTexture("_MainTex").name);
		brick.removeHealth(1);
		Assert.Equal("crack1", mesh.material.GetTexture("_MainTex").name);
		brick.removeHealth(1);
		Assert.Equal("crack2", mesh.material.GetTexture("_MainTex").name);
		Assert.True(brick.removeHealth(1));
		Assert.True(brick == null);
		Brick hidden = Find("Level").GetComponentsInChildren<Brick>()[0];
		// A type 4 brick starts hidden and shows once hit. An explosive (type 3) breaks on its
		// first hit despite health 5.
		hidden.initialize(4, 0, 2, null);
		Assert.False(hidden.transform.Find("mesh").renderer.enabled);
		hidden.removeHealth(1);
		Assert.True(hidden.transform.Find("mesh").renderer.enabled);
		Brick explosive = Find("Level").GetComponentsInChildren<Brick>()[1];
		explosive.initialize(3, 0, 5, null);
		Assert.True(explosive.removeHealth(1));
	}

	[Fact]
	public void SteelBreaksOnlyInExplosionsWhichReachOnlyTheNeighboursAndAChainThatWinsOpensOneVictory()
	{
		PlayerPrefs.SetInt("0-13-0", 1);
		Game("easyMode", 15);
		Brick[] bricks = Find("Level").GetComponentsInChildren<Brick>();
		// A steel brick (type 2) survives a plain hit and breaks when the hit is flagged as an
		// explosion.
		Brick steel = System.Array.Find(bricks, b => b.getType() == 2);
		Ball.destroyBrick(steel.transform, false);
		Assert.False(steel == null);
		Ball.destroyBrick(steel.transform, true);
		Assert.True(steel == null);
		Brick explosive = System.Array.Find(bricks, b => b.getType() == 3);
		// Bricks in a row sit 0.8775 apart, so the brick within 1 on x in the same row is
		// adjacent, and the one 1.755 to the right is two away. The blast removes the first and
		// leaves the second.
		Brick neighbour = System.Array.Find(bricks, b => b != null && b != explosive
			&& Mathf.Sqrt(Mathf.Pow(b.transform.position.x - explosive.transform.position.x, 2)) < 1 && b.transform.position.z == explosive.transform.position.z);
		Brick twoAway = System.Array.Find(bricks, b => b != null && System.Math.Abs(b.transform.position.x - explosive.transform.position.x - 1.755f) < 0.01f
			&& b.transform.position.z == explosive.transform.position.z);
		Ball.destroyBrick(explosive.transform, false);
		Assert.True(explosive == null);
		Assert.True(neighbour == null);
		Assert.False(twoAway == null);
		Assert.Contains("Sound: explosion", Printed);
		// A chain that breaks the last bricks that count opens the victory once.
		Brick last = System.Array.FindLast(bricks, b => b != null && b.getType() == 3);
		// Every brick except the last explosive and one brick it touches is removed, and that one
		// drops to a single health point, so the blast clears the level. Two pieces from the split
		// mean "Level Completed" is printed once.
		Collider kept = (Collider)last.getCollisions()[0];
		foreach (Brick b in bricks)
			if (b != null && b != last && b.transform != kept.transform)
				Object.Destroy(b.gameObject);
		kept.GetComponent<Brick>().initialize(1, 0, 1, null);
		Ball.destroyBrick(last.transform, false);
		Assert.Equal(2, Printed.Split("Statistics: Level Completed").Length);
	}

	[Fact]
	public void BallSpeedIsClampedAndSnapsToItsDefault()
	{
		Game("easyMode", 1);
		// Speed on x is kept between 4 and 16. So 8 + 20 becomes 16, 16 − 30 becomes 4, and 4 +
		// 3.9 = 7.9 snaps to the default 8.
		Ball.addSpeed(20);
		Assert.Equal(16, Ball.rigidbody.velocity.x, 3);
		Ball.addSpeed(-30);
		Assert.Equal(4, Ball.rigidbody.velocity.x, 3);
		Ball.addSpeed(3.9f);
		Assert.Equal(8, Ball.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void PadSizeIsClampedAndSnapsToItsDefault()
	{
		Game("easyMode", 1);
		Player player = Find<Player>("Player");
		// The pad scale is kept between 1 and 3, and its collider follows it. A snapping resize to
		// 1.8 lands on the default 2.
		player.resize(5, false);
		Assert.Equal(3, player.mCenterPad.localScale.z);
		Assert.Equal(3, Find<Collider>("Player/pad").bounds.size.x, 3);
		player.resize(-5, false);
		Assert.Equal(1, player.mCenterPad.localScale.z);
		player.resize(1.8f, true);
		Assert.Equal(2, player.mCenterPad.localScale.z);
	}

	[Fact]
	public void LivesStayWithinFiveAndNoneEndsTheGame()
	{
		Game("easyMode", 1);
		GameHandeler game = Find<GameHandeler>("GameHandeler");
		// Lives stop at five dashes. Dropping below none leaves an empty label, opens game over
		// and plays its sound.
		game.addLife(5);
		Assert.Equal("- - - - -", Text("Life"));
		Assert.Null(GameObject.Find("GameOver"));
		game.addLife(-10);
		Assert.Equal("", Text("Life"));
		Assert.NotNull(GameObject.Find("GameOver"));
		Assert.Contains("Sound: game_over", Printed);
	}

	[Fact]
	public void EveryTenthLevelWonUnlocksAnAchievement()
	{
		GPGS.Login();
		// Easy level 9 being done unlocks level 10. Breaking every brick as an explosion wins it
		// and unlocks its achievement.
		PlayerPrefs.SetInt("0-8-0", 1);
		Game("easyMode", 10);
		foreach (Brick b in Find("Level").GetComponentsInChildren<Brick>())
			Ball.destroyBrick(b.transform, true);
		Assert.Equal("Level 10 complete!", Text("Victory/level"));
		Assert.Contains("GPGS: achievement unlocked achievement_easy_level_10", Printed);
	}

	[Fact]
	public void PopupCycleSkipsTheRatePopupOnceRatedAndEveryOfferForAFullVersion()
	{
		// Once the full version is bought, the purchase popup due at count 5 is skipped and the
		// counter returns to 1. The full-version option is tinted to red 200/255 and opens no
		// store, and games show no banner.
		PlayerPrefs.SetInt("menushowed", 5);
		PaidStore.Menu();
		Run("frames 1");
		Assert.Null(GameObject.Find("PurchasePopup"));
		Assert.Equal(1, PlayerPrefs.GetInt("menushowed"));
		Run("tap navbarOptions", "frames 1");
		Assert.Equal(200 / 255f, Find<TextMesh>("OptionsMenu/optionsGetFull").color.r, 3);
		Run("tap optionsGetFull", "tap easyMode", "tap level_1", "frames 1");
		Assert.DoesNotContain("Store: opened", Printed);
		Assert.DoesNotContain("Ads: banner shown", Printed);
		// Bought, count 3 also returns to 1. Unbought but rated, count 3 shows no rate popup and
		// moves on to 4.
		PlayerPrefs.SetInt("menushowed", 3);
		PaidStore.Menu();
		Run("frames 1");
		Assert.Equal(1, PlayerPrefs.GetInt("menushowed"));
		PlayerPrefs.SetInt("hasRated", 1);
		PlayerPrefs.SetInt("menushowed", 3);
		Application.LoadLevel("Menu");
		Run("frames 1");
		Assert.Null(GameObject.Find("RatePopup"));
		Assert.Equal(4, PlayerPrefs.GetInt("menushowed"));
	}
}
