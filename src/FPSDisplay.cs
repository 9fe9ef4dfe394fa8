/*
 * Shows a smoothed frame time and frame rate in the top-right corner, averaging frame durations in
 * Update and drawing them in OnGUI.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    GUIStyle style;
    Rect rect;

    void Awake()
    {
        int w = Screen.width, h = Screen.height;
        int fontSize = h * 2 / 100;

        rect = new Rect(0, 0, w, fontSize);
        style = new GUIStyle();
        style.alignment = TextAnchor.UpperRight;
        style.fontSize = fontSize;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
    }

    void Update()
    {
        // Moving average: each frame moves deltaTime 10% toward the latest frame time, e.g. 0.02
        // and a 0.03 frame give 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
