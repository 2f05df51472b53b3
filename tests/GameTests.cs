using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The scripts share static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene of the start program, an empty prefs file and the scripts'
/// statics as a new start has them, and drives it as the start program does.
/// </summary>
public class GameTests : IDisposable
{
    private readonly StringWriter log = new StringWriter();

    public GameTests() {
        Console.SetOut(log);
        // GetTempFileName makes an empty file, which PlayerPrefs reads as no lines and so as no
        // saved values, and each test gets its own file so saved scores do not carry over.
        PlayerPrefs.path = Path.GetTempFileName();
        GameController.score = 0;
        GameController.next = GameController.restart = GameController.continueGame = GameController.adWatched = false;
        DetectClick.currentEvent = 0;
        MovePlayer.clickAvailability = false;
        Program.BuildScene();
    }

    public void Dispose() {
        File.Delete(PlayerPrefs.path);
    }

    private static GameController Game { get { return Program.game; } }
    private static Transform Cube { get { return Program.game.player.transform; } }
    private static Transform[] Platforms { get { return Engine.scene.Where(o => o.GetComponent<Platform>() != null).Select(o => o.transform).ToArray(); } }
    /// <summary>
    /// The lowest platform counts as the target; after the first landing the other one sits higher,
    /// at 1.65.
    /// </summary>
    private static Transform Target { get { return Platforms.OrderBy(p => p.position.y).First(); } }

    private static void Until(Func<bool> done) {
        for (int frame = 0; frame < 3000 && !done(); frame++) {
            Engine.Step();
        }
        // Checked once more after the loop, so the test fails here if the frame cap ran out first.
        Assert.True(done());
    }

    private static void Tap(float x) {
        // Press with one deltaTime gives a press frame and a release frame.
        Program.Press(Program.touchArea, x, Time.deltaTime);
    }

    private static void StartRun() {
        // One frame first, so every Start has run before the tap.
        Engine.Step();
        Tap(540);
        Until(() => MovePlayer.clickAvailability);
    }

    // Taps once the target, heading through the middle, passes x: the cube then comes down about
    // 1.3 units of the target's sweep further on.
    private static void TapWhenTargetAt(float screenX, float x) {
        // The sign test picks the direction: for x = 0.5 the velocity must be negative, so the
        // target is passing 0.5 on its way left; for x = -0.5 it must be positive.
        Until(() => MovePlayer.clickAvailability && Mathf.Abs(Target.position.x - x) < 0.05f && Target.GetComponent<Rigidbody>().velocity.x * x < 0);
        Tap(screenX);
    }

    // From the first start: a move left while the target heads left lands on it.
    private static void Land() {
        int score = GameController.score;
        // Screen x 100 lies on the left side in the default view, well below the 340 to 380 split
        // that the split test checks.
        TapWhenTargetAt(100, 0.5f);
        Until(() => GameController.score > score);
    }

    // A move outward while the target heads the other way misses it.
    private static void Fall() {
        bool left = Cube.position.x < 0;
        // On the left the tap goes left while the target, at -0.5, heads right; on the right the
        // mirror case.
        TapWhenTargetAt(left ? 100 : 1000, left ? -0.5f : 0.5f);
        // Waiting for restart to clear as well as the text lets the end of the run settle before
        // the next step.
        Until(() => Game.tapToPlay.text == "TAP TO RESTART" && !GameController.restart);
    }

    [Fact]
    public void TheMenuShowsTheTopScoreAndATapStartsARun() {
        // Saved before any frame runs, so the value is on file when the scripts' Start methods
        // first run.
        PlayerPrefs.SetInt("TopScore", 7);
        Engine.Run(0.5f);
        Assert.Equal("TOP: 7", Game.topScore.text);
        Assert.Equal("ELUSIVE CUBE", Game.scoreText.text);
        Assert.NotEqual(0, Cube.rotation.y);
        Tap(540);
        Until(() => Platforms.Length == 2);
        Assert.Equal("0", Game.scoreText.text);
        Assert.Equal(2.275f, Cube.position.y, 2);
        Assert.Contains("Analytics: LevelStart 1", log.ToString());
    }

    [Fact]
    public void ATapMovesTheCubeSidewaysAndLocksInputUntilTheNextLanding() {
        StartRun();
        Assert.StartsWith("Touch left or right", Game.tapToPlay.text);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial", 0));
        Assert.NotEqual(0, Target.GetComponent<Rigidbody>().velocity.x);
        Engine.Run(0.5f);
        Assert.Equal(2.275f, Cube.position.y, 2);
        Tap(1000);
        Engine.Run(0.3f);
        Assert.True(Cube.position.x > 0.5f);
        Tap(100);
        Assert.Equal(5, DetectClick.currentEvent);
    }

    [Fact]
    public void ALandingScoresAndSavesABeatenTopScore() {
        StartRun();
        Land();
        Assert.Equal("1", Game.scoreText.text);
        Assert.Equal("TOP: 1", Game.topScore.text);
        Assert.Equal(1, PlayerPrefs.GetInt("TopScore", 0));
        Assert.Equal(2, Platforms.Length);
        Assert.Equal(1.65f, Platforms.Max(p => p.position.y), 2);
        Assert.Equal("", Game.tapToPlay.text);
        Assert.True(MovePlayer.clickAvailability);
    }

    [Fact]
    public void ALandingUnderTheTopScoreLeavesItSaved() {
        PlayerPrefs.SetInt("TopScore", 5);
        StartRun();
        Land();
        Assert.Equal("TOP: 5", Game.topScore.text);
        Assert.Equal(5, PlayerPrefs.GetInt("TopScore", 0));
    }

