using UnityEngine;

public class DetectClick : MonoBehaviour
{
    /// <summary>
    /// 5 means a tap while input was locked, and 20 is set by AdClick after a finished ad.
    /// </summary>
    public static byte currentEvent = 0; // 0 - null click, 1 - left, 2 - right, 10 - change view mode
    private float time;
    private bool isTap = false;
    private float offset;
    
    private void OnMouseDown() {
        time = Time.time;
    }

    private void OnMouseUp() {
        if (isTap) {
            float clickPosX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            // While input is locked a tap still posts a nonzero event, which the menu needs to
            // start or restart.
            if (MovePlayer.clickAvailability == false) {
                currentEvent = 5;
            }
            else if (clickPosX < offset) {
                currentEvent = 1;
            }
            else if (clickPosX > offset) {
                currentEvent = 2;
            }
            else {
                currentEvent = 0;
            }
        }
    }
    
    private void OnMouseDrag() {
        // A drag held for more than one second is a view change; isTap then blocks the release from
        // also counting as a tap.
        if (Time.time - time > 1) {
            currentEvent = 10;
            isTap = false;
        }
        else {
            isTap = true;
        }
    }

    private void Update() {
        if (PlayerPrefs.GetInt("ViewMode", 0) == 0)
        {
            offset = -1.2f;
        }
        else
        {
            offset = 0;
        }
    }
}
