/*
 * Shows one level entry in a selection menu and loads that level when its button is clicked.
 * SetLevelData fills in the icon, name and localisation term. It then sets the lock overlay from
 * saved progress and from the level's code, which ByteDataParser parses from Levels_Manager's data
 * for the ID that matches Name.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UnityEngine.UI;

public class Level : MonoBehaviour {

    [Header("Parameters")]
    public string Name;
    public string SceneName;
    public Sprite Icon;

    [Header("Components")]
    public Localize localization;
    public GameObject Lock;
    public Image image;
    public Text text;
    public Button button;

    private void OnEnable()
    {
        // Entries whose Name is still empty are skipped here; Start refreshes every entry once
        // Name has been set.
        if (Name.Length > 0)
        {
            SetLevelData();
        }
    }

    // Use this for initialization
    void Start () {

        SetLevelData();

        button.onClick.AddListener(() => LoadLevel());
    }

    void SetLevelData()
    {
        image.sprite = Icon;

        text.text = Name;

        localization.SetTerm(Name, null);

        // Hides the lock when either saved flag, for the scene name or the level ID, equals 1, or
        // when the code's units digit is not 1. Nothing here shows the lock, so a locked entry
        // relies on the Lock object starting active.
        if (PlayerDataManager.GetInt(SceneName, 0) == 1 || PlayerDataManager.GetInt(Levels_Manager.GetInstance().GetLevelIDbyName(Name).ToString(), 0) == 1 || ByteDataParser.ParseByteData(Levels_Manager.GetInstance().Levels[Levels_Manager.GetInstance().GetLevelIDbyName(Name)].ByteData).LockedByDefault == false)
        {
            Lock.SetActive(false);
        }

        // Locked-forever overrides the check above: code 1232 has units digit 2, so the first
        // check hides the lock and this one shows it again without its text.
        if(ByteDataParser.ParseByteData(Levels_Manager.GetInstance().Levels[Levels_Manager.GetInstance().GetLevelIDbyName(Name)].ByteData).LockedForewer)
        {
            Lock.SetActive(true);
            Lock.transform.FindChild("Text").gameObject.SetActive(false);
        }
        else
        {
            Lock.transform.FindChild("Text").gameObject.SetActive(true); 
        }
        
    }

    public void LoadLevel()
    {
        StartCoroutine(LoadLeevelIE());
    }

    IEnumerator LoadLeevelIE()
    {
        PlayServices.GetInstance().ShowLoader("Loading...", false, 0f);

        // Waits one frame so the loader can appear before the level load starts.
        yield return null;

        Levels_Manager.GetInstance().LoadLevel(Levels_Manager.GetInstance().GetLevelIDbyName(Name));
    }
}
