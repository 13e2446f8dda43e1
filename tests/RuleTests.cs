/*
 * Checks the rules under the game's jobs by calling component members directly between typed
 * commands. The rules covered are where revived balls are placed, the points each colour scores,
 * how each level speeds and recolours the cups, and that trigger tags match in any case.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
    [Fact]
    public void RevivedBallsTakeTheFreeSlotBelowTheWaitingOnesAndNoneOutsideTheColumn()
    {
        var game = new Launch();
        // Pausing at 0.3 seconds stops further releases, so reviving one ball puts the lost Ball2
        // back at the top slot (0, 3.5), held.
        game.Run("click ButtonGame\nwait 0.3\nclick ButtonPause\nfall Ball2\nwait 0.1");
        BallActivator.Instance.InitializeNBalls(1);
        Assert.StartsWith("active, yellow, at (0, 3.5), held", game.Shown("Ball2"));

        // Ball2 now drops first; a restart gives back the authored order and its slots.
        game.Run("click ButtonRestart\nwait 0.3\nclick ButtonPause\nfall Ball1\nwait 0.1");
        // Two are asked for but only Ball1 is lost, so it alone comes back and the shortfall is
        // logged.
        BallActivator.Instance.InitializeNBalls(2);
        Assert.Contains("All balls activated because there were less than 2 balls lost", game.Printed());
        Assert.StartsWith("active, yellow, at (0, 3.5), held", game.Shown("Ball1"));

        // A count that would put the ball below the first slot is refused with a warning.
        game.Run("fall Ball2\nwait 0.1");
        // A count of -1 points the revived ball below the first slot, so it is refused and Ball2
        // stays out.
        BallActivator.Instance.CurrentActiveBalls = -1;
        BallActivator.Instance.InitializeNBalls(1);
        Assert.Contains("Warning: The position you want is beyond array limits", game.Printed());
        Assert.StartsWith("inactive", game.Shown("Ball2"));
    }

    [Fact]
    public void EachBallColourShowsAndScoresItsPoints()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.15");
        var ball = game["Ball1"].GetComponent<BallBehaviour>();
        string[] colours = { "yellow", "green", "blue", "purple", "red", "orange", "black" };
        int score = 0;
        // Colour index i scores i + 1 points, so the total after black is 1 + 2 + ... + 7 = 28.
        for (int points = 1; points <= 7; points++)
        {
            ball.SetBallTypeTo((BallBehaviour.ColorTypes)(points - 1));
            ball.AddBallScore();
            score += points;
            Assert.StartsWith("active, " + colours[points - 1], game.Shown("Ball1"));
            Assert.Equal(score, ScoreSystem.Instance.CurrentScore);
        }
    }

    [Fact]
    public void EachLevelSpeedsTheCupsAndRecoloursAYellowCupOnItsLevels()
    {
        var game = new Launch();
        LevelManager.Instance.LevelIncreaseInterval = 0;
        game.Run("click ButtonGame\nwait 25");
        CupBehaviour[] cups = Enumerable.Range(1, 4).Select(i => game["Cup" + i].GetComponent<CupBehaviour>()).ToArray();
        var recoloured = new Dictionary<int, BallBehaviour.ColorTypes>();
        int level = 0;
        while (level < 41)
        {
            // After the start delay, an interval of 0 raises the level every frame.
            game.Run("wait 0.01");
            // The label reads one above the step, so Level 3 gives 2; the move speed must equal 1
            // + 0.1 per step, to four places.
            level = int.Parse(game["LevelLabel"].GetComponent<UILabel>().text.Split(' ')[1]) - 1;
            Assert.Equal(1 + 0.1 * level, game["Cup1"].animation["CupMove"].speed, 4);
            foreach (CupBehaviour cup in cups.Where(cup => cup.CupType != BallBehaviour.ColorTypes.Yellow))
            {
                // Each cup found off yellow is logged at that step and reset to yellow, so Add
                // throws if two recolours land on one step.
                recoloured.Add(level, cup.CupType);
                cup.SetCupTypeTo(BallBehaviour.ColorTypes.Yellow);
            }
        }
        // The gaps between recolour steps grow by one each time (4, 5, 6, 7, 8, 9), and black
        // repeats at 41.
        var expected = new Dictionary<int, BallBehaviour.ColorTypes>
        {
            { 2, BallBehaviour.ColorTypes.Green }, { 6, BallBehaviour.ColorTypes.Blue },
            { 11, BallBehaviour.ColorTypes.Purple }, { 17, BallBehaviour.ColorTypes.Red },
            { 24, BallBehaviour.ColorTypes.Orange }, { 32, BallBehaviour.ColorTypes.Black },
            { 41, BallBehaviour.ColorTypes.Black },
        };
        Assert.Equal(expected, recoloured);
    }

    [Fact]
    public void CupTriggersReadTagsInAnyCase()
    {
        var game = new Launch();
        game.Run("click ButtonGame\nwait 0.15");
        // Changing the tags' case still lets the ball score 1 and turns the ball trigger off, so
        // the cup matches tags in any case.
        game["EmptyCup"].tag = "EMPTYCUP";
        game["CheckEmpty"].tag = "checkempty";
        game["Ball1"].tag = "bALL";
        game.Run("enter Cup1 EmptyCup\nenter Cup1 Ball1\nenter Cup1 CheckEmpty");
        Assert.Equal("active, \"1\"", game.Shown("ScoreLabel"));
        Assert.EndsWith("ball trigger off", game.Shown("Cup1"));
    }
}
