/*
 * Runs the game in FixedUpdate as two modes: Menu, which animates the end of a lost game and waits
 * for a click, and Game, which plays the rounds. In a round the old platform slides under the
 * player, the new one slides in and sweeps side to side, and a landing counts once the player
 * rides it flat for several steps. The platforms then swap, a narrower and lower one spawns, and
 * the score rises. Static fields are shared with MovePlayer, Platform, SpawnStars and AdClick, and
 * clicks arrive through DetectClick.currentEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameController : MonoBehaviour {
    public GameObject player;
    public GameObject platform;
    private GameObject newPlatform;
    private GameObject oldPlatform;
    /// <summary>
    /// Each flag holds the bool returned by a Platform or MovePlayer easing call, which is true
    /// once that object has arrived.
    /// </summary>
    private bool StartPosOld;
    private bool StartPosNew;
    private bool StartPosPlayer;
    private bool game;
    public static bool restart;
    public static bool next = false, continueGame;
    public static bool adWatched;
    public GameObject adButton;
    /// <summary>
    /// Counts consecutive physics steps in which the player moves with the new platform while
    /// resting on a face; more than 5 ends the round.
    /// </summary>
    private int flatSteps;
    /// <summary>
    /// Makes the first enabling of clicks happen once, when the new platform first reaches the
    /// centre.
    /// </summary>
    private bool firstClick;
    private int playedCount;
    /// <summary>
    /// Platform reads this when each platform is created to set its speed.
    /// </summary>
    public static int score;
    private float playerXPos;
    private float platformXPos;
    public Text scoreText;
    public Text tapToPlay;
    public Text finalScore;
    public Text topScore;
    public Text adText;

    private void SpawnOldPlatform() {
        oldPlatform = Instantiate(platform);
        oldPlatform.transform.position = new Vector3(-5, 1.65f, 0);
        oldPlatform.AddComponent<Platform>();
    }

    /// <summary>
    /// Sets the side to -5 or 5 at random. Width and depth tighten with score: the width limit is
    /// 3*(1 - score/50), floored at 1, and the height limit is -1 - score/15, floored at -3. Actual
    /// values are random, up to 0.4 narrower and 0.5 lower. At score 15 the width limit is 2.1,
    /// giving 1.7 to 2.1, and the height limit is -2, giving -2.5 to -2.
    /// </summary>
    private void SpawnNewPlatform() {
        if (Random.Range(0f, 1f) > 0.5) {
            platformXPos = -5;
        }
        else {
            platformXPos = 5;
        }
        newPlatform = Instantiate(platform);
        // Dividing by 50.0 keeps the fraction; score / 50 would be integer division.
        float platformWidth = 3 * (float)(1 - score / 50.0);
        float platformHeight = -1 - score / 15f;
        if (platformHeight < -3) {
            platformHeight = -3;
        }
        if (platformWidth < 1) {
            platformWidth = 1;
        }
        newPlatform.transform.position = new Vector3(platformXPos, Random.Range(platformHeight - 0.5f, platformHeight), 0);
        newPlatform.transform.localScale = new Vector3(Random.Range(platformWidth - 0.4f, platformWidth), newPlatform.transform.localScale.y, 1);
        newPlatform.AddComponent<Platform>();
        // The logged speed repeats Platform's own speed formula, so the two must change together
        // to match.
        print("Stats: Max H.: " + platformHeight + ", Max W.: " + platformWidth + ", Platform Speed: " + (0.0275f + score/6200f));
    }
    
    private void Start() {
        Application.targetFrameRate = 60;
        score = 0;
        scoreText.text = score.ToString();
        topScore.text = "TOP: " + PlayerPrefs.GetInt("TopScore", 0);
    }

    private void FixedUpdate() {
        if (game) {
            Game();
        }
        else {
            Menu();
        }
    }

    private void Game() {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0) {
            PlayerPrefs.SetInt("Tutorial", 1);
            tapToPlay.text = "Touch left or right to\ncontrol the cube\nHold to change view mode";
        }
        // The old platform is pulled to playerXPos every step. Once it is there, the player's
        // physics turns on and the new platform starts sliding toward x 0.
        StartPosOld = oldPlatform.GetComponent<Platform>().MoveToStartPosition(playerXPos);
        // Once StartPosNew is true this call is skipped and Moving takes over the new platform.
        if (!StartPosNew && StartPosOld) {
            StartPosNew = newPlatform.GetComponent<Platform>().MoveToStartPosition(0);
        }
        if (StartPosOld) {
            player.GetComponent<Rigidbody>().isKinematic = false;
            player.GetComponent<Rigidbody>().useGravity = true;
        }
        if (StartPosNew && !firstClick) {
            MovePlayer.clickAvailability = true;
            firstClick = true;
        }
        if (StartPosNew) {
            newPlatform.GetComponent<Platform>().Moving(platformXPos);
        }
        // A landing is detected when the two rigidbody velocities print the same, so they compare
        // only to the precision ToString gives. The cube's rounded z rotation must also be a
        // multiple of 90, meaning it lies on a face. Any mismatch resets the count.
        if (newPlatform.GetComponent<Rigidbody>().velocity.ToString() == player.GetComponent<Rigidbody>().velocity.ToString() && StartPosNew) {
            if (Mathf.Round(player.transform.localRotation.eulerAngles.z) % 90 == 0) {
                flatSteps++;
                if (flatSteps > 5) {
                    print("Event: Next");
                    next = true;
                }
            }
            else {
                flatSteps = 0;
            }
        }
        else {
            flatSteps = 0;
        }
        // The player and both platforms ease toward their goals every step. The swap happens only
        // in the step where all three report arrival, so no motion is cut short.
        if (next) {
            player.transform.rotation = Quaternion.identity;
            bool playerAtStart = player.GetComponent<MovePlayer>().MoveToStart(newPlatform.transform.position.x);
            bool oldPlatformAtEnd = oldPlatform.GetComponent<Platform>().MoveToEndPosition();
            bool newPlatformAtStart = newPlatform.GetComponent<Platform>().TransformToStartPlatform();
            if (playerAtStart && oldPlatformAtEnd && newPlatformAtStart) {
                print("Event Next Done");
                score++;
                // The new platform becomes the old one. The fresh platform's first
                // MoveToStartPosition call also resets StartPosNew, normally to false, since it
                // starts 5 units out.
                Destroy(oldPlatform);
                oldPlatform = newPlatform;
                SpawnNewPlatform();
                StartPosNew = newPlatform.GetComponent<Platform>().MoveToStartPosition(0);
                next = false;
                // Snapping y removes what easing left. playerXPos is where the next round pulls
                // the old platform.
                playerXPos = player.transform.position.x;
                player.transform.position = new Vector3(playerXPos, 2.275f);
                oldPlatform.transform.position = new Vector3(oldPlatform.transform.position.x, 1.65f);
                scoreText.text = score.ToString();
                MovePlayer.clickAvailability = true;
                tapToPlay.text = string.Empty;
                if (score > PlayerPrefs.GetInt("TopScore", 0)) {
                    PlayerPrefs.SetInt("TopScore", score);
                    topScore.text = "TOP: " + score;
                }
            }
        }
        // The round is lost as soon as the player drops below the new platform. Setting restart
        // makes Menu run the end animation.
        if (player.transform.position.y < newPlatform.transform.position.y) {
            print("You lose");
            AnalyticsEvent.GameOver(score);
            MovePlayer.clickAvailability = true;
            restart = true;
            game = false;
        }
    }
    
    /// <summary>
    /// With restart set, this plays the game-over animation; otherwise it waits for any click event
    /// and then moves the player back to the start.
    /// </summary>
    private void Menu() {
        player.GetComponent<MovePlayer>().MenuCubeRotate();
        if (restart) {
            print("Event: Restart");
            DetectClick.currentEvent = 0;
            MovePlayer.clickAvailability = false;
            player.GetComponent<Rigidbody>().isKinematic = true;
            player.GetComponent<Rigidbody>().useGravity = false;
            // Both platforms rise each step, and the texts change once the old one nears y 8. Only
            // the player's arrival at the menu pose ends the restart and destroys both platforms.
            newPlatform.GetComponent<Platform>().MoveToEndPosition();
            if (oldPlatform.GetComponent<Platform>().MoveToEndPosition()) {
                scoreText.text = "ELUSIVE CUBE";
                tapToPlay.text = "TAP TO RESTART";
                finalScore.text = "Your score: " + score;
            }
            if (player.GetComponent<MovePlayer>().MenuPosition()) {
                print("adWatched: " + adWatched);
                // The ad offer appears after a loss unless an ad was watched for the game that
                // just ended. adWatched is then cleared, so the next loss offers it again.
                if (!adWatched) {
                    adText.enabled = true;
                    adButton.GetComponent<BoxCollider>().enabled = true;                
                }
                else {
                    adWatched = false;
                    adText.enabled = false;
                    adButton.GetComponent<BoxCollider>().enabled = false;
                }
                print("Event Restart Done");
                Destroy(oldPlatform);
                Destroy(newPlatform);
                restart = false;
            }
        }
        else {
            scoreText.text = "ELUSIVE CUBE";
            // With clicks disabled, DetectClick posts event 5 for a tap. MovePlayer ignores 5, so
            // the event stays set until the game begins.
            MovePlayer.clickAvailability = false;
            if (DetectClick.currentEvent > 0) {
                // A finished ad sets continueGame, which keeps the score; otherwise it resets to
                // 0.
                if (!continueGame) { score = 0; }
                restart = false;
                StartPosPlayer = player.GetComponent<MovePlayer>().MoveToStart(0);
                scoreText.text = score.ToString();
                tapToPlay.text = string.Empty;
                finalScore.text = string.Empty;
                adText.enabled = false;
                adButton.GetComponent<BoxCollider>().enabled = false;
                // Until MoveToStart reports arrival, the event is left set, so this branch runs
                // again next step.
                if (StartPosPlayer) {
                    playedCount++;
                    print("Event: From menu to game");
                    AnalyticsEvent.LevelStart(playedCount);
                    if (continueGame) { continueGame = false; }
                    game = true;
                    player.transform.position = new Vector3(player.transform.position.x, 2.275f);
                    player.transform.localScale = new Vector3(1, 1, 1);
                    player.transform.rotation = Quaternion.identity;
                    DetectClick.currentEvent = 0;
                    firstClick = false;
                    SpawnOldPlatform();
                    SpawnNewPlatform();
                    // Resetting these makes the first round pull the old platform to x 0 before
                    // the new one slides in.
                    StartPosNew = false;
                    playerXPos = 0;
                }
            }
        }
    }
}
