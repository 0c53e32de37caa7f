/*
 * Drives the settings screen with scripted taps and waits on a hosted game, then checks game
 * state, GUI elements and printed output. Each test begins in OpenSettings, which starts the game,
 * optionally against a given server, and taps the home settings button. Output checks read
 * Host.output through Printed and through the Sounds count.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : GameTest
{
	/// <summary>
	/// Counts output lines that start with "[sound]"; comparing counts before and after a tap shows
	/// whether that tap played a sound.
	/// </summary>
	static int Sounds { get { return Host.output.Count(l => l.StartsWith("[sound]")); } }

	void OpenSettings(string server = null)
	{
		Start(server: server);
		Do("tap /Home/button_settings", "wait 1");
	}

	[Fact]
	public void SoundLinksBuyAndMoreGamesWork()
	{
		OpenSettings();
		Do("tap /Settings/ITEM_2/button_audio", "wait 1");
		Assert.Equal(0, Game.VOLUME);
		Assert.True(Get<GUITexture>("/Settings/ITEM_2/button_audio_check").enabled);
		// Taken after muting, so the Facebook tap can be shown to add no sound line.
		int sounds = Sounds;
		Do("tap /Settings/ITEM_3/link_fb", "wait 1");
		Assert.Equal(sounds, Sounds);
		Assert.True(Printed("[open URL] " + Program.DefaultServer() + "/_redirect/facebook.html"));

		// Waits for the third more-games icon before the slot names are read.
		Until(() => Get<GUITexture>("/Settings/ITEM_4/3_icon").enabled);
		Assert.Equal("Big Run", Get<GUIText>("/Settings/ITEM_4/1_name").text);
		Assert.NotNull(Find("/Settings/ITEM_4/1_isNew"));
		Assert.Equal("Deep Dive", Get<GUIText>("/Settings/ITEM_4/3_name").text);
		Do("tap /Settings/ITEM_4/2_icon", "wait 1");
		Assert.True(Printed("/_redirect/moreGames/skyhop_android.html"));

		Do("tap /Settings/ITEM_1/touch", "wait 1");
		// The first purchase is refused; setting answersPaid lets the next tap succeed and mark
		// ads removed.
		Assert.True(Printed("[Store] purchase of remove_ads_offer refused"));
		Assert.Equal(1, Game.ADS_AVAILABLE);
		Services.Store.answersPaid = true;
		Do("tap /Settings/ITEM_1/touch", "wait 2");
		Assert.Equal(0, Game.ADS_AVAILABLE);
		Assert.True(Get<GUITexture>("/Settings/ITEM_1/checked").enabled);
		Assert.Null(Find("/Settings/ITEM_1/touch"));
	}

	[Fact]
	public void TwitterShareAlertsWithoutAScoreAndComposesTheBestScore()
	{
		OpenSettings();
		Do("tap /Settings/ITEM_3/link_tw", "wait 2");
		Assert.Equal("Play a game first to have a score to share.", Get<GUIText>("/Managers/MsgBox/msg").text);
		Do("wait 2");
		Assert.True(Game.msgBox._visible);
		Do("tap /Managers/MsgBox/button_ok", "wait 1");
		Assert.False(Game.msgBox._visible);

		// With a high score, the same tap prompts a tweet instead of the alert, and button_1
		// composes it.
		GameManager.gameHighScore = 12;
		Do("tap /Settings/ITEM_3/link_tw", "wait 2", "tap /Managers/MsgBox/button_1", "wait 1");
		Assert.True(Printed("[Twitter] tweet: I scored 12 points in " + GameManager.APP_NAME + "!"));
	}

	[Fact]
	public void TheLeaderboardSignsInFirstWhenSignedOut()
	{
		OpenSettings();
		// Signed out, the first tap only signs in, and only the second opens the leaderboard.
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		Do("tap /Settings/ITEM_2/button_leaderboards", "wait 1");
		Assert.True(Social.localUser.authenticated);
		Assert.False(Printed("[Play Games] leaderboard"));
		Do("tap /Settings/ITEM_2/button_leaderboards", "wait 1");
		Assert.True(Printed("[Play Games] leaderboard YOUR_LEADERBOARD_ID"));
	}

	[Fact]
	public void AFailedServerReadLeavesTheSlotsHidden()
	{
		OpenSettings(Server());
		Do("wait 3");
		Assert.False(Get<GUITexture>("/Settings/ITEM_4/1_icon").enabled);
		Assert.False(Get<GUIText>("/Settings/ITEM_4/1_name").enabled);
	}

	[Fact]
	public void MoreGamesSkipsLinesWithoutFourFieldsAndHidesOtherSystems()
	{
		// "Broken" has three fields and is skipped, and "Old One" ends up in no slot, so "Sky Hop"
		// fills slot 1 without an isNew marker and slot 2 stays hidden.
		OpenSettings(Server(
			("_apps/" + GameManager.APP_NAME + "/moreGames.txt", "name;icon;os;isNew\nBroken;x.png;2\nSky Hop;hop.png;3;0\nOld One;old.png;1;0\n"),
			("_redirect/moreGames/hop.png", "png"), ("_redirect/moreGames/old.png", "png")));
		Until(() => Get<GUITexture>("/Settings/ITEM_4/1_icon").enabled);
		Do("wait 2");
		Assert.Equal("Sky Hop", Get<GUIText>("/Settings/ITEM_4/1_name").text);
		Assert.True(Get<GUITexture>("/Settings/ITEM_4/1_icon").enabled);
		Assert.Null(Find("/Settings/ITEM_4/1_isNew"));
		Assert.False(Get<GUITexture>("/Settings/ITEM_4/2_icon").enabled);
	}
}
