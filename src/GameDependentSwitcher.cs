/*
 * Holds two inspector flags, ActiveInZD1 and ActiveInZD2, with no behavior in this class.
 */
using UnityEngine;

public class GameDependentSwitcher : MonoBehaviour
{
    public bool ActiveInZD1;
    public bool ActiveInZD2;
}
