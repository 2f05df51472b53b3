/*
 * Moves one platform: eased slides to a start x, a back-and-forth sweep during play, a reshape
 * into the thin start platform, and a rise off screen. Each easing method moves one step per call
 * and returns true on arrival, so GameController calls it every physics step until then.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class Platform : MonoBehaviour {
    /// <summary>
    /// The initializer reads the static score once, when AddComponent creates the platform; at
    /// score 62 the step is 0.0375 units per call.
    /// </summary>
    float speed = 0.0275f + GameController.score / 6200.0f;
    public bool MoveToStartPosition(float x) {
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = new Vector3(x, startPosition.y, 0);
        transform.position = Vector3.Lerp(startPosition, targetPosition, 7 * Time.deltaTime);
        if (Mathf.Abs(transform.position.x - targetPosition.x) < 0.2f) {
            return true;
        }
        else {
            return false;
        }
    }
    
    public void Moving(float x) {
        // Past |x| 1.5 the sign of speed flips, reversing the sweep.
        if (Mathf.Abs(transform.position.x) > 1.5f) {
            speed = -speed;
        }
        // x is the side the platform came from: from the right, a positive speed moves it left
        // toward the far side.
        if (x > 0) {
            GetComponent<Rigidbody>().MovePosition(new Vector3(transform.position.x - speed, transform.position.y));
        }
        else {
            GetComponent<Rigidbody>().MovePosition(new Vector3(transform.position.x + speed, transform.position.y));
        }
    }

    public bool TransformToStartPlatform() {
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = new Vector3(startPosition.x, 1.65f, 0);
        Vector3 scale = transform.localScale;
        Vector3 targetScale = new Vector3(1, 0.25f, 1);
        transform.position = Vector3.Lerp(startPosition, targetPosition, 7 * Time.deltaTime);
        transform.localScale = Vector3.Lerp(scale, targetScale, 7 * Time.deltaTime);
        // The scale test has no Abs, so a platform narrower than 1 passes it at once. On arrival
        // the scale is snapped to exactly (1, 0.25, 1).
        if (Mathf.Abs(targetPosition.y - transform.position.y) < 0.05f && transform.localScale.x - targetScale.x < 0.05f) {
            transform.localScale = targetScale;
            return true;
        }
        else {
            return false;
        }
    }
    
    /// <summary>
    /// Rises toward y 8 and reports true within 0.5 of it.
    /// </summary>
    public bool MoveToEndPosition() {
        Vector3 startPosition = transform.position;
        Vector3 targetPosition = new Vector3(startPosition.x, 8, 0);
        transform.position = Vector3.Lerp(startPosition, targetPosition, 7 * Time.deltaTime);
        if (targetPosition.y - transform.position.y < 0.5f) {
            return true;
        }
        else {
            return false;
        }
    }
}
