/*
 * Each GUI pass draws a 0 to 2 slider with its current value and applies that value to
 * Time.timeScale.
 */
using UnityEngine;

public class DebugSpeed : MonoBehaviour
{
    float speed = 1.0f;
    void OnGUI()
    {
        GUI.Label(new Rect(25, 0, 100, 30), speed.ToString());

        speed = GUI.HorizontalSlider(new Rect(25, 25, 100, 30), speed, 0, 2);
        Time.timeScale = speed;
    }
}
