/*
 * Builds the player's four-slot loadout. It loads the Weapons resources and picks the chosen or
 * default light and heavy weapons, plus the default medkit and grenade, through key lookups gated
 * by ShopManager.CheckIAP. It then clones each pick and parents the clones under the main camera.
 * The returned array is ordered light, heavy, medkit, grenades, and callers index it by those
 * slots.
 */
using UnityEngine;

public class LoadWeapons : Singleton<LoadWeapons>
{
    const string d = "LoadWeapons ";
    Weapon[] AllWeapons;
    public Weapon[] Load()
    {
        // Load all available weapons from folder
        Object[] Weapons = Resources.LoadAll("Weapons");
        Debug.Log(d+"Loaded "+Weapons.Length+" weapons");
        string str = string.Empty;
        foreach(Object weapon in Weapons)
        {
            str += weapon.name+"\n";
        }
        Debug.Log(d+"Loaded weapons:\n"+str);
        
        // Activate Default weapons on top
        Weapon lightWeapon = GetLightWeapon();
        Weapon heavyWeapon = GetHeavyWeapon();
        Weapon medkit = GetWeapon("defaultMedkit");
        Weapon grenades = GetWeapon("defaultGrenade");
        
        // Clone weapons
        GameObject lightWeapon_go = GameObject.Instantiate(lightWeapon.gameObject);
        GameObject heavyWeapon_go = GameObject.Instantiate(heavyWeapon.gameObject);
        GameObject medkit_go = GameObject.Instantiate(medkit.gameObject);
        GameObject grenades_go = GameObject.Instantiate(grenades.gameObject);
        lightWeapon = lightWeapon_go.GetComponent<Weapon>();
        heavyWeapon = heavyWeapon_go.GetComponent<Weapon>();
        medkit = medkit_go.GetComponent<Weapon>();
        grenades = grenades_go.GetComponent<Weapon>();

        // Binding weapons
        lightWeapon_go.transform.parent = Camera.main.transform;
        // Sets the clone's local position to the negative of its pivot's world offset from its
        // root, so the Pivot lands on the camera's origin. For example, a pivot 0.2 above the root
        // puts the root 0.2 below the camera.
        lightWeapon_go.transform.localPosition = -(lightWeapon.Pivot.position-lightWeapon_go.transform.position);
        lightWeapon_go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        
        heavyWeapon_go.transform.parent = Camera.main.transform;
        heavyWeapon_go.transform.localPosition = -(heavyWeapon.Pivot.position-heavyWeapon_go.transform.position);
        heavyWeapon_go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        medkit_go.transform.parent = Camera.main.transform;
        // The medkit sits at the camera origin without pivot alignment.
        medkit_go.transform.localPosition = Vector3.zero;
        medkit_go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        grenades_go.transform.parent = Camera.main.transform;
        // Same pivot alignment as above, but Vector3.forward * 0.3 is added to the pivot first, so
        // the clone ends 0.3 units further back along Z.
        grenades_go.transform.localPosition = -(grenades.Pivot.position+Vector3.forward * 0.3f-grenades_go.transform.position);
        grenades_go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        Weapon[] w = new Weapon[4];
        w[0] = lightWeapon;
        w[1] = heavyWeapon;
        w[2] = medkit;
        w[3] = grenades;
        

        return w;
    }

    /// <summary>
    /// Uses the weapon key saved in PlayerDataManager.LightWeapon. When that lookup yields null, it
    /// falls back to the defaultLightWeapon key, which passes through the same CheckIAP test.
    /// </summary>
    Weapon GetLightWeapon()
    {
        // if setted in PlayerDataManager return weapon
        // else return the default one
        Weapon w = GetWeapon(PlayerDataManager.LightWeapon);
        if(w!=null)
        {
            // found something
        }
        else
        {
            // found nothing
            w = GetWeapon("defaultLightWeapon");
        }
        return w;
    }
    /// <summary>
    /// Same fallback as GetLightWeapon, using PlayerDataManager.HeawyWeapon and the
    /// defaultHeavyWeapon key.
    /// </summary>
    Weapon GetHeavyWeapon()
    {
        // if setted in PlayerDataManager return weapon
        // else return the default one
        Weapon w = GetWeapon(PlayerDataManager.HeawyWeapon);
        if(w!=null)
        {
            // found something
        }
        else
        {
            // found nothing
            w = GetWeapon("defaultHeavyWeapon");
        }
        return w;
    }


    /// <summary>
    /// Re-queries every loaded Weapon on each call and compares the text of GoogleIAPKey with the
    /// key. The first match decides the result: it is returned if CheckIAP accepts the key, and
    /// null otherwise. When nothing matches, the result is null.
    /// </summary>
    Weapon GetWeapon(string key)
    {
        AllWeapons = Resources.FindObjectsOfTypeAll<Weapon>();
        foreach(Weapon w in AllWeapons)
        {
            if(w.GoogleIAPKey.ToString()==key)
            {
                if(Singleton<ShopManager>.GetInstance().CheckIAP(key))
                {
                    return w;
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }
}
