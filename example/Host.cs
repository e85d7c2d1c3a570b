// The console host: does Unity's part for the game. It builds the scene that the editor would
// hold, then turns typed commands into frames, touches, button presses and contacts.
using System;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene once in the constructor, then maps each typed command to engine calls or
/// to public methods of UIManager and PlayerController, and answers with State's one-line summary;
/// the tests drive the same object.
/// </summary>
public class Host
{
    /// <summary>
    /// Returned for an empty line, an unknown word, or a command whose number or second word is
    /// missing or malformed.
    /// </summary>
    const string Commands = "commands: play, tap [x y], release, wait S, land N, wall, pause, resume, credits in|out, exit in|out";
    public GameObject Game, Player, Wall;
    public GameObject[] Platforms = new GameObject[3];
    public Rigidbody2D Rb;
    public PlayerController PC;
    public UIManager UI;

    public Host()
    {
        // Clears the objects, pending invokes, coroutines and tweens left by an earlier Host, and
        // sets the clock back to zero, so each new Host starts from the same scene; the static
        // Instance fields are overwritten by the Awake calls that follow.
        Engine.Reset();
        var camera = Go("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>();
        // Each AddComponent runs Awake at once, so the manager's Instance is set before the next
        // line; fields set later by Wire are seen by Start, not by Awake.
        Go("GameManager").AddComponent<GameManager>();
        Wire(Add<AudioManager>("AudioManager"), "_PlayerJump", Add<AudioSource>("Jump"),
            "_PlayerWallHit", Add<AudioSource>("WallHit"), "_PlayerLanding", Add<AudioSource>("Landing"));
        Wire(Add<MyParticleCharSystem>("Particles"), "_ChargeEffect", Add<ParticleSystem>("Charge"),
            "_OnJumpEffect", Add<ParticleSystem>("JumpDust"), "_OnStompEffect", Add<ParticleSystem>("StompDust"),
            "_SparkLeft", Add<ParticleSystem>("SparkLeft"), "_SparkRight", Add<ParticleSystem>("SparkRight"));

        Game = Go("Game");
        for (int i = 0; i < 3; i++)
        {
            // Platforms sit at y 0, 250 and 500, tagged so Engine.Collide can rest the player on
            // them; only platform 0 is marked as the start platform.
            Platforms[i] = Go("Platform" + i, Game.transform, 0, 250 * i, "Platform");
            Wire(Platforms[i].AddComponent<PlatformObject>(), "_IsStartPlatform", i == 0);
        }
        Wall = Go("Wall", Game.transform, 540, 0, "Wall");
        // y 125 is where the tests expect the player back after play and after a lost run.
        Player = Go("Player", Game.transform, 0, 125);
        Rb = Player.AddComponent<Rigidbody2D>();
        // At time scale 1, this scale takes about 9.81 × 700 / 60 ≈ 114 units/s off the vertical
        // speed each 1/60 s frame.
        Rb.gravityScale = 700;
        // The engine skips the body until simulation is turned on; the tests show this happens
        // about half a second after play.
        Rb.simulated = false;
        var body = (RectTransform)Go("Body", Player.transform).transform;
        body.sizeDelta = new Vector2(100, 100);
        var trail = Add<ParticleSystem>("Trail", Player.transform);
        // Inputs start blocked; the same ParticleSystem is also wired into UIManager as _TrailPS.
        PC = Wire(Player.AddComponent<PlayerController>(), "Body", body, "_Trail", trail, "_BlockInputs", true);

        UI = Go("Canvas").AddComponent<UIManager>();
        var score = Add<Text>("Score");
        var pause = Add<Button>("PauseButton");
        // The pause button starts disabled, while the unpause button and the pause panel start
        // hidden, the panel at alpha 0.
        pause.interactable = false;
        var unpause = Add<Button>("UnpauseButton");
        unpause.gameObject.SetActive(false);
        var pausePanel = Add<CanvasGroup>("PauseElements");
        pausePanel.alpha = 0;
        pausePanel.gameObject.SetActive(false);
        // _MyPauseButton and _BtnPause get the same Button; the polygon array keeps the order of
        // Platforms.
        Wire(UI, "_MainMenu", Add<DOTweenAnimation>("MainMenu"), "_ScoreAnim", score.gameObject.AddComponent<DOTweenAnimation>(),
            "_ScoreTxt", score, "_MaxScoreTxt", Add<Text>("MaxScore"), "_LastScoreTxt", Add<Text>("LastScore"),
            "_GameSFPolygons", Array.ConvertAll(Platforms, p => p.AddComponent<SFPolygon>()), "_GameGroup", Game.AddComponent<CanvasGroup>(), "_TrailPS", trail, "_GameGo", Game,
            "_ScoreTxtColor", new Color(1, 1, 1), "_MyPauseButton", pause, "_MyPauseButtonImage", pause.gameObject.AddComponent<Image>(),
            "_SlowFadeImage", Add<Image>("SlowFade"), "_BtnPause", pause, "_BtnUnpause", unpause, "_PauseElements", pausePanel,
            "_CreditsAnim", Add<DOTweenAnimation>("Credits"), "_ExitScreenAnim", Add<DOTweenAnimation>("ExitScreen"));
        Go("Share").AddComponent<ShareContent>();
        // This one frame runs Start and the first Update on every behaviour after all the wiring
        // above, and leaves Time.time at 1/60.
        Engine.Frame(1 / 60f);
    }

    static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        // Setting the parent before the local position makes x and y relative to that parent.
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Go(name, parent).AddComponent<T>();

    // Sets serialized fields as the editor does: name, value, name, value...
    static T Wire<T>(T component, params object[] fields)
    {
        // Walks the arguments as name/value pairs. An odd count throws IndexOutOfRangeException,
        // and a name with no instance field on T makes GetField return null, so SetValue throws.
        for (int i = 0; i < fields.Length; i += 2)
        {
            typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, fields[i + 1]);
        }
        return component;
    }

