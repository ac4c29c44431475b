using UnityEngine;
using System;

/// <summary>
/// The shop's sights drop-down: a list of options (value, name, icon) with one selected. Picking an
/// option closes the list and raises OnListBoxClosed.
/// </summary>
public class ListBox : MonoBehaviour
{
    public event Action OnListBoxClosed;

    public int[] optionInts = new int[0];
    string[] optionStrings = new string[0];
    Sprite[] optionSprites = new Sprite[0];
    int selectedIndex;

    public int valueInt { get { return selectedIndex < optionInts.Length ? optionInts[selectedIndex] : -1; } }
    public string valueString { get { return selectedIndex < optionStrings.Length ? optionStrings[selectedIndex] : string.Empty; } }

    public void SetOptions(int[] values, string[] names, Sprite[] sprites)
    {
        optionInts = values;
        optionStrings = names;
        optionSprites = sprites;
        selectedIndex = 0;
    }

    public void SetSelectedIndex(int index)
    {
        selectedIndex = Mathf.Clamp(index, 0, Mathf.Max(0, optionInts.Length - 1));
    }

    // Called by an option's button: picks it and closes the list.
    public void SelectOption(int index)
    {
        SetSelectedIndex(index);
        if (OnListBoxClosed != null) OnListBoxClosed();
    }
}
