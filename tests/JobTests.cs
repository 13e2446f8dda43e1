/*
 * Plays the game through a fresh Launch in each test, typing commands such as click, wait, press,
 * enter, fall and hit. Each test then checks what show prints for named objects, the log lines the
 * commands print, Time.timeScale and the saved prefs. The tests run one at a time because Launch
 * resets engine state that lives in statics.
 */
using UnityEngine;
using Xunit;

// One test a job of the game, typed into the player as a person would.
public class JobTests
{
    // From the start of play: every ball falls out in turn.
    const string LoseEveryBall = "wait 0.5\nfall Ball1\nfall Ball2\nwait 1.5\nfall Ball3\nfall Ball4\nwait 1.5\nfall Ball5\nwait 0.1";

    [Fact]
    public void LaunchShowsTheMenuTheBannerAndStartsTheStores()
    {
        PlayerPrefs.DeleteAll();
        // The highscore of 12 is saved before the player starts and kept by the Launch, so the
        // menu label must read it back from the prefs file.
        PlayerPrefs.SetInt("highscore", 12);
        var game = new Launch(keepPrefs: true);
        Assert.Contains("[ad] smartBanner banner shown at BottomCenter", game.Printed());
        Assert.Equal("active", game.Shown("PanelMenu"));
        Assert.Equal("inactive", game.Shown("PanelGame"));
        Assert.Equal("active, \"12\"", game.Shown("HighscoreLabel"));
        // A tenth of a second lets the ad and store callbacks arrive; the store reports no
        // purchases and one product.
        string answers = game.Run("wait 0.1");
        Assert.Contains("interstitialReceivedAdEvent", answers);
        Assert.Contains("billingSupportedEvent", answers);
        Assert.Contains("queryInventorySucceededEvent. total purchases: 0, total skus: 1", answers);
    }

    [Theory]
    [InlineData("tr-TR", "Seviye 1", "En Yüksek Seviye 1")]
    [InlineData("ru-RU", "Уровень 1", "Лучший уровень 1")]
    [InlineData("fr-FR", "Level 1", "Best Level 1")]
    public void LevelLabelsFollowTheSystemLanguage(string culture, string level, string highestLevel)
    {
        // fr-FR becomes SystemLanguage.French in the stub, so its English labels come from the
        // game, not from the stub's English default.
        var game = new Launch(culture);
        game.Run("click ButtonGame\nwait 0.1");
        Assert.Equal("active, \"" + level + "\", Pulse x1", game.Shown("LevelLabel"));
        Assert.Equal("active, \"" + highestLevel + "\"", game.Shown("HighestLevelLabel"));
    }