    [Fact]
    public void AFallEndsTheRunAndTheNextTapStartsFromZero() {
        StartRun();
        Land();
        Fall();
        Assert.Contains("Analytics: GameOver 1", log.ToString());
        Assert.Equal("Your score: 1", Game.finalScore.text);
        Assert.True(Game.adText.enabled);
        Assert.Empty(Platforms);
        Assert.Equal(0.1f, Cube.position.y, 1);
        Tap(540);
        Until(() => MovePlayer.clickAvailability);
        Assert.Equal("0", Game.scoreText.text);
    }

    [Fact]
    public void AFinishedAdContinuesTheRunWithItsScoreOnce() {
        StartRun();
        Land();
        Fall();
        Program.Press(Program.adButton, 540, Time.deltaTime);
        Until(() => MovePlayer.clickAvailability);
        Assert.Equal("1", Game.scoreText.text);
        // A second fall after the continue no longer offers an ad, so one run gets one continue.
        Fall();
        Assert.False(Game.adText.enabled);
        Assert.False(Program.adButton.GetComponent<BoxCollider>().enabled);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void AnUnfinishedAdLeavesTheOfferAndGrantsNoContinue(ShowResult result) {
        StartRun();
        Land();
        Fall();
        Advertisement.nextResult = result;
        Program.Press(Program.adButton, 540, Time.deltaTime);
        Engine.Run(1);
        Assert.True(Game.adText.enabled);
        Tap(540);
        Until(() => MovePlayer.clickAvailability);
        Assert.Equal("0", Game.scoreText.text);
    }

    [Fact]
    public void AHoldSwitchesTheViewWithoutATapAndTheNextStartOpensInIt() {
        Engine.Step();
        // Held 1.5 s as the hold command does: 75 held frames and a release, with no tap reaching
        // the game.
        Program.Press(Program.touchArea, 540, 1.5f);
        Engine.Run(1);
        Assert.Equal(1, PlayerPrefs.GetInt("ViewMode", 0));
        Assert.True(Mathf.Abs(Camera.main.transform.rotation.x) < 0.01f);
        Assert.Equal(0.1f, Cube.position.y, 2);
        // A new BuildScene keeps PlayerPrefs.path, so the saved view mode carries over as on a
        // restart of the program.
        Program.BuildScene();
        Engine.Step();
        Assert.Equal(0.4f, Camera.main.transform.position.x, 3);
        Assert.Equal(4.5f, Camera.main.transform.position.y, 3);
    }

    [Theory]
    [InlineData(0, 340, 1)]
    [InlineData(0, 380, 2)]
    [InlineData(1, 440, 1)]
    [InlineData(1, 490, 2)]
    public void TheLeftRightSplitFollowsTheViewMode(int viewMode, float screenX, int side) {
        // With each view mode the first two rows bracket its split: the lower x gives 1 and the
        // higher gives 2.
        PlayerPrefs.SetInt("ViewMode", viewMode);
        StartRun();
        Tap(screenX);
        Assert.Equal(side, DetectClick.currentEvent);
    }

    [Theory]
    [InlineData(0, -1.5f, -1f, 2.6f, 3f)]
    [InlineData(40, -3.5f, -3f, 0.6f, 1f)]
    public void TheTargetGetsLowerNarrowerAndFasterWithTheScoreUpToItsLimits(int score, float lowest, float highest, float narrowest, float widest) {
        Engine.Step();
        GameController.score = score;
        // Setting continueGame with the score makes the run start from that score rather than from
        // zero, as the finished ad test shows for a continue.
        GameController.continueGame = true;
        StartRun();
        Assert.InRange(Target.position.y, lowest, highest);
        Assert.InRange(Target.localScale.x, narrowest, widest);
        // Worked speeds: at score 0, 0.0275 / 0.02 = 1.375 units a second; at score 40, (0.0275 +
        // 40 / 6200) / 0.02 is about 1.698.
        Assert.Equal((0.0275f + score / 6200f) / Time.deltaTime, Mathf.Abs(Target.GetComponent<Rigidbody>().velocity.x), 3);
    }

    [Fact]
    public void StarsDriftByTheirBrightnessWrapAboveFiveAndStreakOnARestart() {
        Engine.Step();
        Transform[] stars = Engine.scene.Where(o => o.GetComponent<SpriteRenderer>() != null).Select(o => o.transform).ToArray();
        Assert.Equal(50, stars.Length);
        // The lowest star is picked so that one second of drift cannot carry it past the wrap at
        // the top.
        Transform star = stars.OrderBy(s => s.position.y).First();
        float y = star.position.y;
        Engine.Run(1);
        // A star rises each second by its red channel, so brighter stars drift faster.
        Assert.Equal(y + star.GetComponent<SpriteRenderer>().color.r, star.position.y, 0.001);
        star.position = new Vector3(0, 4.99f, 3);
        Engine.Run(0.1f);
        Assert.True(star.position.y < -5);
        StartRun();
        // A move right while the target heads left misses, and the restart that follows should
        // stretch some star above 0.9 high, against the prefab's 0.5.
        TapWhenTargetAt(1000, 0.5f);
        Until(() => stars.Any(s => s.localScale.y > 0.9f));
    }

    [Fact]
    public void TheColourPingPongsEachChannelToItsOwnCeiling() {
        // Six seconds is 300 frames; the three channels then stand at different points of their
        // ping-pong ranges.
        Engine.Run(6);
        Color colour = Program.material.color;
        Assert.Equal(0.598f, colour.r, 3);
        Assert.Equal(0.598f, colour.g, 3);
        Assert.Equal(0.302f, colour.b, 3);
    }
}
