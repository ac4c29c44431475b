/*
 * Builds the level-selection menu from Levels_Manager's level list and filters it into levels or
 * arenas. Awake clones the template entry once per level and copies each level's name, scene and
 * icon into the clone with the same index, so LevelsList[i] describes Levels[i]. Show relies on
 * that index match when it reads isArena.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;
using System.Collections.Generic;

public class LoadLevels : MonoBehaviour {

    public Level l;
    private List<Level> LevelsList = new List<Level>();


   public void NewGame()
    {
        Levels_Manager.GetInstance().NewGame();
    }

    public void Continue()
    {
        Levels_Manager.GetInstance().Continue();
    }

    void Awake(){


        if(Levels_Manager.GetInstance().Levels.Count > 0)
        { 
        for (int i = 0; i < Levels_Manager.GetInstance().Levels.Count; i++)
        {

            // Clones sit beside the template under its parent, and the scale is reset to one after
            // reparenting.
            Level entry = Instantiate(l.gameObject).GetComponent<Level>();
            entry.gameObject.transform.SetParent(l.gameObject.transform.parent);
            entry.gameObject.transform.localScale = Vector3.one;
            LevelsList.Add(entry);

        }}

        // The template itself stays hidden and is not part of LevelsList.
        l.gameObject.SetActive(false);

        for(int i = 0; i<LevelsList.Count; i++)
        {
            // Values are copied by index; Level's Start later reads them to draw each entry.
            LevelsList[i].Name = Levels_Manager.GetInstance().Levels[i].Name;
            LevelsList[i].SceneName = Levels_Manager.GetInstance().Levels[i].SceneName;
            LevelsList[i].Icon = Levels_Manager.GetInstance().Levels[i].Icon;
        }

    }

    public void ShowLevels()
    {
        Show(false);
        transform.FindChild("LevelSelect").gameObject.SetActive(true);
    }

    public void ShowArenas()
    {
        Show(true);
        transform.FindChild("LevelSelect").gameObject.SetActive(true);
    }

    void Show(bool Arena)
    {
        
        // LevelSelect is hidden while entries are toggled; ShowLevels and ShowArenas turn it back
        // on right after.
        transform.FindChild("LevelSelect").gameObject.SetActive(false);

        for (int i = 0; i < LevelsList.Count; i++)
        {
            // An entry is shown only when its level's isArena matches the requested mode.
            if(Levels_Manager.GetInstance().Levels[i].isArena == Arena)
            LevelsList[i].gameObject.SetActive(true);
            else
            LevelsList[i].gameObject.SetActive(false);
        }
    }

}
