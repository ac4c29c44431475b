/*
 * Updates a Text with the frame rate every frequency seconds. The text is green, yellow below 30
 * fps and red below 15 fps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FPSCounter : MonoBehaviour
{
    public Text counter;

    public float frequency = 0.5F;
    public int FramesPerSec { get; protected set; }

    void Start()
    {
        StartCoroutine(FPS());
    }

    IEnumerator FPS()
    {
        for (; ; )
        {
            // Capture frame-per-second
            int lastFrameCount = Time.frameCount;
            float lastTime = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(frequency);
            float timeSpan = Time.realtimeSinceStartup - lastTime;
            int frameCount = Time.frameCount - lastFrameCount;

            // Display it
            FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
            CounterColor();
            counter.text = FramesPerSec + " fps";
        }
    }

    void CounterColor()
    {
        counter.color = Color.green;

        if(FramesPerSec<30)
        {
            counter.color = Color.yellow;
        }

        if (FramesPerSec < 15)
        {
            counter.color = Color.red;
        }
    }
}
