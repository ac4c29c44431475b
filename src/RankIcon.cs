/*
 * Shows a level as one to five active child images tinted with the level's material. Setting Value
 * runs UpdateIcon, which maps the level to a count and adjusts the VerticalLayoutGroup spacing.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class RankIcon : MonoBehaviour {

    private int _Value;
    public int Value
    {
        get
        {
            return _Value;
        }
        set
        {
            _Value = value;
            UpdateIcon();
        }
    }

    VerticalLayoutGroup layout;

    void GetLayout()
    {
        layout = GetComponent<VerticalLayoutGroup>();
    }

    void UpdateIcon()
    {
        Material mat = Singleton<StatisticsManager>.GetInstance().GetLevelColor(_Value);
        int roman;
        // Levels 1 to 25 cycle through counts 1 to 5, e.g. level 12 gives 2 and level 20 gives 5;
        // anything else gives 0 and hides every child.
        switch (_Value)
        {
            case 1:
            case 6:
            case 11:
            case 16:
            case 21:
                roman = 1;
                break;
            case 2:
            case 7:
            case 12:
            case 17:
            case 22:
                roman = 2;
                break;
            case 3:
            case 8:
            case 13:
            case 18:
            case 23:
                roman = 3;
                break;
            case 4:
            case 9:
            case 14:
            case 19:
            case 24:
                roman = 4;
                break;
            case 5:
            case 10:
            case 15:
            case 20:
            case 25:
                roman = 5;
                break;
            default:
                roman = 0;
                break;
        }

        if (layout == null) {
            GetLayout();
        }

        // Spacing is -30 + 6 × count clamped to [-20, -10]: counts 0 and 1 give -20, 2 gives -18,
        // 3 gives -12, and 4 and 5 give -10.
        layout.spacing = Mathf.Clamp(-30 + (6 * roman), -20, -10);
        int i = 0;
        for(int j = 0; j < gameObject.transform.childCount; j++) {
            GameObject go = transform.GetChild(j).gameObject;
            // The first count children in hierarchy order are shown and tinted; the rest are
            // hidden.
            if (i < roman)
            {
                go.SetActive(true);
                go.GetComponent<Image>().material = mat;
                i++;
            }
            else
            {
                go.SetActive(false);
            }
        }
    }

}
