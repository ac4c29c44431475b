/*
 * Fades and orients a radar marker mesh. Once gameplay loading finishes, Init caches the main
 * camera, its parent as the player and the renderer's material. Each LateUpdate then sets the
 * material's _Alpha from the camera distance and turns the marker to the player's local rotation,
 * tilted 90 degrees about X. Markers flagged InEndlessOnly destroy themselves outside endless
 * survival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RadarMark : MonoBehaviour {

    public bool Fadeout=true;
    public bool Rotate=true;

    public bool InEndlessOnly;

    public float FadeoutDistance = 13.4f;
    Transform Player;
    Transform CameraTransform;
    Transform thisTransform;
    Material CurrentMaterial;
    float Distance;
    Vector3 angle = new Vector3(90, 0, 0);
    private bool isEndless;
    private bool Loaded;
    private void OnEnable()
    {
        StartCoroutine(Init());        
    }
    void OnDisable()
    {
        // Stopping Init and clearing Loaded makes a re-enable rerun Init before LateUpdate acts
        // again.
        StopAllCoroutines();
        Loaded = false;
    }
    IEnumerator Init(){
        while (!SingletonTemporary<LoadGameplayComponent>.GetInstance().isLoaded)
        {
            yield return null;
        }
        Loaded = true;
        CameraTransform = Camera.main.transform;
        thisTransform = transform;
        Player = Camera.main.transform.parent;
        // Renderer.material gives this renderer its own material instance, so alpha changes affect
        // only this marker.
        CurrentMaterial = GetComponent<MeshRenderer>().material;
        isEndless = ByteDataParser.ParseByteData(PlayerDataManager.ByteData).GameType == ByteDataParser.BData._GameType.SurvivalEndless;
    }
    void LateUpdate () {
        if (!Loaded)
        {
            return;
        }
        if (InEndlessOnly && !isEndless)
        {
            Destroy(this.gameObject);
            return;
        }
        if (Fadeout && CameraTransform && thisTransform && CurrentMaterial )
        {
            // The squared distance divided by the squared FadeoutDistance, clamped to 0..1,
            // reaches 1 at FadeoutDistance.
            Distance = Mathf.Clamp(Vector3.SqrMagnitude(CameraTransform.position - thisTransform.position) / (FadeoutDistance*FadeoutDistance), 0f, 1f);
            if (Distance>0.99f)
        {
                CurrentMaterial.SetFloat("_Alpha", 0f);
                return;
        }
        // The tenth power keeps the marker nearly opaque until near the edge. At half the distance
        // the ratio is 0.25 and alpha is about 1; at 0.97 × FadeoutDistance the ratio is about
        // 0.941, its tenth power about 0.544, and alpha about 0.46.
        Distance = Distance* Distance* Distance* Distance* Distance* Distance* Distance* Distance* Distance* Distance;
        CurrentMaterial.SetFloat("_Alpha", 1f-Distance);
        }
        
        if (Rotate && Player)
        {
            // Copies the player's local rotation, then rotates by angle, 90 degrees about local X.
            transform.rotation = Player.localRotation;
            transform.Rotate(angle);                
        }
    }
}
