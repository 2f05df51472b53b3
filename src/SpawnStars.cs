/*
 * Spawns 50 star sprites with random speeds, drifts them upward, and wraps them back below the
 * view. During a round change or restart it makes them streak upward. i indexes target and speed
 * alongside the foreach and is reset after each sweep.
 */
using UnityEngine;

public class SpawnStars : MonoBehaviour
{
    public GameObject star;
    private GameObject[] stars = new GameObject[50];
    private Vector3[] target = new Vector3[50];
    private float[] speed = new float[50];
    private int i;
    private bool streaking;
    
    private void Start() {
        spawn();
    }

    private void FixedUpdate() {
        foreach(var newStar in stars)
        {
            // streaking is shared by all stars, so whether the next star animates depends on the
            // star before it; the sweep goes on while any star is still moving.
            if (GameController.next || GameController.restart || streaking) {
                // The streak goal is the star's saved y plus 4*speed, 2 to 4 units up; within 0.5
                // the star counts as arrived.
                if (Mathf.Abs(newStar.transform.position.y - (target[i].y + 4 * speed[i])) < 0.5) {
                    streaking = false;
                }
                else {
                    streaking = true;
                }
                newStar.transform.position = Vector3.Lerp(newStar.transform.position, new Vector3(newStar.transform.position.x, (target[i].y + 4 * speed[i]), 3), speed[i] * 2 * Time.deltaTime);
                if (Mathf.Abs(newStar.transform.position.y - (target[i].y + 4 * speed[i])) > 2) {
                    // Far from the goal the star stretches to a height of 2*speed, 1 to 2; within
                    // 2 units it shrinks back to 0.5.
                    newStar.transform.localScale = Vector3.Lerp(newStar.transform.localScale, new Vector3(0.5f, speed[i] * 2), 10 * Time.deltaTime);
                }
                else {
                    newStar.transform.localScale = Vector3.Lerp(newStar.transform.localScale, new Vector3(0.5f, 0.5f), 5 * Time.deltaTime);
                }
            }
            else {
                // Idle drift moves speed units per second toward y 8.
                newStar.transform.position = Vector3.MoveTowards(newStar.transform.position, new Vector3(newStar.transform.position.x, 8, 3), (speed[i] * Time.deltaTime));
                // The position recorded here is the base the next streak measures from.
                target[i] = newStar.transform.position;
                if (newStar.transform.position.y > 5) {
                    // Above y 5 a star jumps to a random point below the view, so stars keep
                    // recycling.
                    newStar.transform.position = new Vector3(Random.Range(-3.8f, 3.8f), Random.Range(-15f, -6), 3);
                }
            }
            i++;
        }
        i = 0;
    }

    private void spawn() {
        for (int i = 0; i < stars.Length; i++) {
            // Initial y spans -10 to 5, so some stars are on screen from the start. Brightness
            // equals speed, making faster stars brighter.
            Vector3 pos = new Vector3(Random.Range(-3.5f, 4.2f), Random.Range(-10, 5f), 3);
            speed[i] = Random.Range(0.5f, 1f);
            stars[i] = Instantiate(star, pos, Quaternion.identity);
            stars[i].GetComponent<SpriteRenderer>().color = new Color(speed[i], speed[i], speed[i]);
        }
    }
}
