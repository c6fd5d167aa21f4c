/*
 * Shows the average frame rate and used heap megabytes on an on-screen button, refreshed every
 * updateInterval seconds.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FPS : MonoBehaviour
{
    private const int BytesPerMegabyte = 1048576;
    public float updateInterval = 0.5f;
	float scaleX = 1;
	float scaleY = 1;
    float accum;
    int frames;
    float timeleft;
    string s = " ";
    Transform trans;
    void Start()
    {
		trans = transform;
		// Start runs only once, so trans stays set after the object is hidden here and later
		// re-enabled for Update and OnGUI.
		gameObject.SetActive (false);
	}

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Thirty frames of 1/60 s at timeScale 1 give accum 1800, and 1800 / 30 shows 60.
        accum += Time.timeScale / Time.deltaTime;
        frames++;
        if (timeleft <= 0.0)
        {
            float fpx = accum / frames;
            s = string.Format("{0:F2}", fpx) + " / " + (Profiler.usedHeapSize / BytesPerMegabyte) + "MB";
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }

    Canvas lastCanvas;
    void OnGUI()
    {
        if (GUI.Button(
            new Rect(trans.position.x * scaleX, trans.position.y * scaleY, 100f * scaleX, 40f * scaleY), s))
        {
        }
    }
}
