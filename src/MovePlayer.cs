/*
 * Moves the player cube. Event 1 or 2 starts a 0.75 s slide of 1.25 units to the left or right.
 * GameController drives the start and menu poses through MoveToStart, MenuPosition and
 * MenuCubeRotate. clickAvailability is a shared gate: it is cleared when a slide starts and set
 * again by GameController.
 */
using UnityEngine;
using System.Collections;

public class MovePlayer : MonoBehaviour
{
    public static bool clickAvailability = false; 
    private Vector3 target;
    private Vector3 offset = new Vector3(1.25f, 0, 0);
    private bool playerMoving;
    
    private void FixedUpdate() { 
        switch (DetectClick.currentEvent) {
            case 1:
                print("Event: Left Click");
                // StartCoroutine runs PlayerMoving up to its first yield, which resets offset to
                // +1.25. The flip after it therefore survives, leaving -1.25 for a left click.
                StartCoroutine("PlayerMoving");
                offset.x = -offset.x;
                DetectClick.currentEvent = 0;
                break;
            case 2:
                print("Event: Right Click");
                StartCoroutine("PlayerMoving");
                DetectClick.currentEvent = 0;
                break;
        }
        // While sliding, target stays at the slide's start and the cube eases toward
        // target+offset. When idle, target follows the cube, so the next slide starts where it is.
        if (playerMoving) {
            transform.position = Vector3.Lerp(transform.position, target + offset, 3 * Time.deltaTime);
        }
        if (!playerMoving) {
            target = transform.position;
        }
    }

    private IEnumerator PlayerMoving() {
        clickAvailability = false;
        offset = new Vector3(1.25f, 0, 0);
        playerMoving = true;
        yield return new WaitForSeconds(0.75f);
        playerMoving = false;
    }

    /// <summary>
    /// Eases 7*deltaTime of the way to (x, 2.275, 0) and unit scale. Arrival is judged from the y
    /// before this step: true once within 0.05 below the target, and true at once if the cube
    /// starts above it.
    /// </summary>
    public bool MoveToStart(float x) {
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = new Vector3(x, 2.275f, 0);
        Vector3 scale = transform.localScale;
        Vector3 targetScale = new Vector3(1, 1, 1);
        transform.position = Vector3.Lerp(startPosition, targetPosition, 7 * Time.deltaTime);
        transform.localScale = Vector3.Lerp(scale, targetScale, 7 * Time.deltaTime);
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 10 * Time.deltaTime);
        if (targetPosition.y - startPosition.y < 0.05f) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Eases toward (0, 0.1, 0) at double size. The result is true whenever the y before this step
    /// is above 0.05.
    /// </summary>
    public bool MenuPosition() {
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = new Vector3(0, 0.1f, 0);
        Vector3 scale = transform.localScale;
        Vector3 targetScale = new Vector3(2f,2f, 2f);
        transform.position = Vector3.Lerp(startPosition, targetPosition, 5 * Time.deltaTime);
        transform.localScale = Vector3.Lerp(scale, targetScale, 5 * Time.deltaTime);
        if (targetPosition.y - startPosition.y < 0.05f) {
            return true;
        }
        else {
            return false;
        }
    }

    public void MenuCubeRotate() {
        transform.Rotate(Vector3.down, 15 * Time.deltaTime);
    }
}
