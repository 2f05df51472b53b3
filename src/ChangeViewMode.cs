/*
 * Moves the camera object between two poses: a tilted one for view mode 0 and a level one for view
 * mode 1. The choice is stored under PlayerPrefs "ViewMode", which DetectClick also reads for its
 * left/right split point. Start snaps to the saved pose. A DetectClick event 10 starts an animated
 * switch, and Update steps it each frame until the rotation test reports arrival.
 */
using UnityEngine;

public class ChangeViewMode : MonoBehaviour
{
    private int viewMode;
    private bool changingView = false;
    private bool done = false;
    
    private void Start() {
        viewMode = PlayerPrefs.GetInt("ViewMode", 0);
        if (viewMode == 0)
        {
            transform.rotation = Quaternion.Euler(new Vector3(16.77f, 12.56f, 0));
            transform.position = new Vector3(-0.25f, 5.6f, -2.751f);
        }
        else
        {
            transform.rotation = Quaternion.identity;
            transform.position = new Vector3(0.4f, 4.5f, -2.751f);
        }
    }

    private void Update() {
        if (DetectClick.currentEvent == 10) {           
            changingView = true;
            // Resetting the event to 0 consumes it, so the switch is started once for it.
            DetectClick.currentEvent = 0;
        }
        if (changingView) {
            if (viewMode == 0)
            {
                // The transition runs across many frames; changingView stays true until the
                // rotation check reports arrival.
                done = To2D();
                if (done)
                {
                    To2D();                
                    changingView = false;
                    viewMode = 1;
                    // Saving at once means DetectClick's split point and the next launch follow
                    // the new mode.
                    PlayerPrefs.SetInt("ViewMode", viewMode);
                }
            }
            else
            {
                done = To3D();
                if (done)
                {
                    To3D();
                    changingView = false;
                    viewMode = 0;
                    PlayerPrefs.SetInt("ViewMode", viewMode);
                }
            }
        }
    }

    /// <summary>
    /// Eases 3*deltaTime of the remaining way each call, about 5% per frame at 60 fps, so motion
    /// slows near the target. Arrival is judged on the rotation's x quaternion component alone,
    /// within 0.01, and position is not checked.
    /// </summary>
    private bool To2D() {
        Quaternion targetRotation = Quaternion.identity;
        Vector3 targetPosition = new Vector3(0.4f, 4.5f, -2.751f);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 3 * Time.deltaTime);
        transform.position = Vector3.Lerp(transform.position, targetPosition, 3 * Time.deltaTime);
        if (Mathf.Abs(transform.rotation.x - targetRotation.x) < 0.01f) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Mirrors To2D toward the view mode 0 pose, with the same x-component arrival test.
    /// </summary>
    private bool To3D() {
        Quaternion targetRotation = Quaternion.Euler(new Vector3(16.77f, 12.56f, 0));
        Vector3 targetPosition = new Vector3(-0.25f, 5.6f, -2.751f);
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 3 * Time.deltaTime);
        transform.position = Vector3.Lerp(transform.position, targetPosition, 3 * Time.deltaTime);
        if (Mathf.Abs(transform.rotation.x - targetRotation.x) < 0.01f) {
            return true;
        }
        else {
            return false;
        }
    }
}
