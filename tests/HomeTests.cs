/*
 * Drives the home screen and its panels through Program commands such as tap, click, key, axis,
 * type and wait, each case starting from a prefs file that Start writes, and checks the loaded
 * level, visible panels, GUI texts, printed host output and the saved prefs lines. Languages, the
 * TV layout, the offer panel, an ad banner served from a temporary folder, saving and the message
 * box's text input are covered.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeTests : GameTest
{
	[Fact]
	public void StartLoadsTheSavedGameTextsProductsAndAchievementsThenHome()
	{
		// Saved prefs use the tab-separated "key type value" lines that PlayerPrefs.Load reads;
		// under the English system language the assertions expect LANGUAGE 13 in place of the 2
		// the base constructor set.
		Start("gameHighScore\tint\t42\nVOLUME\tint\t0\n");
		Assert.Equal(42, GameManager.gameHighScore);
		Assert.Equal(0, Game.VOLUME);
		Assert.Equal(13, GameManager.LANGUAGE);
		Assert.Equal("Yes", GameManager.languageStrings[2]);
		Assert.Equal(new[] { "Remove ads", "Remove ads (offer)" }, Game.products.Select(p => p.name));
		Assert.Equal(3, Game.achievementManager.achievements.Count);
	}

	[Fact]
	public void ALanguageMissingFromTheFileKeepsTheDefaultColumn()
	{
		// German has no column in the language file, so LANGUAGE keeps 2 and the texts, in the
		// home screen and in the level alike, come from that column.
		Host.language = SystemLanguage.German;
		Start();
		Assert.Equal(2, GameManager.LANGUAGE);
		Assert.Equal("Sim", GameManager.languageStrings[2]);
		Play();
		Assert.Equal("Segure para carregar, solte para pular", Get<GUIText>("/HUD/phraseTutorial").text);
	}

	[Fact]
	public void PlayAndSettingsOpenTheirPanelsAndHomeComesBackWhenTheyClose()
	{
		Start();
		// With empty saved prefs the offer panel has no touch target; a saved GAMEPLAY_COUNT of 2
		// brings it up, as the offer case shows.
		Assert.Null(Find("/IAPpanel/touch"));
		Do("tap /Home/button_play", "wait 1");
		Assert.True(Game.levelSelect._visible);
		Assert.Null(Find("/Home/button_play"));
		Do("tap /LevelSelect/button_close", "wait 2");
		Assert.False(Game.levelSelect._visible);
		Assert.True(Game.home._visible);
		// Settings is opened with a click, the mouse path, where the other panels use a tap.
		Do("click /Home/button_settings", "wait 1");
		Assert.True(Game.settings._visible);
		Do("tap /Settings/button_close", "wait 1");
		Assert.False(Game.settings._visible);
		Assert.NotNull(Find("/Home/button_settings"));
	}

	[Fact]
	public void EscapeOnHomeAsksAndOnlyYesQuitsAndSaves()
	{
		Start();
		// Escape opens the quit box; button_0 declines and hides it, button_1 quits.
		Do("key Escape", "wait 0.5");
		Assert.Equal("Do you want to quit the game?", Get<GUIText>("/Managers/MsgBox/msg").text);
		Do("tap /Managers/MsgBox/button_0", "wait 2");
		Assert.False(Host.quit);
		Assert.False(Game.msgBox._visible);
		Game.VOLUME = 0;
		Do("key Escape", "wait 0.5", "tap /Managers/MsgBox/button_1", "wait 1");
		Assert.True(Host.quit);
		// Quitting saves, so the VOLUME set just before appears in the prefs file in
		// PlayerPrefs.Save's tab format.
		Assert.Contains("VOLUME\tint\t0", File.ReadAllLines(prefs));

		// pressed right after the start, while the box's first hide is still pending
		Program.Begin(720, 1280, Program.DefaultServer(), prefs, 0.2f);
		Do("key Escape", "wait 0.5", "tap /Managers/MsgBox/button_1", "wait 1");
		Assert.True(Host.quit);
	}

	[Fact]
	public void EscapeInALevelGoesHome()
	{
		Start();
		Play();
		Do("key Escape", "wait 1.5");
		Assert.Equal("_HOME", Application.loadedLevelName);
	}

	[Fact]
	public void ALevelButtonLoadsThatLevel()
	{
		Start();
		Do("tap /Home/button_play", "wait 1", "tap /LevelSelect/level_3", "wait 2");
		Assert.Equal("3", Application.loadedLevelName);
		Assert.Equal(3, Game.currentLevel);
	}

	[Fact]
	public void OnATvTheAxisMovesTheSelectionAndTheRemoteOpensIt()
	{
		// A 1920 by 1080 screen makes the game set isTV; the level select then has no close button
		// and the level no home button.
		Start(width: 1920, height: 1080);
		Assert.True(GameManager.isTV);
		Do("click /Home/button_play", "wait 1");
		Assert.Null(Find("/LevelSelect/button_close"));
		// Two -1 moves and one +1 leave a net change of one step, and the remote click loads level
		// 2.
		Do("axis Vertical -1", "wait 0.5", "axis Vertical -1", "wait 0.5", "axis Vertical 1", "wait 0.5", "button AppleTV_click", "wait 2");
		Assert.Equal("2", Application.loadedLevelName);
		Assert.Null(Find("/HUD/buttonHome"));

		Start(width: 1920, height: 1080);
		// On TV, Escape opens the quit box and a Horizontal move of 1 reaches the button that
		// quits.
		Do("key Escape", "wait 1", "axis Horizontal 1", "wait 0.2", "button AppleTV_click", "wait 2");
		Assert.True(Host.quit);
	}

	[Fact]
	public void TheOfferPanelShowsAfterTwoGamesWithTheDiscountedProductAndBuysIt()
	{
		// A saved GAMEPLAY_COUNT of 2 shows the offer with the discounted price beside the old
		// one.
		Start("GAMEPLAY_COUNT\tint\t2\n");
		Assert.Equal("$0.99", Get<GUIText>("/IAPpanel/price").text);
		Assert.Equal("50% off", Get<GUIText>("/IAPpanel/_off/off").text);
		Assert.Equal("$1.99", Get<GUIText>("/IAPpanel/_off/priceOld").text);
		Do("tap /IAPpanel/touch", "wait 3");
		Assert.True(Printed("[Store] purchase of remove_ads_offer refused"));
		// The store refuses payment, so ADS_AVAILABLE stays 1, yet the panel still closes.
		Assert.Equal(1, Game.ADS_AVAILABLE);
		Assert.Null(Find("/IAPpanel/touch"));
	}

	[Fact]
	public void ABannerDatedTodayIsShownAndOpensItsLinkAnotherDateShowsNothing()
	{
		(string, string) banner = ("_apps/" + GameManager.APP_NAME + "/AdBanners/banner.png", "png");
		Start(server: Server(("_apps/" + GameManager.APP_NAME + "/AdBox_Android.txt", DateTime.Now.ToString("yyyyMMdd") + ";live;banner.png;https://ads.example/today\n"), banner));
		Until(() => Find("/AdBox/ad") != null);
		Do("tap /AdBox/ad", "wait 0.5");
		Assert.True(Printed("[open URL] https://ads.example/today"));
		Assert.Null(Find("/AdBox/ad"));

		// A date one day back shows no ad even after two seconds.
		Start(server: Server(("_apps/" + GameManager.APP_NAME + "/AdBox_Android.txt", DateTime.Now.AddDays(-1).ToString("yyyyMMdd") + ";live;banner.png;https://ads.example/old\n"), banner));
		Do("wait 2");
		Assert.Null(Find("/AdBox/ad"));
	}

	[Fact]
	public void SavedKeysRoundTrip()
	{
		Start();
		GameManager saved = Game;
		saved.show_RATEBOX = false;
		saved.VOLUME = 0;
		GameManager.gameHighScore = 77;
		saved.GAMEPLAY_COUNT = 5;
		saved.item_xtime_initial = 2;
		saved.item_lives_initial = 1;
		saved.item_lives = 3;
		saved.item_jump_MAX = 9.5f;
		saved.SaveGame();
		// Resetting the static high score before Begin shows that 77 comes back from the file and
		// not from memory.
		GameManager.gameHighScore = 0;

		Program.Begin(720, 1280, Program.DefaultServer(), prefs);
		GameManager loaded = Game;
		Assert.False(loaded.show_RATEBOX);
		Assert.Equal(0, loaded.VOLUME);
		Assert.Equal(77, GameManager.gameHighScore);
		Assert.Equal(5, loaded.GAMEPLAY_COUNT);
		Assert.Equal(2, loaded.item_xtime_initial);
		Assert.Equal(1, loaded.item_lives_initial);
		Assert.Equal(3, loaded.item_lives);
		Assert.Equal(9.5f, loaded.item_jump_MAX);
		// ADS_AVAILABLE was not set before saving, yet it loads as 1.
		Assert.Equal(1, loaded.ADS_AVAILABLE);
	}

	[Fact]
	public void AdaptersScaleFontsAndInsetsByTheGuiScale()
	{
		// A 1080 by 1920 screen is 1.5 times the 720 by 1280 default in both directions, so the
		// play button's inset width of 90 and the font size of 30 are 60 and 20 scaled by 1.5.
		Start(width: 1080, height: 1920);
		Assert.Equal(1.5f, GameManager.GUI_SCALE);
		Assert.Equal(90, Get<GUITexture>("/Home/button_play").pixelInset.width);
		Do("tap /Home/button_settings", "wait 1");
		Assert.Equal(30, Get<GUIText>("/Settings/_appVersion").fontSize);
	}

	[Fact]
	public void InputTextReturnsTheTypedTextCutToMaxLength()
	{
		Start();
		MsgBox box = Game.msgBox;
		// inputText runs as a coroutine on the box; the OK button is absent until something is
		// typed, and the eight letters typed are cut to the maximum length of 5, giving "abcde".
		box.StartCoroutine(box.inputText("Name", "Your name", 5));
		Do("wait 0.5");
		Assert.Null(Find("/Managers/MsgBox/button_ok"));
		Do("type abcdefgh", "wait 0.1", "tap /Managers/MsgBox/button_ok", "wait 1.5");
		Assert.Equal("abcde", box.getInputText());
		Assert.False(box._visible);
	}
}
