/*
 * Plays level 1 to check block generation, the launch speed of a held jump, scoring on landing,
 * power-ups, falling with and without lives, game over with saving, the leaderboard and ads,
 * rewarded revives, removed ads, the rate box and the home button. Collisions are forced with
 * "hit" on named objects, Fall hits the camera's fallout and then reset colliders, and Until steps
 * frames until a state appears.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	static GameObject Player { get { return Find("Player"); } }

	[Fact]
	public void ALevelStartsWithBlocksAheadAndTheTutorialAndControlAfterTheFade()
	{
		Start();
		// Control is turned off before the level loads, so control coming back after the fade can
		// be seen.
		Game.ENABLE_CONTROL = false;
		Do("tap /Home/button_play", "wait 1", "tap /LevelSelect/level_1");
		Until(() => Application.loadedLevelName == "1");
		Do("wait 0.1");
		// Blocks are named by number; 1 to 20 exist at the start and 21 does not.
		for (int block = 1; block <= 20; block++) Assert.NotNull(Find("/" + block));
		Assert.Null(Find("/21"));
		Assert.Equal("0", Get<GUIText>("/HUD/score").text);
		Assert.NotNull(Find("/HUD/phraseTutorial"));
		Assert.False(Game.ENABLE_CONTROL);
		Do("wait 1");
		Assert.True(Game.ENABLE_CONTROL);
	}

	[Fact]
	public void AHeldTouchLaunchesThePlayerFasterTheLongerItIsHeld()
	{
		Start();
		Play();
		Rigidbody2D body = Player.GetComponent<Rigidbody2D>();
		// A 0.2 second hold gives an x speed near 2.3 and a 1 second hold near 4.3, and the body
		// turns non-kinematic so the player moves forward.
		Do("jump 0.2");
		Assert.False(body.isKinematic);
		Assert.InRange(body.velocity.x, 2.2f, 2.4f);
		float x = Player.transform.position.x;
		Do("wait 0.1");
		Assert.True(Player.transform.position.x > x);
		Do("hit " + Grip(1), "jump 1");
		Assert.InRange(body.velocity.x, 4.2f, 4.4f);
	}

	[Fact]
	public void LandingScoresTheMultiplierAndSkipsPayExtraAndGenMakesMoreBlocks()
	{
		Start();
		Play();
		// Landing on block 1's grip scores 1 and makes the body kinematic again.
		Do("jump 0.5", "hit " + Grip(1));
		Assert.Equal(1, Game.currentScore);
		Assert.True(Player.GetComponent<Rigidbody2D>().isKinematic);
		// The landing after skipping blocks 2 and 3 raises the score from 1 to 8, as 1 + 2 + 5.
		Do("jump 0.5", "hit /2/_collision_skip", "hit /3/_collision_skip", "hit " + Grip(3));
		Assert.Equal(1 + 2 + 5, Game.currentScore);
		GameObject platform = Place(5, 40).transform.Find("platform/_collision_grip").gameObject;
		Game.item_xtime = 4;
		// With item_xtime at 4 the landing after one skip adds 4, giving 12; landing on a type-5
		// platform parents the player to it and turns off its box collider.
		Do("jump 0.5", "hit /placed/_collision_skip", "hit /placed/platform/_collision_grip");
		Assert.Equal(8 + 4, Game.currentScore);
		Assert.Equal(platform.transform, Player.transform.parent);
		Assert.False(platform.GetComponent<BoxCollider2D>().enabled);

		GameObject generator = Find("generator_blocks(Clone)");
		// Hitting the generator creates blocks up to number 40, and the generator then compares
		// equal to null because it has been destroyed.
		Do("hit generator_blocks(Clone)");
		Assert.NotNull(Find("/40"));
		Assert.True(generator == null);
	}

	[Fact]
	public void PowerUpsDoubleTheMultiplierAddALifeAndAddJumpTime()
	{
		Start();
		Play();
		foreach (string item in new[] { "powerUp_item2x", "powerUp_itemLive", "powerUp_itemJump" })
			Object.Instantiate(Resources.Load(item, typeof(GameObject)), new Vector3(30, 0, 0), Quaternion.identity);
		int lives = Game.item_lives;
		// Each power-up is spawned at x 30 and picked up by a forced hit.
		Do("hit powerUp_item2x(Clone)", "hit powerUp_itemLive(Clone)", "hit powerUp_itemJump(Clone)");
		Assert.Equal(2, Game.item_xtime);
		Assert.Equal(lives + 1, Game.item_lives);
		// item_jump ends just under 8, and the HUD shows 7 for it after a frame.
		Assert.InRange(Game.item_jump, 7.9f, 8f);
		Do("wait 0.1");
		Assert.Equal("x2", Get<GUIText>("/HUD/xtime").text);
		Assert.Equal((lives + 1).ToString(), Get<GUIText>("/HUD/Lives/value").text);
		Assert.Equal("7", Get<GUIText>("/HUD/Jump/value").text);
	}

	[Fact]
	public void FallingWithALifeRevivesAtTheGripAndWithoutOneEndsTheGame()
	{
		// One saved life means the first fall revives: the life count and score drop to 0, and the
		// player is set 0.05 above the grip it last landed on, with the reset collider enabled
		// again.
		Start("item_lives\tint\t1\n");
		Play();
		Do("jump 0.5", "hit " + Grip(1));
		Vector3 grip = Find(Grip(1)).transform.position;
		Fall();
		Until(() => Game.ENABLE_CONTROL);
		Assert.Equal(0, Game.item_lives);
		Assert.Equal(0, Game.currentScore);
		Assert.Equal(grip.x, Player.transform.position.x, 3);
		Assert.Equal(grip.y + 0.05f, Player.transform.position.y, 3);
		Assert.True(Find("MainCamera/_reset").GetComponent<BoxCollider2D>().enabled);

		// With no life left, hitting block 2 ends the game, but the game-over panel appears only
		// after more than 7 seconds and within 9.
		Do("hit /2/_block", "wait 7");
		Assert.Null(Find("/GameOver/value_score"));
		Until(() => Find("/GameOver/value_score") != null, 2);
	}

	[Fact]
	public void GameOverSavesAndSubmitsANewBestCountsTheGameAndPlaysTheInterstitialOnTheThirdGame()
	{
		Start();
		Play();
		// A GAMEPLAY_COUNT_ADS of 3 leads to the interstitial on this game over; time stops at
		// timeScale 0 while it shows, and afterwards the level restarts with the count at 4,
		// GAMEPLAY_COUNT at 1 and no tutorial phrase.
		Game.GAMEPLAY_COUNT_ADS = 3;
		Do("jump 0.5", "hit " + Grip(1));
		Fall();
		Do("wait 0.1");
		Assert.Equal("1", Get<GUIText>("/GameOver/value_highscore").text);
		Assert.Contains("gameHighScore\tint\t1", File.ReadAllLines(prefs));
		// The new best of 1 is saved and reported to the Play Games stub, which keeps the highest
		// score for each board.
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		Assert.True(Printed("leaderboard YOUR_LEADERBOARD_ID: best score 1"));

		Until(() => Printed("[AdMob] interstitial ad shown"));
		Assert.Equal(0, Time.timeScale);
		Until(() => Application.loadedLevelName == "1" && Find("/HUD/score") != null && Game.GAMEPLAY_COUNT == 1);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(4, Game.GAMEPLAY_COUNT_ADS);
		Assert.Null(Find("/HUD/phraseTutorial"));
		Assert.Null(Find("/GameOver/value_score"));
	}

	[Fact]
	public void ARewardedVideoWatchedRevivesAndOneDeclinedEndsTheGame()
	{
		Start();
		Play();
		// A rewarded video must be loaded before the fall, or no Continue? box is offered.
		Until(() => Game.plugin_Chartboost.hasRewardedVideo());
		Do("jump 0.5", "hit " + Grip(1));
		Game.currentScore = 101;
		Fall();
		Do("wait 0.5");
		Assert.Equal("Continue?", Get<GUIText>("/Managers/MsgBox/title").text);
		// Button 1 watches the video and revives the player, with GAMEPLAY_COUNT_ADS set to 1 and
		// no game-over panel.
		Do("tap /Managers/MsgBox/button_1");
		Until(() => Game.ENABLE_CONTROL);
		Assert.True(Printed("[Chartboost] rewarded video shown"));
		Assert.Equal(1, Game.GAMEPLAY_COUNT_ADS);
		Assert.Null(Find("/GameOver/value_score"));

		Until(() => Game.plugin_Chartboost.hasRewardedVideo());
		Do("jump 0.5", "hit " + Grip(2));
		Game.currentScore = 101;
		Fall();
		// Declining with button 0 ends the game.
		Do("wait 0.5", "tap /Managers/MsgBox/button_0", "wait 1");
		Assert.NotNull(Find("/GameOver/value_score"));
	}

	[Fact]
	public void AdsRemovedDestroysTheAdPluginsAndNoInterstitialPlays()
	{
		// Saved ADS_AVAILABLE 0 destroys both ad plugin objects, which then compare equal to null,
		// and even with the ad count at 3 a finished game prints no interstitial.
		Start("ADS_AVAILABLE\tint\t0\n");
		Do("wait 1");
		Assert.True(Game.plugin_AdMob == null);
		Assert.True(Game.plugin_Chartboost == null);
		Play();
		Game.GAMEPLAY_COUNT_ADS = 3;
		Fall();
		Until(() => Game.GAMEPLAY_COUNT == 1);
		Assert.False(Printed("interstitial ad shown"));
	}

	[Fact]
	public void TheRateBoxCheckboxTogglesAndRateOpensTheStoreAndTurnsItOff()
	{
		// A saved GAMEPLAY_COUNT of 30 brings the rate box up after the fall.
		Start("GAMEPLAY_COUNT\tint\t30\n");
		Play();
		Fall();
		Until(() => Game.rateBox._visible);
		Assert.Equal("Ask me again later", Get<GUIText>("/RateBox/show_text").text);
		// Each checkbox tap flips show_RATEBOX and its label.
		Do("tap /RateBox/show_checkbox", "wait 0.5");
		Assert.False(Game.show_RATEBOX);
		Assert.Equal("Don't ask again", Get<GUIText>("/RateBox/show_text").text);
		Do("tap /RateBox/show_checkbox", "wait 0.5");
		Assert.True(Game.show_RATEBOX);
		// Rate opens the store page for ID_PLAYSTORE, hides the box and saves show_RATEBOX as 0.
		Do("tap /RateBox/button_1", "wait 1");
		Assert.True(Printed("[open URL] market://details?id=" + GameManager.ID_PLAYSTORE));
		Assert.False(Game.rateBox._visible);
		Assert.Contains("show_RATEBOX\tint\t0", File.ReadAllLines(prefs));
	}

	[Fact]
	public void TheHomeButtonInALevelGoesHome()
	{
		Start();
		Play();
		// Like Escape, the HUD home button returns to _HOME within 1.5 seconds.
		Do("tap /HUD/buttonHome", "wait 1.5");
		Assert.Equal("_HOME", Application.loadedLevelName);
	}
}
