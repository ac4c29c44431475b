/*
 * Stores player progress and settings through the CodeStage.AntiCheat ObscuredPrefs store and
 * tells listeners when groups of values change. Each property getter reads through GetInt,
 * GetFloat, GetBool or GetString, which write and save the default the first time a key is
 * missing. Each setter writes and saves at once, then invokes the callback for its group.
 * Per-weapon attachments and offline purchases use keys built from a SKU plus a fixed suffix or
 * prefix.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public static class PlayerDataManager   // PlayerPrefs wrapper class
{

    public static int Health
    {
        get { return GetInt("Health", 100); }
        // Health, Medkit and Grenades notify UpdateUI after saving.
        set { SetPrefs("Health", value); if (UpdateUI != null) UpdateUI(); } }

    public static int Medkit
    {
        get { return GetInt("Medkit", 0); }
        set { SetPrefs("Medkit", value); if(UpdateUI!=null)UpdateUI(); }
    }

    public static int Grenades
    {
        get { return GetInt("Grenades", 0); }
        set { SetPrefs("Grenades", value); if(UpdateUI!=null)UpdateUI();  }
    }

    /// <summary>
    /// The settings below notify UpdateData; the player's name, XP and Arena notify UpdatePlayer.
    /// </summary>
    public static float MusicLevel { get { return GetFloat("MusicVolume", -15); } set { SetPrefs("MusicVolume", value);  if (UpdateData != null)UpdateData(); } }
    public static float SoundLevel { get { return GetFloat("SoundLevel", -3); } set { SetPrefs("SoundLevel", value);  if (UpdateData != null)UpdateData(); } }
    public static float SensitivityLevel { get { return GetFloat("SensitivityLevel", 0.5f); } set { SetPrefs("SensitivityLevel", value);  if (UpdateData != null)UpdateData(); } }
    public static bool Smooth { get { return GetBool("Smooth", true); } set { SetPrefs("Smooth", value);  if (UpdateData != null)UpdateData(); } }
    public static bool AutoFire { get { return GetBool("AutoFire", true); } set { SetPrefs("AutoFire", value);  if (UpdateData != null)UpdateData(); } }
    public static bool Gamepad { get { return GetBool("Gamepad", false); } set { SetPrefs("Gamepad", value);  if (UpdateData != null)UpdateData(); } }
    public static bool Radar { get { return GetBool("Radar", true); } set { SetPrefs("Radar", value);  if (UpdateData != null)UpdateData(); } }

    public static string PlayerName { get { return GetString("PlayerName", string.Empty); } set { SetPrefs("PlayerName", value);  if (UpdatePlayer != null) UpdatePlayer(); } }
    public static int XP { get { return GetInt("XP", 0); } set { SetPrefs("XP", value);  if (UpdatePlayer != null) UpdatePlayer(); } }
    public static int Arena { get { return GetInt("Arena", 0); } set { SetPrefs("Arena", value);  if (UpdatePlayer != null) UpdatePlayer(); } }

    /// <summary>
    /// Holds the current level code read by ByteDataParser; setting it raises UpdateByteData.
    /// </summary>
    public static int ByteData { get { return GetInt("ByteData", 0); } set { SetPrefs("ByteData", value);  if (UpdateByteData != null) UpdateByteData(); } }


    public static int CurrentLevel { get { return GetInt("CurrentLevel", 0); } set { SetPrefs("CurrentLevel", value); if (OnLevelChanged != null) OnLevelChanged(); } }

    /// <summary>
    /// The soundtrack and weapon keys below save without raising any callback.
    /// </summary>
    public static int LastSountrack { get { return GetInt("LastSountrack", -1);  } set { SetPrefs("LastSountrack", value);  } }


    public static string LightWeapon { get { return GetString("LightWeapon", "defaultLightWeapon"); } set { SetPrefs("LightWeapon", value); } }
    public static string HeawyWeapon { get { return GetString("HeawyWeapon", "defaultHeavyWeapon"); } set { SetPrefs("HeawyWeapon", value); } } 

    public static string GlovesColor { get { return GetString("GlovesColor", "128000000"); } set { SetPrefs("GlovesColor", value); } }

    /// <summary>
    /// These are public delegate fields rather than events: assigning with = replaces earlier
    /// listeners, and each setter invokes them only when they are not null.
    /// </summary>
    public static System.Action UpdateUI;
    public static System.Action UpdateData;
    public static System.Action UpdatePlayer;
    public static System.Action UpdateByteData;
    public static System.Action OnLevelChanged;
    public static System.Action OnCheating;
    /// <summary>
    /// Returns -999 when no scope has been saved for the SKU, and stores that value on this first
    /// read.
    /// </summary>
    public static int GetScope(string SKU)
    {
        return GetInt(SKU + "_sight", -999);
    }

    public static void SetScope(string SKU, int scopeid)
    {
        SetPrefs(SKU + "_sight", scopeid);
    }

    public static bool GetSilencer(string SKU)
    {
        return GetBool(SKU + "_silencer", false);
    }

    public static void SetSilencer(string SKU, bool value)
    {
        SetPrefs(SKU + "_silencer", value);
    }

    public static bool GetLaser(string SKU)
    {
        return GetBool(SKU + "_laser", false);
    }

    public static void SetLaser(string SKU, bool value)
    {
        SetPrefs(SKU + "_laser", value);
    }

    public static bool GetGrenadeLaucher(string SKU)
    {
        return GetBool(SKU + "_grenade", false);
    }

    public static void SetGrenadeLaucher(string SKU, bool value)
    {
        SetPrefs(SKU + "_grenade", value);
    }

    public static bool GetOfflinePurchase(string SKU)
    {
        return GetBool("Offline_purchase_" + SKU, false);
    }

    public static void SetOfflinePurchase(string SKU, bool value)
    {
        SetPrefs("Offline_purchase_" + SKU, value);
    }

    /// <summary>
    /// A first read of a missing key stores and saves def, so later reads return that stored value
    /// even if a different default is passed; MusicLevel reads -15 the first time and keeps it.
    /// </summary>
    public static int GetInt(string key, int def)
    {
        if (!ObscuredPrefs.HasKey(key)) { ObscuredPrefs.SetInt(key, def); ObscuredPrefs.Save(); }
        return ObscuredPrefs.GetInt(key);
    }

    public static float GetFloat(string key, float def)
    {
        if (!ObscuredPrefs.HasKey(key)) { ObscuredPrefs.SetFloat(key, def); ObscuredPrefs.Save(); }
        return ObscuredPrefs.GetFloat(key);
    }

    public static bool GetBool(string key, bool def)
    {
        if (!ObscuredPrefs.HasKey(key)) { ObscuredPrefs.SetInt(key, BoolToInt(def)); ObscuredPrefs.Save(); }
        // Bools are stored as ints; only a stored 1 reads as true, and any other value reads as
        // false.
        return ObscuredPrefs.GetInt(key) == 1;
    }

    public static string GetString(string key, string def)
    {
        if (!ObscuredPrefs.HasKey(key)) { ObscuredPrefs.SetString(key, def); ObscuredPrefs.Save(); }
        return ObscuredPrefs.GetString(key);
    }

    public static void Wipe(string key)
    {
        if (ObscuredPrefs.HasKey(key)) {
            ObscuredPrefs.DeleteKey(key);
            ObscuredPrefs.Save();
        }
    }

    /// <summary>
    /// Deletes every stored key; unlike Wipe, it does not call Save.
    /// </summary>
    public static void Exterminatus()
    {
        ObscuredPrefs.DeleteAll();
    }

    public static int BoolToInt(bool input)
    {
        return (input) ? 1 : 0;
    }

    /// <summary>
    /// Each overload saves right after writing, so every property set reaches storage immediately.
    /// </summary>
    public static void SetPrefs(string key, int data)
    {
        ObscuredPrefs.SetInt(key, data);
        ObscuredPrefs.Save();
    }

    public static void SetPrefs(string key, float data)
    {
        ObscuredPrefs.SetFloat(key, data);
        ObscuredPrefs.Save();
    }

    public static void SetPrefs(string key, string data)
    {
        ObscuredPrefs.SetString(key, data);
        ObscuredPrefs.Save();
    }

    public static void SetPrefs(string key, bool data)
    {
        ObscuredPrefs.SetInt(key, BoolToInt(data));
        ObscuredPrefs.Save();
    }

}
