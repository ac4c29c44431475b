/*
 * Concrete Weapon for scopes and attachments: every abstract hook is empty, so it gets the base
 * loading, slot and extras setup but never fires, reloads or applies stat modifiers.
 */
using UnityEngine;


public class WeaponAttachment : Weapon
{

    // Use this for initialization
    protected override void Init()
    {
        return ;
    }

    public override void CalculateWeaponParameters()
    {
        ;
    }

    protected override void ReloadAnimation()
    {
    }

    protected override void FireNow()
    {
    }

    protected override void LoadAmmoIntoClip(int count,int AmmoDecrement)
    {
    }

    protected override void ReloadIfEmpty()
    {
    }

    protected override void AnimateStatAmmo()
    {
    }


}
