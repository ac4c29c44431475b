/*
 * Turns a quad toward the camera around the vertical axis and, once the gameplay loader reports
 * loaded, grows or collapses it by scale and a shader _Alpha value depending on whether the camera
 * is within FadeoutDistance. When isInteractionTarget is set, it also tints the material green or
 * red to follow the parent InteractionTarget's Interactable flag. It subscribes to that target in
 * Start and unsubscribes in OnDestroy. InEndlessOnly instances destroy themselves outside survival
 * endless games, on their first visible update.
 */
using UnityEngine;
using System.Collections;

public class Billboard : MonoBehaviour
{
    const int speed = 8;

    Transform CameraTransform;
    Transform thisTransform;

    float fadeouttime;

    InteractionTarget target;

    bool isEndless;

    bool Loaded;
    bool isVivsible;

    public bool InEndlessOnly = true;
    public bool Fadeout = true;
    public float FadeoutDistance = 10f;
    public bool isInteractionTarget = true;

    Material CurrentMaterial;
    float Distance;

    Vector3 ZeroScale;
    Vector3 BaseScale;

    /// <summary>
    /// Waits one frame at a time until LoadGameplayComponent is loaded, and Update stays idle until
    /// Loaded is set.
    /// </summary>
    IEnumerator Start()
    {
        while (!SingletonTemporary<LoadGameplayComponent>.GetInstance().isLoaded)
            yield return null;
        Loaded = true;
        CameraTransform = CameraTransform ?? Camera.main.transform;
        thisTransform = thisTransform ?? transform;
        isEndless = ByteDataParser.ParseByteData(PlayerDataManager.ByteData).GameType == ByteDataParser.BData._GameType.SurvivalEndless;
        BaseScale = transform.localScale;
        // Collapsed pose with zero height and 1.5 times the base width; the billboard starts in
        // this pose and shrinks back to it.
        ZeroScale = new Vector3(BaseScale.x * 1.5f, 0, BaseScale.z);
        GetMaterial();
        CurrentMaterial.SetFloat("_Alpha", 1f);
        transform.localScale = ZeroScale;
        if (isInteractionTarget)
        {
            target = gameObject.GetComponentInParent<InteractionTarget>();
            // The tint follows the target's changes from here on, and the UpdateTarget call just
            // after applies the current state.
            target.onInteractableChanged += UpdateTarget;
            UpdateTarget();
        }
    }

    void OnDestroy()
    {
        if (target != null)
            target.onInteractableChanged -= UpdateTarget;
    }

    void UpdateTarget()
    {
        CurrentMaterial.SetColor("_Color", target.Interactable ? Color.green : Color.red);
    }

    void GetMaterial()
    {
        CurrentMaterial = GetComponent<MeshRenderer>().material;
    }

    void OnBecameVisible()
    {
        isVivsible = true;
    }

    void OnBecameInvisible()
    {
        isVivsible = false;
    }

    void Update()
    {

        // OnBecameVisible and OnBecameInvisible gate all per-frame work, including the
        // endless-mode check.
        if (!Loaded || !isVivsible)
            return;

        if (InEndlessOnly && !isEndless)
        {
            Destroy(gameObject);
            return;
        }
        if (Fadeout)
        {
            // This is the squared distance over squared FadeoutDistance, clamped to 0–1. With
            // FadeoutDistance 10, a camera 5 units away gives 25/100 = 0.25, and from about 9.95
            // units on the value reaches 0.99.
            Distance = Mathf.Clamp(Vector3.SqrMagnitude(CameraTransform.position - thisTransform.position) / (FadeoutDistance * FadeoutDistance), 0f, 1f);
            if (Distance >= 0.99f)
            {
                if (fadeouttime > Mathf.Epsilon)
                {
                    Mathf.Clamp(fadeouttime -= Time.deltaTime * speed, 0, 1);

                    // Height is fadeouttime times the base height. Width is 1.5 - 1.5·fadeouttime
                    // clamped to 1–1.5, so it only widens once fadeouttime drops below about 0.33.
                    // For example, at 0.5 the height is half and the width is 1.
                    transform.localScale = Vector3.Scale(BaseScale, Vector3.up * Mathf.Lerp(0f, 1f, fadeouttime) + Vector3.right * Mathf.Clamp(Mathf.Lerp(1.5f, 0f, fadeouttime), 1, 1.5f) + Vector3.forward);

                    // _Alpha is 1 - 2·fadeouttime clamped to 0–1: it is 1 at fadeouttime 0 and 0
                    // from 0.5 upward.
                    CurrentMaterial.SetFloat("_Alpha", Mathf.Clamp(Mathf.Lerp(1f, -1f, fadeouttime), 0, 1));
                }
                else
                    return;
            }
            else
            {
                if (fadeouttime < 0.99f)
                {
                    Mathf.Clamp(fadeouttime += Time.deltaTime * speed, 0, 1);

                    transform.localScale = Vector3.Scale(BaseScale, Vector3.up * Mathf.Lerp(0f, 1f, fadeouttime) + Vector3.right * Mathf.Clamp(Mathf.Lerp(1.5f, 0f, fadeouttime), 1, 1.5f) + Vector3.forward);

                    CurrentMaterial.SetFloat("_Alpha", Mathf.Clamp(Mathf.Lerp(1f, -1f, fadeouttime), 0, 1));
                }
            }
        }
        // Keeps only the yaw of the look rotation, so the billboard turns toward the camera
        // without tilting.
        transform.rotation = Quaternion.Euler(Vector3.Scale(Quaternion.LookRotation(CameraTransform.position - thisTransform.position).eulerAngles, Vector3.up));
    }
}
