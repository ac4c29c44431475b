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
        foreach(Object go in Weapons)
        {
            str += go.name+"\n";
        }
        Debug.Log(d+"Loaded weapons:\n"+str);
        
        // Activate Default weapons on top
        Weapon _fire = GetLightWeapon();
        Weapon _laser = GetHeavyWeapon();
        Weapon _medkit = GetWeapon("defaultMedkit");
        Weapon _grenades = GetWeapon("defaultGrenade");
        
        // Clone weapons
        GameObject pistol_go = (GameObject)GameObject.Instantiate(_fire.gameObject);
        GameObject rifle_go = (GameObject)GameObject.Instantiate(_laser.gameObject);
        GameObject medkit_go = (GameObject)GameObject.Instantiate(_medkit.gameObject);
        GameObject grenades_go = (GameObject)GameObject.Instantiate(_grenades.gameObject);
        _fire = pistol_go.GetComponent<Weapon>();
        _laser = rifle_go.GetComponent<Weapon>();
        _medkit = medkit_go.GetComponent<Weapon>();
        _grenades = grenades_go.GetComponent<Weapon>();

        // Binding weapons
        pistol_go.transform.parent = Camera.main.transform;
        pistol_go.transform.localPosition = -(_fire.Pivot.position-pistol_go.transform.position);
        pistol_go.transform.localRotation = Quaternion.Euler(Vector3.zero);
        
        rifle_go.transform.parent = Camera.main.transform;
        rifle_go.transform.localPosition = -(_laser.Pivot.position-rifle_go.transform.position);
        rifle_go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        medkit_go.transform.parent = Camera.main.transform;
        medkit_go.transform.localPosition = Vector3.zero;
        medkit_go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        grenades_go.transform.parent = Camera.main.transform;
        grenades_go.transform.localPosition = -(_grenades.Pivot.position+Vector3.forward * 0.3f-grenades_go.transform.position);
        grenades_go.transform.localRotation = Quaternion.Euler(Vector3.zero);

        Weapon[] w = new Weapon[4];
        w[0] = _fire;
        w[1] = _laser;
        w[2] = _medkit;
        w[3] = _grenades;
        

        return w;
    }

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