    public string Run(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // An empty or all-space line splits into no words and falls to the default case.
            switch (a.Length > 0 ? a[0] : "")
            {
                case "play": UI.MainMenuOut(); PC.EnablePlayer(); break;
                case "tap":
                    // Without both coordinates, the tap lands at (540, 960), the centre of the
                    // 1080x1920 screen that Camera assumes.
                    Input.mousePosition = a.Length > 2 ? new Vector3(float.Parse(a[1]), float.Parse(a[2])) : new Vector3(540, 960);
                    // Engine.Frame clears this flag at its end, so a tap counts as pressed for
                    // exactly one frame.
                    Input.down = true;
                    Engine.Frame(1 / 60f);
                    break;
                case "release": Input.up = true; Engine.Frame(1 / 60f); break;
                case "wait":
                    // Runs S × 60 frames, rounded: wait 0.45 gives 27 frames, and wait 0.02 gives
                    // 1. Each frame is 1/60 s of real time, which Engine.Frame scales by
                    // Time.timeScale.
                    for (int i = (int)Math.Round(float.Parse(a[1]) * 60); i > 0; i--) Engine.Frame(1 / 60f);
                    break;
                // An N outside 0 to 2 throws IndexOutOfRangeException and returns the command
                // list.
                case "land": Engine.Collide(Rb, Platforms[int.Parse(a[1])]); break;
                case "wall": Engine.Collide(Rb, Wall); break;
                case "pause": UI.ShowPauseElements(); PC.DisablePlayer(); break;
                case "resume": UI.HidePauseElements(); PC.Activate(); break;
                // A missing second word makes this guard throw IndexOutOfRangeException, which the
                // catch below handles; any word other than in or out reaches default.
                case "credits" when a[1] == "in": UI.ShowCredits(); break;
                case "credits" when a[1] == "out": UI.HideCredits(); break;
                case "exit" when a[1] == "in": UI.ShowExit(); break;
                case "exit" when a[1] == "out": UI.HideExit(); break;
                default: return Commands;
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
        {
            // Only these two exception types are caught here; any other propagates out of Run.
            return Commands;
        }
        return State();
    }

    public string State()
    {
        var p = Player.transform.position;
        var v = Rb.velocity;
        var gm = GameManager.Instance;
        // Position and velocity are rounded to whole units and time to two decimals.
        return $"t={Time.time:0.00} scale={Time.timeScale} pos=({p.x:0},{p.y:0}) vel=({v.x:0},{v.y:0}) still={PC.IsStill} score={gm.Score} slow={gm.IsSlowMotion}";
    }

    static void Main()
    {
        var host = new Host();
        Console.WriteLine(host.State());
        // Loops until ReadLine returns null at the end of input.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(host.Run(line));
        }
    }
}
