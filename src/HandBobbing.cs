/*
 * While move input is held, bobs the object up and down on a sine of accumulated time. When input
 * stops, it eases the object back to the local origin.
 */
using UnityEngine;

public class HandBobbing : MonoBehaviour
{
    public float Amplitude;
    public float Frequency;

    Vector3 position;
    float timer;
    float settleTimer;

    void Update()
    {
        if (Mathf.Abs(InputAxisWrapper.GetAxis("Horizontal")) > Mathf.Epsilon || Mathf.Abs(InputAxisWrapper.GetAxis("Vertical")) > Mathf.Epsilon)
        {
            settleTimer = 0;

            timer += Time.deltaTime;

            transform.localPosition = new Vector3(position.x, position.y + (Mathf.Sin(timer * Frequency) * Amplitude), position.z);
        }
        else
        {
            if (settleTimer < 1)
            {
                // The growing lerp factor reaches 1 after 2/Frequency seconds (0.5 s at Frequency
                // 4), and the last step lands exactly on zero.
                settleTimer += Time.deltaTime * (Frequency / 2);
                transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, settleTimer);
            }
        }
    }
}
