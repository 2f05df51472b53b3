/*
 * Cycles the material's color over time, each channel ping-ponging slowly up to its own maximum.
 */
using UnityEngine;

public class ChangeColor : MonoBehaviour
{
    public Material material;
    
    private void Update() {
        material.color = new Color (Mathf.PingPong(Time.time / 10, 1), Mathf.PingPong(Time.time / 10, 0.7f), Mathf.PingPong(Time.time / 10, 0.45f));
    }
}
