/*
 * Drives a first-person character from InputAxisWrapper axes while its Rigidbody is kinematic.
 * Each frame it reads move and aim input, moves the CharacterController, tracks falls, turns the
 * body around Y and pitches the camera. Touch aiming adds an optionally smoothed value to the yaw
 * and pitch captured when the right touch began. Mouse aiming applies scaled deltas directly.
 * Sensitivity and smoothing come from PlayerDataManager and are refreshed by its UpdateData and
 * UpdateUI events.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterMoveAndLook : MonoBehaviour
{
    CharacterController controller;
    GameObject mainCamera;
    /// <summary>
    /// Speed as it was in Awake; SpeedUp restores this value, so any change made to Speed later is
    /// lost when a slowdown ends.
    /// </summary>
    float SpeedCache;

    public float Speed = 4;
    [Range(1, 100)] public float Sensitivity = 1;
    public float VerticalClamp;
    public bool smooth;

    /// <summary>
    /// Recent scaled touch-aim samples, newest last, at most five; they are cleared whenever a
    /// touch starts or ends.
    /// </summary>
    List<Vector2> Values = new List<Vector2>();
    float MoveX;
    float MoveY;
    float AimX;
    float AimY;

    bool sampled;
    float SampleY;
    float SampleX;
    float XScale;
    float YScale;

    Quaternion rotation;
    bool isFalling;
    float FallDistance;
    float FallTime;
    RaycastHit Fall;
    Rigidbody RB;

    void Awake()
    {
        SpeedCache = Speed;
        PlayerDataManager.UpdateData += UpdatePrefs;
        PlayerDataManager.UpdateUI += UpdatePrefs;
        RB = RB == null ? GetComponent<Rigidbody>() : RB;
        controller = gameObject.GetComponent<CharacterController>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        // Turns aim axes into screen-relative degrees. For example, at 1920 pixels wide XScale is
        // 45/1920*0.25, about 0.0059. YScale is negative, so upward input lowers the camera's X
        // angle and tilts the view up.
        XScale = (45f / Screen.width) * 0.25f;
        YScale = (-30f / Screen.height) * 0.25f;
        UpdatePrefs();
    }

    void OnDestroy()
    {
        PlayerDataManager.UpdateData -= UpdatePrefs;
        PlayerDataManager.UpdateUI -= UpdatePrefs;
    }

    void UpdatePrefs()
    {
        smooth = PlayerDataManager.Smooth;
        // The stored level is multiplied by 100, so a level of 0.5 gives a Sensitivity of 50; the
        // inspector Range does not limit this value.
        Sensitivity = PlayerDataManager.SensitivityLevel * 100;
    }

    void Update()
    {
        if (!RB.isKinematic)
        {
            return;
        }

        GetMoveData();
        GetAimData();
        Move();
        // Sampling runs before Rotate, so a touch that starts this frame already has its snapshot.
        SampleRotation();
        Rotate();
    }

    void Move()
    {
        if (Mathf.Abs(MoveX) > Mathf.Epsilon || Mathf.Abs(MoveY) > Mathf.Epsilon)
        {
            controller.SimpleMove(transform.TransformDirection(Vector3.forward * Speed * MoveY + Vector3.right * Speed * MoveX));
        }
        else
        {
            controller.SimpleMove(Vector3.zero);
        }

        // A fall starts only when the character is airborne and a ray along its down axis hits
        // something between 2.5 and 50 units away.
        if (!controller.isGrounded && !isFalling && Physics.Raycast(new Ray(transform.position, -transform.up), out Fall, 50))
        {
            FallDistance = Fall.distance;

            if (FallDistance > 2.5f)
            {
                isFalling = true;
                FallTime = 0f;

                Debug.Log("Fall " + FallDistance);
            }
        }

        if (isFalling)
        {
            FallTime += Time.deltaTime;
        }

        // On landing, damage is the squared height measured at takeoff, truncated to an int, so 4
        // units gives 16. It applies only if the fall lasted more than half a second.
        if (controller.isGrounded && isFalling)
        {
            Debug.Log("Grounded");

            isFalling = false;

            if (FallTime > 0.5f)
            {
                gameObject.SendMessage("TakeDamage", (int)(FallDistance * FallDistance), SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void Rotate()
    {
        if (System.Math.Abs(AimX) > Mathf.Epsilon || System.Math.Abs(AimY) > Mathf.Epsilon)
        {
            Vector2 Rotation = Smooth();

            if (InputAxisWrapper.TouchInput)
            {
                // Touch aim is absolute: yaw and pitch are the snapshot plus the smoothed value,
                // not a running total.
                transform.rotation = Quaternion.Euler(0f, Rotation.x + SampleX, 0f);
                mainCamera.transform.localRotation = ClampRotation(Rotation.y + SampleY);
            }
            else
            {
                transform.Rotate(Vector3.up, Rotation.x * XScale * Sensitivity * 3);
                mainCamera.transform.localRotation = ClampRotation(mainCamera.transform.localRotation.eulerAngles.x, mainCamera.transform.localRotation.eulerAngles.x + Rotation.y * YScale * Sensitivity * 3);
            }
        }
    }

    Quaternion ClampRotation(float value, float newvalue)
    {
        // Angles under 180 are clamped to [-VerticalClamp, VerticalClamp]. Higher angles, which
        // Unity reports when looking up, are clamped to [360-VerticalClamp, 360+VerticalClamp]; a
        // clamp of 60 gives 300 to 420.
        return value < 180 ? Quaternion.Euler(Mathf.Clamp(newvalue, -VerticalClamp, VerticalClamp), 0f, 0f) : Quaternion.Euler(Mathf.Clamp(newvalue, 360 - VerticalClamp, 360 + VerticalClamp), 0f, 0f);
    }

    Quaternion ClampRotation(float newvalue)
    {
        // Same clamp, but the range is chosen from the pitch snapshot taken at touch start.
        return SampleY < 180 ? Quaternion.Euler(Mathf.Clamp(newvalue, -VerticalClamp, VerticalClamp), 0f, 0f) : Quaternion.Euler(Mathf.Clamp(newvalue, 360 - VerticalClamp, 360 + VerticalClamp), 0f, 0f);
    }

    void SampleRotation()
    {
        if (sampled && !InputAxisWrapper.RightTouch)
        {
            SampleX = 0;
            SampleY = 0;
            sampled = false;
            Values.Clear();
        }

        if (!sampled && InputAxisWrapper.RightTouch)
        {
            SampleX = transform.rotation.eulerAngles.y;
            SampleY = mainCamera.transform.rotation.eulerAngles.x;
            sampled = true;
            Values.Clear();
        }
    }

    Vector2 Smooth()
    {
        Vector2 returnvalue;

        if (smooth)
        {
            if (Values.Count == 5)
            {
                Values.RemoveAt(0);
            }

            // Samples are weighted 1 to n by age, so with five samples the newest counts 5/15 and
            // the oldest 1/15.
            Values.Add(new Vector2(AimX * XScale * Sensitivity, AimY * YScale * Sensitivity));
            returnvalue = new Vector2();
            int weightSum = 0;

            for (int i = 0; i < Values.Count; i++)
            {
                returnvalue += Values[i] * (i + 1);
                weightSum += i + 1;
            }

            returnvalue /= weightSum;

        }
        else
        {
            returnvalue = new Vector2(AimX * XScale * Sensitivity, AimY * YScale * Sensitivity);
        }

        // Non-touch input skips scaling and smoothing here, because Rotate scales mouse deltas
        // itself.
        if (!InputAxisWrapper.TouchInput)
        {
            returnvalue = new Vector2(AimX, AimY);
        }

        return returnvalue;
    }

    void GetMoveData()
    {
        MoveX = InputAxisWrapper.GetAxis("Horizontal");
        MoveY = InputAxisWrapper.GetAxis("Vertical");
    }

    void GetAimData()
    {
        AimX = InputAxisWrapper.GetAxis("Mouse X");
        AimY = InputAxisWrapper.GetAxis("Mouse Y");
    }

    void AntiCheat()
    {
        if (transform.position.y > 2.1f)
        {
            gameObject.SendMessage("TakeDamage", 1);
        }
    }

    public void SlowDown(float timer)
    {
        // Cancelling first means a repeated slowdown restarts the timer instead of being cut short
        // by an earlier one. For example, Speed 4 drops to 0.4 for timer seconds.
        Speed = SpeedCache / 10;
        CancelInvoke("SpeedUp");
        Invoke("SpeedUp", timer);
    }

    void SpeedUp()
    {
        Speed = SpeedCache;
    }
}
