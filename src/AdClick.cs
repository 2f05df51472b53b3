/*
 * Shows a rewarded video ad when this object's collider is clicked. The result is passed to
 * GameController only through static flags: a finished ad sets continueGame and adWatched, and a
 * skipped or failed ad clears both.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdClick : MonoBehaviour
{
    private void Start() {
        Advertisement.Initialize("YOUR_GAME_ID", false);
    }

    private void OnMouseUp() {
        print("Ad!");
        // When no rewarded ad is ready, the click is dropped and not queued.
        if (Advertisement.IsReady("rewardedVideo")) {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }        
    }

    private void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully show.");
                GameController.continueGame = true;
                GameController.adWatched = true;
                // Any nonzero event makes GameController.Menu start a game, and continueGame keeps
                // the score instead of resetting it.
                DetectClick.currentEvent = 20;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                GameController.continueGame = false;
                GameController.adWatched = false;
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                GameController.continueGame = false;
                GameController.adWatched = false;
                break;
        }
    }
}