    [Fact]
    public void PlayShowsTheGameAndEasesTimeFromTenTimes()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.02");
        Assert.Equal("inactive", game.Shown("PanelMenu"));
        Assert.Equal("active", game.Shown("PanelGame"));
        // Just after play starts, time runs at close to ten times normal speed; 1.6 seconds later
        // it is back to exactly 1.
        Assert.InRange(Time.timeScale, 9.5f, 10f);
        Assert.True(game["BallActivator"].GetComponent<BallActivator>().enabled);
        game.Run("wait 1.6");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("active, \"Level 1\", Pulse x1", game.Shown("LevelLabel"));
    }

    [Fact]
    public void BallsAreReleasedOneAnIntervalUpToTheLimit()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.15");
        // After 0.15 seconds only Ball1 is out. After 3 more seconds Ball2 is out but Ball3 still
        // waits, and it is released only once Ball1 falls out.
        Assert.Contains("falling", game.Shown("Ball1"));
        Assert.Contains("held", game.Shown("Ball2"));
        game.Run("wait 3");
        Assert.Contains("falling", game.Shown("Ball2"));
        Assert.Contains("held", game.Shown("Ball3"));
        game.Run("fall Ball1\nwait 0.2");
        Assert.Contains("falling", game.Shown("Ball3"));
    }

    [Fact]
    public void CupsAreBroughtOnOneAnIntervalUntilAllAreShown()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.02");
        // Cup1 appears almost at once and Cup2 not yet; within 3 seconds all four are up.
        Assert.StartsWith("active", game.Shown("Cup1"));
        Assert.StartsWith("inactive", game.Shown("Cup2"));
        game.Run("wait 3");
        Assert.StartsWith("active", game.Shown("Cup4"));
    }

    [Fact]
    public void LidIsOpenOnlyWhileAPressIsHeldInsideTheRegionDuringPlay()
    {
        var game = new Launch();
        // A press inside the region does nothing before play. A press at x 20 is outside the
        // region and closes the lid, and letting go closes it too.
        game.Run("press 240 400\nwait 0.1");
        Assert.Equal("inactive", game.Shown("LidOpen"));
        game.Run("click ButtonGame\nwait 0.1");
        Assert.Equal("active", game.Shown("LidOpen"));
        Assert.Equal("inactive", game.Shown("LidClosed"));
        game.Run("press 20 400\nwait 0.1");
        Assert.Equal("active", game.Shown("LidClosed"));
        game.Run("press 240 400\nwait 0.1\nrelease\nwait 0.1");
        Assert.Equal("inactive", game.Shown("LidOpen"));
    }

    [Fact]
    public void BallInCupScoresByColourAndTakesTheCupsColour()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 3");
        // A ball that enters before EmptyCup does is not counted; once EmptyCup has entered,
        // yellow Ball1 scores 1.
        Assert.Contains("its ball trigger is off", game.Run("enter Cup1 Ball1"));
        Assert.Contains("[sound] ScoreSystem", game.Run("enter Cup1 EmptyCup\nenter Cup1 Ball1"));
        Assert.Equal("active, \"1\"", game.Shown("ScoreLabel"));
        // With Cup2 made blue, the score climbs from 1 to 5 over the Cup2 and Cup3 entries, and
        // the new best is both shown and saved.
        game["Cup2"].GetComponent<CupBehaviour>().SetCupTypeTo(BallBehaviour.ColorTypes.Blue);
        game.Run("enter Cup2 EmptyCup\nenter Cup2 Ball1\nenter Cup3 EmptyCup\nenter Cup3 Ball1");
        Assert.StartsWith("active, blue", game.Shown("Ball1"));
        Assert.Equal("active, \"5\"", game.Shown("ScoreLabel"));
        Assert.Equal("active, \"5\"", game.Shown("HighscoreLabel"));
        Assert.Equal(5, PlayerPrefs.GetInt("highscore", 0));

        // With no ScoreSystem in the scene, the one the accessor makes still scores and saves.
        Engine.Unload();
        ScoreSystem.Instance.AddScore(7);
        Assert.Equal(7, PlayerPrefs.GetInt("highscore", 0));
    }

    [Fact]
    public void EmptyCupFallsAndLosingEveryCupEndsTheGame()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 3");
        // Cup1 is empty when CheckEmpty enters, so it plays its lost sound and falls away
        // spinning; Cup2 still holds Ball1 at its check and stays held.
        string printed = game.Run("enter Cup1 EmptyCup\nenter Cup1 CheckEmpty");
        Assert.Contains("[sound] Cup1LostSound", printed);
        Assert.Contains("falling, spinning", game.Shown("Cup1"));
        game.Run("enter Cup2 EmptyCup\nenter Cup2 Ball1\nenter Cup2 CheckEmpty");
        Assert.Contains("held", game.Shown("Cup2"));
        // EmptyCup enters Cup2 again before its second check; the game-over panel shows only once
        // the fourth cup is lost.
        game.Run("enter Cup2 EmptyCup\nenter Cup2 CheckEmpty\nenter Cup3 EmptyCup\nenter Cup3 CheckEmpty");
        Assert.Equal("inactive", game.Shown("PanelGameOver"));
        game.Run("enter Cup4 EmptyCup\nenter Cup4 CheckEmpty");
        Assert.Equal("active", game.Shown("PanelGameOver"));
    }

    [Fact]
    public void LostBallIsTakenOutAndLosingEveryBallEndsTheGame()
    {
        var game = new Launch();
        // Losing one ball takes it out without ending the game; after a restart, all five must be
        // lost.
        game.Run("click ButtonGame\nwait 0.5\nfall Ball1\nwait 0.1");
        Assert.StartsWith("inactive", game.Shown("Ball1"));
        Assert.Equal("inactive", game.Shown("PanelGameOver"));
        game.Run("click ButtonRestart\n" + LoseEveryBall);
        Assert.Equal("active", game.Shown("PanelGameOver"));
    }

    [Fact]
    public void LevelRisesEachIntervalAfterTheStartDelay()
    {
        var game = new Launch();
        // Ball1 is lost early and the level is still 1 at 20 seconds. By 45 seconds it is 3, and
        // the lost ball is back, held and flickering.
        game.Run("click ButtonGame\nwait 0.15\nfall Ball1\nwait 20");
        Assert.Equal("active, \"Level 1\", Pulse x1", game.Shown("LevelLabel"));
        string printed = game.Run("wait 25");
        Assert.Contains("[animation] LevelLabel plays Pulse", printed);
        Assert.Contains("[animation] Ball1 plays Flicker", printed);
        Assert.Contains("held", game.Shown("Ball1"));
        Assert.Equal("active, \"Level 3\", Pulse x1", game.Shown("LevelLabel"));
        Assert.Equal("active, \"Best Level 3\"", game.Shown("HighestLevelLabel"));
        // The saved value is 2 while the label reads 3. Cup2's move speed of 1.2 is 1 plus 0.1 for
        // each of those 2 steps, and Cup1 is green, matching step 2 in RuleTests.
        Assert.Equal(2, PlayerPrefs.GetInt("highestLevel", 0));
        Assert.StartsWith("active, green", game.Shown("Cup1"));
        Assert.EndsWith("CupMove x1.2, ball trigger off", game.Shown("Cup2"));
    }

    [Fact]
    public void HardHitPlaysTheBallsSoundAtAPitchFromPointEightToOne()
    {
        var game = new Launch();
        // A hit of 2 stays silent and a hit of 2.1 sounds, so the threshold lies between them; the
        // pitch is parsed from the printed line.
        Assert.DoesNotContain("[sound]", game.Run("hit Ball1 2"));
        string printed = game.Run("hit Ball1 2.1");
        float pitch = float.Parse(printed.Split("[sound] Ball1 at pitch ")[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(pitch, 0.8f, 1f);
    }

    [Fact]
    public void PauseFreezesPlayAndClosesTheLid()
    {
        var game = new Launch();
        // The lid closes on pause although the press is still held. In the 3 paused seconds Ball2
        // is not released and Cup2 is not brought on.
        game.Run("click ButtonGame\nwait 0.02\npress 240 400\nclick ButtonPause\nwait 3");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("active", game.Shown("PanelPause"));
        Assert.Equal("active", game.Shown("LidClosed"));
        Assert.Contains("held", game.Shown("Ball2"));
        Assert.StartsWith("inactive", game.Shown("Cup2"));
    }

    [Fact]
    public void ContinueResumesPlayAtNormalSpeed()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.02\nclick ButtonPause\nwait 1");
        // Ball1 stays held through a second of pause; 1.1 seconds after continuing, time is at 1
        // again and Ball1 falls.
        Assert.Contains("held", game.Shown("Ball1"));
        game.Run("click ButtonContinue\nwait 1.1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("inactive", game.Shown("PanelPause"));
        Assert.Contains("falling", game.Shown("Ball1"));
    }

    [Fact]
    public void RestartPutsEverythingBackForANewRun()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 3\nenter Cup1 EmptyCup\nenter Cup1 Ball1\nfall Ball1\nwait 40");
        game.Run("click ButtonRestart\nwait 0.02");
        // After a long run with a loss and a score, restart puts Ball2 at the top slot, Cup1 white
        // at its start with speed 1, and the score at 0; the level label returns a moment later.
        Assert.Equal("active, yellow, at (0, 3.5), held, Flicker x1", game.Shown("Ball2"));
        Assert.StartsWith("active, white, at (-2.25, -2), held, CupMove x1,", game.Shown("Cup1"));
        Assert.StartsWith("inactive, white", game.Shown("Cup2"));
        Assert.Equal("active, \"0\"", game.Shown("ScoreLabel"));
        game.Run("wait 0.1");
        Assert.Equal("active, \"Level 1\", Pulse x1", game.Shown("LevelLabel"));
    }

    [Fact]
    public void MenuTurnsPlayOffAndPlayFromItStartsAgain()
    {
        var game = new Launch();
        // After a game over, the menu resets the score and turns cup release off; playing again
        // releases Ball1 and Cup1 within 0.1 seconds.
        game.Run("click ButtonGame\n" + LoseEveryBall + "\nclick ButtonMenu");
        Assert.Equal("active", game.Shown("PanelMenu"));
        Assert.Equal("inactive", game.Shown("PanelGame"));
        Assert.Equal("active, \"0\"", game.Shown("ScoreLabel"));
        Assert.False(game["CupActivator"].GetComponent<CupActivator>().enabled);
        game.Run("click ButtonGame\nwait 0.1");
        Assert.Contains("falling", game.Shown("Ball1"));
        Assert.StartsWith("active", game.Shown("Cup1"));
    }

    [Fact]
    public void GameOverDropsTheCupsShowsAnInterstitialAndSubmitsTheScore()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.5\nenter Cup1 EmptyCup\nenter Cup1 Ball1");
        // The script's first wait is skipped because 0.5 seconds have already passed; the score
        // submitted is the 1 from Cup1.
        string printed = game.Run(LoseEveryBall.Substring("wait 0.5\n".Length));
        Assert.Contains("[ad] interstitial shown", printed);
        Assert.Contains("[games] score 1 submitted to leaderboard", printed);
        Assert.Contains("interstitialReceivedAdEvent", printed);
        Assert.Equal("active", game.Shown("PanelGameOver"));
        Assert.Equal("inactive", game.Shown("PanelGame"));
        Assert.Contains("falling, spinning", game.Shown("Cup1"));
        // A minute after game over the level is still 1, so levels stop rising once play ends.
        game.Run("wait 60");
        Assert.Equal("active, \"Level 1\", Pulse x1", game.Shown("LevelLabel"));
    }

    [Fact]
    public void LeaderboardsSignInFirstThenShow()
    {
        var game = new Launch();
        // The first click only signs in; once sign-in completes, a second click shows the
        // leaderboard.
        Assert.Contains("[games] signing in", game.Run("click ButtonLeaderboards"));
        Assert.Contains("[games] signed in", game.Run("wait 0.1"));
        Assert.Contains("[games] leaderboard YOUR_LEADERBOARD_ID shown", game.Run("click ButtonLeaderboards"));
    }

    [Fact]
    public void RemoveAdsAsksTheStoreAndAPaidPurchaseRemovesAdsForGood()
    {
        var game = new Launch();
        // Before the store reports billing support, the button does nothing. After that, a click
        // asks the store to buy, and the store answers with purchaseFailedEvent.
        Assert.DoesNotContain("[store]", game.Run("click ButtonRemoveAds\nwait 0.1"));
        Assert.Contains("[store] asked to buy remove_ads", game.Run("click ButtonRemoveAds"));
        Assert.Contains("purchaseFailedEvent", game.Run("wait 0.1"));
        // A purchase reported by hand removes the banner for good: a tap then shows no
        // interstitial, and a relaunch that keeps prefs shows no banner.
        GoogleIABManager.ReportPurchaseSucceeded("remove_ads");
        Assert.Contains("[ad] banner removed", game.Run("wait 0.1"));
        Assert.DoesNotContain("[ad] interstitial shown", game.Run("tap banner\nwait 0.1"));
        var relaunched = new Launch(keepPrefs: true);
        Assert.DoesNotContain("banner shown", relaunched.Printed());
        Assert.DoesNotContain("interstitialReceivedAdEvent", relaunched.Run("wait 0.1"));
    }

    [Fact]
    public void BannerTapShowsAReadyInterstitial()
    {
        var game = new Launch();
        // The wait lets an interstitial load, which the tap then shows.
        game.Run("wait 0.1");
        Assert.Contains("[ad] interstitial shown", game.Run("tap banner\nwait 0.1"));
    }

    [Fact]
    public void SocialButtonsOpenTheirAddresses()
    {
        var game = new Launch();
        string printed = game.Run("click ButtonFacebook\nclick ButtonTwitter\nclick ButtonWebsite");
        Assert.Contains("[url] opens http://www.facebook.com/examplegamestudio", printed);
        Assert.Contains("[url] opens http://www.twitter.com/ExampleGameStudio", printed);
        Assert.Contains("[url] opens http://www.gamestudio.example", printed);
    }

    [Fact]
    public void EscapeQuits()
    {
        var game = new Launch();
        // Escape goes through Application.Quit, which prints a line and sets Engine.QuitRequested.
        Assert.Contains("[quit] the player quits", game.Run("key Escape"));
        Assert.True(Engine.QuitRequested);
    }
}
