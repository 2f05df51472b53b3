// The start: lays out the scene that the scripts in src/ expect on the stand-in engine of stubs/,
// then turns typed commands into taps and prints what a player would see after each one.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program
{
    public static GameObject touchArea, adButton;
    public static GameController game;
    public static Material material;
    private const string Usage = "usage: wait S | tap X (0-1080) | hold S | ad [finished|skipped|failed] | quit";

    /// <summary>
    /// A fresh scene, as the Unity scene would hold it.
    /// </summary>
    public static void BuildScene() {
        // Reset empties the scene and the coroutine queue and zeroes the frame count, so Time.time
        // starts again at 0. Scripts then run each frame in the order their objects are added
        // below.
        Engine.Reset();
        GameObject camera = Make();
        camera.AddComponent<Camera>();
        camera.AddComponent<ChangeViewMode>();
        touchArea = Make();
        touchArea.AddComponent<BoxCollider>();
        touchArea.AddComponent<DetectClick>();
        GameObject player = Make();
        player.transform.position = new Vector3(0, 0.1f, 0);
        player.transform.localScale = new Vector3(2, 2, 2);
        player.AddComponent<Rigidbody>().isKinematic = true;
        player.AddComponent<BoxCollider>();
        player.AddComponent<MovePlayer>();
        // The platform and star prefabs stay out of the scene.
        GameObject platform = new GameObject();
        platform.transform.localScale = new Vector3(1, 0.25f, 1);
        platform.AddComponent<Rigidbody>().isKinematic = true;
        platform.AddComponent<BoxCollider>();
        adButton = Make();
        adButton.AddComponent<AdClick>();
        // Engine.Mouse sends no mouse events to an object whose BoxCollider is disabled, so the ad
        // button ignores presses until a script enables it.
        adButton.AddComponent<BoxCollider>().enabled = false;
        // Report reads the first scene object with a SpriteRenderer; this prefab is not in the
        // scene, so a star clone must exist before Report runs, or First throws.
        GameObject star = new GameObject();
        star.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        star.AddComponent<SpriteRenderer>();
        Make().AddComponent<SpawnStars>().star = star;
        material = new Material();
        Make().AddComponent<ChangeColor>().material = material;
        game = Make().AddComponent<GameController>();
        game.player = player;
        game.platform = platform;
        game.adButton = adButton;
        game.scoreText = Label("");
        game.tapToPlay = Label("TAP TO PLAY");
        game.finalScore = Label("");
        game.topScore = Label("");
        game.adText = Label("WATCH AN AD TO CONTINUE");
        game.adText.enabled = false;
    }

    /// <summary>
    /// Objects made here join the scene and are stepped; prefabs made with new GameObject() alone
    /// are not.
    /// </summary>
    private static GameObject Make() {
        GameObject obj = new GameObject();
        Engine.scene.Add(obj);
        return obj;
    }

    private static Text Label(string text) {
        Text label = Make().AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Presses target at screen x for the given seconds (one frame at the least), then releases it.
    /// </summary>
    public static void Press(GameObject target, float x, float seconds) {
        // Screen y 960 is mid-height. For hold 1.5: the first Step sends OnMouseDown and
        // OnMouseDrag, Run(1.48) adds 74 drag frames and the Step after Release sends OnMouseUp,
        // so 75 held frames. A tap of one deltaTime runs no extra frames.
        Engine.Press(target, new Vector3(x, 960, 0));
        Engine.Step();
        Engine.Run(seconds - Time.deltaTime);
        Engine.Release();
        Engine.Step();
    }

    public static void Main() {
        // Report formats the time with the current culture; the invariant one keeps a point as the
        // decimal mark.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        BuildScene();
        // One frame first, so Start methods have run before the first report.
        Engine.Step();
        Report();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string verb = words.FirstOrDefault() ?? "";
            float number = 0;
            // A number counts only as the second of exactly two words and only when not negative:
            // wait alone, wait -1 or tap 5 6 print the usage.
            bool hasNumber = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number) && number >= 0;
            if (verb == "wait" && hasNumber) {
                Engine.Run(number);
            }
            else if (verb == "tap" && hasNumber && number <= 1080) {
                Press(touchArea, number, Time.deltaTime);
            }
            else if (verb == "hold" && hasNumber) {
                Press(touchArea, 540, number);
            }
            else if (verb == "ad" && words.Length <= 2 && Enum.TryParse(words.Length == 2 ? words[1] : "finished", true, out ShowResult result) && Enum.IsDefined(result)) {
                Advertisement.nextResult = result;
                Press(adButton, 540, Time.deltaTime);
            }
            else {
                Console.WriteLine(Usage);
                continue;
            }
            Report();
        }
    }

    private static void Report() {
        Transform cube = game.player.transform;
        string platforms = string.Join(" ", Engine.scene.Where(o => o.GetComponent<Platform>() != null).Select(o => o.transform.position));
        Transform star = Engine.scene.First(o => o.GetComponent<SpriteRenderer>() != null).transform;
        Color colour = material.color;
        // Newlines in the tap-to-play text become slashes so each report stays on one line.
        Console.WriteLine($"[t {Time.time:F2}] score \"{game.scoreText.text}\" | tapToPlay \"{game.tapToPlay.text.Replace("\n", " / ")}\" | finalScore \"{game.finalScore.text}\" | {game.topScore.text}"
            + $" | ad offer {(game.adText.enabled ? "shown" : "hidden")} | cube {cube.position} | platforms {(platforms == "" ? "none" : platforms)}"
            + $" | camera {Camera.main.transform.position} | colour ({colour.r:F2}, {colour.g:F2}, {colour.b:F2}) | star y {star.position.y:F2} scale {star.localScale}");
    }
}
