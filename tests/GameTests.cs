/*
 * Each test builds a fresh Host with console output captured, drives it with the host's command
 * words, and checks the result through the host's fields, the GameManager singleton and
 * UIManager's private fields read by reflection. Sounds, particles and sharing are checked by
 * searching the captured output for their printed lines. Frame counts follow from wait rounding S
 * × 60, so a test's timing rests on whole frames.
 */
using System;
using System.IO;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game's singletons are static: one test at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter _log = new();
    readonly Host _h;

    public GameTests()
    {
        // Redirected before the Host is built, so lines printed by the constructor's first frame
        // are captured too.
        Console.SetOut(_log);
        _h = new Host();
    }

    static GameManager Gm => GameManager.Instance;
    Transform Player => _h.Player.transform;
    Vector2 Velocity => _h.Rb.velocity;

    T UI<T>(string field) =>
        (T)typeof(UIManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_h.UI);

    void Run(params string[] commands) => Array.ForEach(commands, c => _h.Run(c));

    /// <summary>
    /// wait 0.6 is 36 frames, past the half-second activation shown below; landing on platform 0
    /// then leaves the player at rest.
    /// </summary>
    void AtRest() => Run("play", "wait 0.6", "land 0");

    [Fact]
    public void StartScreenHidesTheGame()
    {
        Assert.Equal(0, UI<CanvasGroup>("_GameGroup").alpha);
        Assert.False(_h.Game.activeSelf);
        Assert.False(UI<ParticleSystem>("_TrailPS").emission.enabled);
    }

    [Fact]
    public void PlayShowsTheGameAndActivatesThePlayerHalfASecondLater()
    {
        Player.position = new Vector3(200, 0);
        // 27 frames, still before activation; the next wait brings the total to 33 frames.
        Run("play", "wait 0.45");
        Assert.Equal(new Vector3(0, 125), Player.position);
        Assert.Equal("out", UI<DOTweenAnimation>("_MainMenu").played);
        Assert.False(_h.Rb.simulated);
        Run("wait 0.1");
        Assert.True(_h.Rb.simulated && !_h.PC._BlockInputs && UI<ParticleSystem>("_TrailPS").isPlaying);
        Assert.True(UI<Button>("_MyPauseButton").interactable);
        Assert.Equal(Gm.GameShadowValue, UI<SFPolygon[]>("_GameSFPolygons")[0].opacity);
    }

    [Fact]
    public void TapAtRestJumpsButNotInTheTopBand()
    {
        AtRest();
        // y 1900 lies in the top band of the 1920-high screen, so no jump is expected.
        Run("tap 540 1900");
        Assert.Equal(Vector2.zero, Velocity);
        Run("tap");
        Assert.Equal(new Vector2(0.1f, _h.PC.JumpForce), Velocity);
        Assert.Contains("[sound] Jump", _log.ToString());
    }

    [Fact]
    public void ReleaseStompsOncePerFlightAndCancelsTheTimedStomp()
    {
        AtRest();
        Run("tap", "wait 0.1", "tap");
        Assert.Equal(Gm.slowTimeScale, Time.timeScale);
        Run("release");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new Vector2(0, -4 * _h.PC.JumpForce), Velocity);
        Run("tap");
        Assert.False(Gm.IsSlowMotion);
        // wait 1.1 after landing: a zero velocity shows the stomp timer was cancelled.
        Run("land 1", "wait 1.1");
        Assert.Equal(Vector2.zero, Velocity);
    }

    [Fact]
    public void HeldSlowMotionStompsAfterAboutOneSecond()
    {
        AtRest();
        // 57 frames after the slow-motion tap, then 6 more, bracket the timed stomp.
        Run("tap", "wait 0.1", "tap", "wait 0.95");
        Assert.True(Gm.IsSlowMotion);
        Run("wait 0.1");
        Assert.False(Gm.IsSlowMotion);
        Assert.True(Velocity.y <= -4 * _h.PC.JumpForce);
    }

    [Fact]
    public void LandingScoresRidesThePlatformAndLeavingRestoresTheParent()
    {
        AtRest();
        // Collide never rests a rising body, so touching platform 2 on the way up scores nothing.
        Run("tap", "land 2");
        Assert.Equal(0, Gm.Score);
        Run("wait 0.4", "tap");
        _h.PC.Body.eulerAngles = new Vector3(0, 0, 100);
        Run("land 1");
        Assert.Equal(90, _h.PC.Body.eulerAngles.z);
        Assert.Contains("[sound] Landing", _log.ToString());
        Assert.Same(_h.Platforms[1].transform, Player.parent);
        Assert.Equal("1", UI<Text>("_ScoreTxt").text);
        Run("tap", "wait 0.25");
        // Game's children are Platform0–2, Wall and Player, so index 4 means the player is back in
        // its original place.
        Assert.Same(Player, _h.Game.transform.children[4]);
        Assert.True(Velocity.y > 0);
    }

    [Fact]
    public void StartPlatformGivesTheFirstJumpAgainAndOthersTheSidewaysPush()
    {
        AtRest();
        Run("tap", "wait 0.4", "land 0", "wait 0.1", "tap");
        Assert.Equal(0, Gm.Score);
        Assert.Equal(0.1f, Velocity.x);
        Run("wait 0.4", "land 1", "wait 0.1", "tap");
        float speed = Gm.CurrentMidSpeed;
        // With the defaults 1.5 and 400, the push is up to 600 units/s either way; compared to 3
        // decimals.
        Assert.Equal(speed * Mathf.Cos(Time.time * speed) * Gm.CurrentMidAmpl, Velocity.x, 3);
    }

    [Fact]
    public void WallHitSparksOnThePlayersSide()
    {
        // At x −100 the player is left of the origin, so the left spark is expected.
        Player.position = new Vector3(-100, 0);
        Run("wall");
        Assert.Contains("[sound] WallHit", _log.ToString());
        Assert.Contains("[particles] SparkLeft", _log.ToString());
    }

    [Fact]
    public void MapBoundsHoldAndFallingOutEndsTheRun()
    {
        Run("play", "wait 0.6");
        Player.position = new Vector3(1000, 0);
        // One frame, since 0.02 × 60 rounds to 1.
        Run("wait 0.02");
        Assert.Equal(490, Player.position.x);
        Gm.Score = 2;
        Run("wait 2");
        Assert.Equal(new Vector3(0, 125), Player.position);
        Assert.False(_h.Rb.simulated);
        Assert.Equal("2", UI<Text>("_LastScoreTxt").text);
        Assert.Equal(0, Gm.Score);
        Assert.False(_h.Game.activeSelf);
        Run("play", "wait 0.6");
        Gm.Score = 1;
        Run("wait 2");
        // The second run scores 1, below the earlier 2, so the best stays 2.
        Assert.Equal("2", UI<Text>("_MaxScoreTxt").text);
    }

    [Fact]
    public void PauseFreezesThePlayerAndResumeLetsItMove()
    {
        // Paused in slow motion, so the panel's fade must run on unscaled time to end in 0.3 s.
        AtRest();
        // 0.35 s is 21 frames, three more than the 0.3 s fade.
        Run("tap", "wait 0.1", "tap", "pause", "wait 0.35");
        var panel = UI<CanvasGroup>("_PauseElements");
        Assert.Equal(1, panel.alpha);
        Assert.False(_h.Rb.simulated);
        Run("resume");
        Assert.True(_h.Rb.simulated);
        Assert.True(UI<Button>("_BtnPause").gameObject.activeSelf);
        Run("wait 1");
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void CreditsAndExitScreensPlayInAndOut()
    {
        Run("credits in", "exit out");
        Assert.Equal("in", UI<DOTweenAnimation>("_CreditsAnim").played);
        Assert.Equal("out", UI<DOTweenAnimation>("_ExitScreenAnim").played);
    }

    [Fact]
    public void ShareSheetOpensFiveSecondsAfterStart()
    {
        // 300 frames bring Time.time to about 5.017, counting the constructor's frame.
        Run("wait 5");
        Assert.Contains("[share] http://google.com", _log.ToString());
    }

    [Fact]
    public void SecondUIManagerDestroysItsOwnGameObject()
    {
        var second = new GameObject("Canvas2");
        second.AddComponent<UIManager>();
        // Awake ran inside AddComponent, and a destroyed object compares equal to null.
        Assert.True(second == null);
    }
}
