/*
 * Keeps shadow transforms under the pelvis and both ankles at ground level. Awake finds the bones
 * and shadows among all child transforms by name keys. Update then copies each bone's X and Z onto
 * its shadow while holding Y at this object's height plus delta. Any pair with a missing transform
 * is skipped.
 */
using UnityEngine;

public class CharacterShadows : MonoBehaviour
{
    Transform Pelvis;
    Transform PelvisShadow;
    Transform Left_Leg;
    Transform Left_Leg_Shadow;
    Transform Right_Leg;
    Transform Right_Leg_Shadow;
    Transform[] Structure;

    [Range(0,1)] public float delta=0.15f;

    public string PelvisKey = "root hips";
    public string PelvisShadowKey = "Pelvis Shadow";
    public string LeftLegKey = "left ankle";
    public string LeftLegShadowKey = "Left Shadow";
    public string RightLegKey = "right ankle";
    public string RightLegShadowKey = "Right Shadow";

    void Awake()
    {
        Structure = gameObject.GetComponentsInChildren<Transform>();

        // Every match overwrites the field, so when several transforms fit a key, the last one in
        // hierarchy order wins.
        foreach (Transform t in Structure)
        {
            if (CheckKey(PelvisKey, t.name))
            {
                Pelvis = t;
            }

            if (CheckKey(PelvisShadowKey, t.name))
            {
                PelvisShadow = t;
            }

            if (CheckKey(LeftLegKey, t.name))
            {
                Left_Leg = t;
            }

            if (CheckKey(LeftLegShadowKey, t.name))
            {
                Left_Leg_Shadow = t;
            }

            if (CheckKey(RightLegKey, t.name))
            {
                Right_Leg = t;
            }

            if (CheckKey(RightLegShadowKey, t.name))
            {
                Right_Leg_Shadow = t;
            }
        }

        // Sets the first skinned mesh's light probe anchor to its root bone, so lighting is
        // sampled at the skeleton's root.
        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().probeAnchor = gameObject.GetComponentInChildren<SkinnedMeshRenderer>().rootBone;
    }

    bool CheckKey(string key, string objectname)
    {
        // A name matches when it contains every space-separated word of the key, case-sensitively;
        // "root hips" matches "root_hips". An empty key matches every name.
        bool retvalue = true;

        foreach (string s in key.Split(' '))
        {
            retvalue &= objectname.Contains(s);
        }

        return retvalue;
    }

    void Update()
    {
        if (Pelvis != null && PelvisShadow != null)
        {
            SetShadowPosition(ref PelvisShadow, ref Pelvis);
        }

        if (Left_Leg != null && Left_Leg_Shadow != null)
        {
            SetShadowPosition(ref Left_Leg_Shadow, ref Left_Leg);
        }

        if (Right_Leg != null && Right_Leg_Shadow != null)
        {
            SetShadowPosition(ref Right_Leg_Shadow, ref Right_Leg);
        }
    }

	void SetShadowPosition(ref Transform shadow, ref Transform reference)
    {
        if(shadow==null || reference==null)
        {
            return;
        }

        // Y comes from this object rather than the bone, so a shadow stays at the character's base
        // while a leg lifts.
        shadow.position = new Vector3(reference.position.x, transform.position.y + delta, reference.position.z);
    }
}
