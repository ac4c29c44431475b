/*
 * Holds the level list and moves between scenes. LoadLevel returns pooled enemies and effects,
 * records the chosen level in PlayerDataManager and loads its scene. UnlockNextLevel marks the
 * current level's unlock targets in saved prefs and queues a follow-up level through AutoLoad and
 * NextLevelID.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Levels_Manager : Singleton<Levels_Manager>
{
    [HideInInspector]
    public bool AutoLoad = false;
    public List<Level> Levels;

    /// <summary>
    /// -1 means no follow-up level is queued. LoadLevel resets it and UnlockNextLevel sets it.
    /// </summary>
    [HideInInspector]
    public int NextLevelID= -1;

    [Serializable]
    public class Level
    {
        public Sprite Icon;
        public string Name;
        public string SceneName;
        public bool isArena;
        public int ByteData;
        /// <summary>
        /// Space-separated indexes into Levels, for example "3 4". Each entry must parse as an int.
        /// </summary>
        public string UnlockIDs;
        public int NextLevelId;
    }
    public void NewGame()
    {
        LoadLevel(0);
    }
    public void Continue()
    {
        LoadLevel(PlayerDataManager.CurrentLevel);
    }

    /// <summary>
    /// Linear search that returns the first index whose Name matches, or -1 if none does.
    /// </summary>
    public int GetLevelIDbyName(string name)
    {
        for(int i=0;i<Levels.Count;i++)
        {
            if(Levels[i].Name == name)
            {
                return i;
            }
        }
        return -1;
    }

    public void LoadLevel(int ID)
    {
        Singleton<RespawnManager>.GetInstance().PutAllBack();
        Singleton<EffectManager>.GetInstance().PutAllBack();
        AutoLoad = false;
        NextLevelID = -1;
        Singleton<PlayServices>.GetInstance().ShowLoader("Loading...",false,0f);
        // -1 means the main menu: it loads the scene at build index 0 and leaves PlayerDataManager
        // unchanged.
        if(ID==-1)
        {
            Singleton<PlayServices>.GetInstance().AnalyticsSendView("Main Menu");
            Application.LoadLevel(0);
        }
        else
        {
            PlayerDataManager.ByteData = Levels[ID].ByteData;
            PlayerDataManager.CurrentLevel = ID;

            Application.LoadLevel(Levels[ID].SceneName);
        }
    }

    public void UnlockNextLevel()
    {
        // Clamps the saved level into the list range, so an out-of-range CurrentLevel maps to the
        // first or last entry.
        int id = Mathf.Clamp(PlayerDataManager.CurrentLevel,0,Singleton<Levels_Manager>.GetInstance().Levels.Count-1);
        Level currentLevel = Singleton<Levels_Manager>.GetInstance().Levels[id];
        
        string[] ids = currentLevel.UnlockIDs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        
        foreach(string s in ids)
        {
            // When the target shares the current level's scene, the scene name can't tell them
            // apart, so the pref key is the index text itself. Otherwise the key is the target's
            // scene name; for example, "4" is stored either as key "4" or as Levels[4].SceneName.
            if(currentLevel.SceneName == Levels[Convert.ToInt32(s)].SceneName)
            {
                Debug.Log("Levels has same name - unlock ID "+s);
                PlayerDataManager.SetPrefs(s, 1);
            }
            else
            {
                Debug.Log("Unlock "+Levels[Convert.ToInt32(s)].SceneName);
                PlayerDataManager.SetPrefs(Levels[Convert.ToInt32(s)].SceneName, 1);
            }
        }
        
        
        if(currentLevel.NextLevelId!=-1)
        {
            AutoLoad = true;
            NextLevelID = currentLevel.NextLevelId;
        }
    }
}
