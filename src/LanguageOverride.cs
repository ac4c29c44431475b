/*
 * Holds a chosen Language value: English, Russian or Portuguese. Start does nothing.
 */
using UnityEngine;

public class LanguageOverride : MonoBehaviour
{
    public Language CurrentLanguage;

    void Start()
    {
    }

    public enum Language
    {
        English,
        Russian,
        Portuguese
    }
}
