/*
 * Shows the details panel for one shop SKU and writes the player's equipment choices back.
 * LoadInfo is the single entry point. It has AllGoodsLoader refresh its cells, shows only the
 * selected model, reloads the weapon data, fills the sights list and attachment toggles, sets the
 * stat texts and slider targets, and restarts the timer that Update uses to animate the sliders.
 * Start subscribes the toggles, the sights list and ShopManager's Purchased event, waits a frame,
 * then opens the heavy-weapon slot's SKU. Every equip, purchase or toggle path ends in Reload,
 * which re-runs LoadInfo for currentSKU.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

using System.Collections.Generic;
using System.Collections;

public class ShopGoodsInfo : MonoBehaviour {

    const string d = "ShopInfo "; //debug tag
    
    /// <summary>
    /// Accuracy maps spread into (10, 100]: the percentage is MinValue plus 90 / (Spread * Scale +
    /// 1).
    /// </summary>
    const float MinValue = 10f;
    const float Scale = 0.2f;

    /// <summary>
    /// Hides the PlayServices loader whenever the panel becomes active.
    /// </summary>
    void OnEnable() {
        Singleton<PlayServices>.GetInstance().HideLoader();
    }

    /// <summary>
    /// Unsubscribes so ShopManager's event no longer calls Reload on this destroyed panel; the null
    /// check covers the singleton already being gone.
    /// </summary>
    void OnDestroy() {
        if (Singleton<ShopManager>.GetInstance() != null) 
            Singleton<ShopManager>.GetInstance().Purchased -= Reload;
    }

    /// <summary>
    /// Store listing for the current SKU. It is null for the two default weapons, which leaves the
    /// price text untouched.
    /// </summary>
    GoogleProductTemplate CurrentItemInfo = null;
    /// <summary>
    /// Weapon behind the current SKU, taken from the matching ShopItem; every stat and attachment
    /// read uses it.
    /// </summary>
    Weapon CurrentItem = null;
    /// <summary>
    /// Last SKU passed to LoadInfo; Reload and every equip path use it.
    /// </summary>
    string currentSKU = string.Empty;
    float AccuracyPercentage = 0f;

	[Header("Title")]
    public Text Title = null;
	public GameObject AlreadyHave = null;

	[Header("Class & Slot")]
	public GameObject ClassSlot = null;
	public Text Class = null;
	public Text Slot = null;

	[Header("Extra")]
	public ListBox Sights = null;
    /// <summary>
    /// Parallel lists: the same index in all three describes one option handed to
    /// Sights.SetOptions.
    /// </summary>
    List<int> SightsValues = new List<int>();
    List<string> SightsName = new List<string>();
    List<Sprite> SightsSprites = new List<Sprite>();
	public GameObject BuySight = null;
	public Sprite DefaultBlack = null;
	public Sprite DefaultIron = null;
	public Sprite DefaultOptical = null;
	public Toggle Silencer = null;
	public GameObject BuySilencer = null;
	public Toggle Laser = null;
	public GameObject BuyLaser = null;
	public Toggle Grenade = null;
	public GameObject BuyGrenade = null;

	[Header("Caliber")]
	public Text Caliber = null;
    public Slider CaliberSlider = null;
    /// <summary>
    /// Each stat keeps a start value, which is the slider's value when LoadInfo ran, and a target
    /// value; Update lerps between the two.
    /// </summary>
    private float CaliberSlidervalue = 0f;
    private float CaliberSlidervalue_old = 0f;

    [Header("Accuracy")]
	public Text Accuracy = null;
    public Slider AccuracySlider = null;
    private float AccuracySlidervalue = 0f;
    private float AccuracySlidervalue_old = 0f;

    [Header("Distance")]
	public Text Distance = null;
    public Slider DistanceSlider = null;
    private float DistanceSlidervalue = 0f;
    private float DistanceSlidervalue_old = 0f;

    [Header("FireRate")]
	public Text FireRate = null;
    public Slider FireRateSlider = null;
    private float FireRateSlidervalue = 0f;
    private float FireRateSlidervalue_old = 0f;

    [Header("ReloadTime")]
	public Text ReloadTime = null;
    public Slider ReloadTimeSlider = null;
    private float ReloadTimeSlidervalue = 0f;
    private float ReloadTimeSlidervalue_old = 0f;

    [Header("Ammunition")]
	public Text Ammunition = null;
    public Slider AmmunitionSlider = null;
    private float AmmunitionSlidervalue = 0f;
    private float AmmunitionSlidervalue_old = 0f;

    [Header("Weight")]
	public Text Weight = null;
    public Slider WeightSlider = null;
    private float WeightSlidervalue = 0f;
    private float WeightSlidervalue_old = 0f;
    
    void Reload() {
        LoadInfo(currentSKU);
    }

    /// <summary>
    /// Runs when the sights list closes, and from LoadInfo after index 0 is selected. It writes the
    /// selected option's value only if that differs from the stored one, then always reloads.
    /// </summary>
    void EquipScope() {
        if (PlayerDataManager.GetScope(currentSKU) != Sights.valueInt) {
            Debug.Log(d + "Equip Scope " + Sights.valueString + " to " + currentSKU);
            PlayerDataManager.SetScope(currentSKU, Sights.valueInt);
        }
        Reload();
    }

    /// <summary>
    /// Setting isOn in LoadInfo fires onValueChanged when the value changes, and that lands here
    /// with the stored value already shown. Nothing is written, and Reload runs LoadInfo once more
    /// for the same SKU.
    /// </summary>
    void EquipSilencer() {
        if (!Silencer.gameObject.activeSelf) return;
        if (PlayerDataManager.GetSilencer(currentSKU) != Silencer.isOn) {
            Debug.Log(d + (Silencer.isOn ? "Mount" : "Unmount") + " Silencer to " + currentSKU);
            PlayerDataManager.SetSilencer(currentSKU, Silencer.isOn);
        }
        Reload();
    }

    /// <summary>
    /// Same pattern as EquipSilencer; the choice is stored under the SKU with a _laser suffix.
    /// </summary>
    void EquipLaser() {
        if (!Laser.gameObject.activeSelf) return;
        if (PlayerDataManager.GetLaser(currentSKU) != Laser.isOn) {
            Debug.Log(d + (Laser.isOn ? "Mount" : "Unmount") + " Laser to " + currentSKU);
            PlayerDataManager.SetPrefs(currentSKU + "_laser", Laser.isOn);
        }
        Reload();
    }

    /// <summary>
    /// Same pattern; the choice is stored under the SKU with a _grenade suffix.
    /// </summary>
    void EquipGreande() {
        if (!Grenade.gameObject.activeSelf) return;
        if (PlayerDataManager.GetGrenadeLaucher(currentSKU) != Grenade.isOn) {
            Debug.Log(d + (Grenade.isOn ? "Mount" : "Unmount") + " Grenade to " + currentSKU);
            PlayerDataManager.SetPrefs(currentSKU + "_grenade", Grenade.isOn);
        }
        Reload();
    }

    /// <summary>
    /// Blanks every stat before the first item loads, so the sliders animate up from zero. The
    /// toggle listeners ignore their argument and read isOn themselves. yield return null defers
    /// the first LoadInfo to the next frame.
    /// </summary>
    IEnumerator Start() {
        Caliber.text = string.Empty;
        CaliberSlider.value = 0f;
        Accuracy.text = string.Empty;
        AccuracySlider.value = 0f;
        Distance.text = string.Empty;
        DistanceSlider.value = 0f;
        FireRate.text = string.Empty;
        FireRateSlider.value = 0f;
        ReloadTime.text = string.Empty;
        ReloadTimeSlider.value = 0f;
        Ammunition.text = string.Empty;
        AmmunitionSlider.value = 0f;
        Weight.text = string.Empty;
        WeightSlider.value = 0f;
        Singleton<ShopManager>.GetInstance().Purchased += this.Reload;
        Sights.OnListBoxClosed += this.EquipScope;
        Silencer.onValueChanged.AddListener((bool a) => { EquipSilencer(); });
        Laser.onValueChanged.AddListener((bool a) => { EquipLaser(); });
        Grenade.onValueChanged.AddListener((bool a) => { EquipGreande(); });
		yield return null;
        LoadInfo(PlayerDataManager.HeawyWeapon);
    }

    /// <summary>
    /// Rebuilds the sight options. None, optical and iron are always offered; other types are
    /// offered only once their scope_ SKU is owned, using that shop item's 2D icon or DefaultBlack.
    /// BuySight shows when any sight was left out. The method returns the weapon's total sight
    /// count, not the offered count: sights none, iron and one unowned scope give two options,
    /// BuySight on and a result of 3.
    /// </summary>
    int LoadScopes() {
        SightsName.Clear();
        SightsValues.Clear();
        SightsSprites.Clear();
        BuySight.SetActive(false);
        Sights.gameObject.SetActive(CurrentItem.Sights.Count > 0);
        if (CurrentItem.Sights.Count == 0) return 0;
        foreach (Weapon.Sight sight in CurrentItem.Sights) {
			if (sight.Type == Weapon.SightType.none) {
				SightsName.Add("no scope");
				SightsValues.Add((int)sight.Type);
				SightsSprites.Add(DefaultBlack);
			} else if (sight.Type == Weapon.SightType.optical) {
				SightsName.Add("Optical");
				SightsValues.Add((int)sight.Type);
				SightsSprites.Add(DefaultOptical);
			} else if (sight.Type == Weapon.SightType.iron) {
				SightsName.Add("Iron");
				SightsValues.Add((int)sight.Type);
				SightsSprites.Add(DefaultIron);
			} else if (Singleton<ShopManager>.GetInstance().CheckIAP("scope_" + sight.Type)) {
                SightsName.Add(sight.Type.ToString());
                SightsValues.Add((int)sight.Type);
                AllGoodsLoader.ShopItem result = FindObjectOfType<AllGoodsLoader>().Goods.Find((AllGoodsLoader.ShopItem query) => { return query.SKU == ("scope_" + sight.Type); });
                SightsSprites.Add(result == null ? DefaultBlack : result.Icon2D);
            }
        }
        BuySight.SetActive(CurrentItem.Sights.Count != SightsName.Count);
        Sights.SetOptions(SightsValues.ToArray(), SightsName.ToArray(), SightsSprites.ToArray());
        return CurrentItem.Sights.Count;
    }

    public void LoadInfo(string SKU) {
        currentSKU = SKU;
		AllGoodsLoader goodsLoader = FindObjectOfType<AllGoodsLoader>();
		goodsLoader.Refresh(SKU);
		// Only the selected SKU's pivot stays active. If no item matches, CurrentItem keeps the
		// weapon that was shown before.
		foreach (AllGoodsLoader.ShopItem current in goodsLoader.Goods) {
			if (current.SKU == SKU) {
				CurrentItem = current.weapon;
				current.Root3D.SetActive(true);
            } else current.Root3D.SetActive(false);
        }

        // The default weapons are not store products, so they have no listing.
        if ((SKU != ShopManager.IAPid.defaultHeavyWeapon.ToString() && SKU != ShopManager.IAPid.defaultLightWeapon.ToString())) {
            CurrentItemInfo = Singleton<ShopManager>.GetInstance().GetIAPinfo(SKU);
        } else CurrentItemInfo = null;
        
        CurrentItem.LoadCSVData();
        CurrentItem.LoadExtra();
        CurrentItem.CalculateWeaponParameters();
        CurrentItem.SetSlot();
        // With one sight or none, the list is locked on its first option.
        if (LoadScopes() <= 1) {
            Sights.GetComponent<Selectable>().interactable = false;
            Sights.SetSelectedIndex(0);
            //if this weapon don't have uniq scope - equip no scope
            if (PlayerDataManager.GetScope(SKU) < -1)
                EquipScope();
        } else {
            Sights.GetComponent<Selectable>().interactable = true;
            // A stored scope of 0 or more is shown by finding the option whose value equals it.
            if (PlayerDataManager.GetScope(SKU) >= 0) {
                List<int> options = new List<int>();
                options.AddRange(Sights.optionInts);
                Sights.SetSelectedIndex(options.FindIndex((int query) => { return query == PlayerDataManager.GetScope(SKU); }));
            } else {
                Sights.SetSelectedIndex(0);
                //if this weapon don't have uniq scope - equip no scope
                if (PlayerDataManager.GetScope(SKU) < -1)
                    EquipScope();
            }
        }
        // Each attachment row appears only if the weapon lists that attachment type. Its toggle
        // becomes usable only once the attachment is owned; otherwise its buy button shows.
        Silencer.gameObject.transform.parent.gameObject.SetActive(CurrentItem.Attachments.Find((Weapon.Attachment query) => { return query.Type == Weapon.AttachmentType.Silencer; }) != null);
        Laser.gameObject.transform.parent.gameObject.SetActive(CurrentItem.Attachments.Find((Weapon.Attachment query) => { return query.Type == Weapon.AttachmentType.Laser; }) != null);
        Grenade.gameObject.transform.parent.gameObject.SetActive(CurrentItem.Attachments.Find((Weapon.Attachment query) => { return query.Type == Weapon.AttachmentType.GrenadeLauncher; }) != null);
        Silencer.isOn = PlayerDataManager.GetSilencer(SKU);
        Laser.isOn = PlayerDataManager.GetLaser(SKU);
        Grenade.isOn = PlayerDataManager.GetGrenadeLaucher(SKU);
        Silencer.interactable = Singleton<ShopManager>.GetInstance().CheckIAP(ShopManager.IAPid.attachment_silencer.ToString());
        Laser.interactable = Singleton<ShopManager>.GetInstance().CheckIAP(ShopManager.IAPid.attachment_laser_pointer.ToString());
        Grenade.interactable = Singleton<ShopManager>.GetInstance().CheckIAP(ShopManager.IAPid.attachment_grenade_launcher.ToString());
        BuySilencer.SetActive(!Silencer.interactable);
        BuyLaser.SetActive(!Laser.interactable);
        BuyGrenade.SetActive(!Grenade.interactable);

        // Each stat row is hidden when its value is zero. The start value is taken from the
        // slider, so the bar animates from the previous item's reading.
        Caliber.transform.parent.parent.gameObject.SetActive(CurrentItem.Caliber > Mathf.Epsilon);
        Caliber.text = CurrentItem.Caliber.ToString();
        CaliberSlidervalue_old = CaliberSlider.value;
        CaliberSlidervalue = CurrentItem.Caliber;

        Accuracy.transform.parent.parent.gameObject.SetActive(CurrentItem.Spread > Mathf.Epsilon);
        // Example: Spread 5 gives 1 / (5 * 0.2 + 1) = 0.5; times 90 is 45, plus 10 gives 55.
        AccuracyPercentage = (1f / (CurrentItem.Spread * Scale + 1f)) * 90f + MinValue;
        Accuracy.text = ((int)AccuracyPercentage).ToString();
        AccuracySlidervalue_old = AccuracySlider.value;
        AccuracySlidervalue = AccuracyPercentage;

        Distance.transform.parent.parent.gameObject.SetActive(CurrentItem.MaxRange > Mathf.Epsilon);
        Distance.text = CurrentItem.MaxRange + "m";
        DistanceSlidervalue_old = DistanceSlider.value;
        DistanceSlidervalue = CurrentItem.MaxRange;

        FireRate.transform.parent.parent.gameObject.SetActive(CurrentItem.FireRate > Mathf.Epsilon);
        FireRate.text = CurrentItem.FireRate.ToString();
        FireRateSlidervalue_old = FireRateSlider.value;
        FireRateSlidervalue = CurrentItem.FireRate;

        ReloadTime.transform.parent.parent.gameObject.SetActive(CurrentItem.ReloadTime > Mathf.Epsilon);
        ReloadTime.text = CurrentItem.ReloadTime.ToString();
        ReloadTimeSlidervalue_old = ReloadTimeSlider.value;
        ReloadTimeSlidervalue = CurrentItem.ReloadTime;

        Ammunition.transform.parent.parent.gameObject.SetActive((int)CurrentItem.ClipSize > Mathf.Epsilon);
        // Shows the clip and total ammo: ClipSize 30 with MaxClips 4 gives 30/120. A total of
        // zero, as with MaxClips 0, shows ∞, and the slider target is the total.
        Ammunition.text = CurrentItem.ClipSize + "/" + (((int)CurrentItem.ClipSize * (int)CurrentItem.MaxClips) < Mathf.Epsilon ? "∞" : ((int)CurrentItem.ClipSize * (int)CurrentItem.MaxClips).ToString());
        AmmunitionSlidervalue_old = AmmunitionSlider.value;
        AmmunitionSlidervalue = (int)CurrentItem.ClipSize * (int)CurrentItem.MaxClips;

        Weight.transform.parent.parent.gameObject.SetActive(CurrentItem.Weight > Mathf.Epsilon);
        Weight.text = CurrentItem.Weight.ToString();
        WeightSlidervalue_old = WeightSlider.value;
        WeightSlidervalue = CurrentItem.Weight;

        // The two default weapons count as owned without a store check.
        isPurchased = SKU == ShopManager.IAPid.defaultLightWeapon.ToString() || SKU == ShopManager.IAPid.defaultHeavyWeapon.ToString() || Singleton<ShopManager>.GetInstance().CheckIAP(SKU);
        Title.text = CurrentItem.WeaponName;

        AlreadyHave.SetActive(isPurchased);
		ClassSlot.SetActive(CurrentItem.WeaponClass != Weapon.WeaponClassType.Attachment);
        Class.text = CurrentItem.WeaponClass.ToString();
        Class.GetComponent<Localize>().SetTerm(Class.text);
        // Slot names are cut to five letters, so LightWeapon shows Light and HeavyWeapon shows
        // Heavy; the text is also used as the localization term.
        Slot.text = CurrentItem.Slot == Weapon._Slot.None ? string.Empty :CurrentItem.Slot.ToString().Substring(0, 5);
        Slot.GetComponent<Localize>().SetTerm(Slot.text);
        BuyButton.SetActive(!isPurchased);
        if (CurrentItemInfo != null) {
            // Keeps only the first number that has a dot or comma separator from the store price,
            // so $4.99 becomes 4.99, followed by the currency code.
            string result = System.Text.RegularExpressions.Regex.Match(CurrentItemInfo.price, "[0-9]+[\\.\\,][0-9]+").Value;
            PriceValue.text = result + " " + CurrentItemInfo.priceCurrencyCode;
        }
        // Equip is offered only for owned weapons. When the SKU already fills a slot, the button
        // is locked and labelled Armed.
        EquipButton.SetActive(isPurchased && !SKU.Contains("scope") && !SKU.Contains("attachment"));
        EquipButtonComponent.interactable = PlayerDataManager.LightWeapon != SKU && PlayerDataManager.HeawyWeapon != SKU;
        EquipTextComponent.text = EquipButtonComponent.interactable ? "Equip" : "Armed";
        EquipTextComponent.GetComponent<Localize>().SetTerm(EquipTextComponent.text);
		// Restarts the slider animation in Update.
		timer = 0f;
    }

    bool isPurchased = false;
    [Header("Equip")]
    public GameObject EquipButton;
    public Button EquipButtonComponent;
    public Text EquipTextComponent;

    [Header("Buy")]
    public GameObject BuyButton;
    public Text PriceValue;

	/// <summary>
	/// Only starts the purchase; the panel updates when ShopManager raises Purchased, which calls
	/// Reload.
	/// </summary>
	public void PurchaseThis() {
		Singleton<ShopManager>.GetInstance().Purchase(currentSKU);
	}

	/// <summary>
	/// These open the attachment's own store page in this panel.
	/// </summary>
	public void GoToSilencer() {
		LoadInfo(ShopManager.IAPid.attachment_silencer.ToString());
	}
	public void GoToLaser() {
		LoadInfo(ShopManager.IAPid.attachment_laser_pointer.ToString());
	}
	public void GoToGrenade() {
		LoadInfo(ShopManager.IAPid.attachment_grenade_launcher.ToString());
	}

	/// <summary>
	/// Opens the first sight type of the current weapon whose scope_ SKU is not owned; if all of
	/// them are owned, nothing changes.
	/// </summary>
	public void GoToSight() {
        foreach (Weapon.Sight sight in CurrentItem.Sights) {
            if (!Singleton<ShopManager>.GetInstance().CheckIAP("scope_" + sight.Type)) {
                LoadInfo("scope_" + sight.Type);
                break;
            }
        }
	}

    /// <summary>
    /// Puts the SKU into the slot that matches the weapon's Slot; a weapon in neither slot changes
    /// nothing. Reload then updates the Armed label and the cell markers.
    /// </summary>
    public void EquipThis() {
        if (CurrentItem.Slot == Weapon._Slot.LightWeapon) PlayerDataManager.LightWeapon = currentSKU;
        if (CurrentItem.Slot == Weapon._Slot.HeavyWeapon) PlayerDataManager.HeawyWeapon = currentSKU;
        Reload();
    }

	/// <summary>
	/// Below 0 means idle. LoadInfo sets it to 0, and Update advances it by frame time until it
	/// passes 0.99, so the animation runs about one second.
	/// </summary>
	float timer = -1f;
    void Update() {
		if (timer < 0f || timer > 0.99f) return;
		timer += Time.deltaTime;

        // Mathf.Lerp clamps t to 1, so a final step past 1 lands exactly on the target.
        CaliberSlider.value = Mathf.Lerp(CaliberSlidervalue_old, CaliberSlidervalue, timer);
        AccuracySlider.value = Mathf.Lerp(AccuracySlidervalue_old, AccuracySlidervalue, timer);
        DistanceSlider.value = Mathf.Lerp(DistanceSlidervalue_old, DistanceSlidervalue, timer);
        FireRateSlider.value = Mathf.Lerp(FireRateSlidervalue_old, FireRateSlidervalue, timer);
        ReloadTimeSlider.value = Mathf.Lerp(ReloadTimeSlidervalue_old, ReloadTimeSlidervalue, timer);
        AmmunitionSlider.value = Mathf.Lerp(AmmunitionSlidervalue_old, AmmunitionSlidervalue, timer);
        WeightSlider.value = Mathf.Lerp(WeightSlidervalue_old, WeightSlidervalue, timer);
    }

    /// <summary>
    /// Steps back through Goods with wraparound: from the first item it goes to the last. A
    /// currentSKU that is not in Goods also gives the last item.
    /// </summary>
    public void Prev() {
        AllGoodsLoader.ShopItem[] goods = FindObjectOfType<AllGoodsLoader>().Goods.ToArray();
		int index = -1;
        for(int i = 0; i < goods.Length; i++) {
            if(goods[i].SKU == currentSKU) {
                index = i;
                break;
            }
        }
        if(index-1 < 0) {
            index = goods.Length - 1;
        } else {
            index--;
        }

        LoadInfo(goods[index].SKU);

    }
    /// <summary>
    /// Steps forward with wraparound: from the last item it returns to the first. A currentSKU that
    /// is not in Goods gives the first item.
    /// </summary>
    public void Next() {
        AllGoodsLoader.ShopItem[] goods = FindObjectOfType<AllGoodsLoader>().Goods.ToArray();
		int index = -1;
        for (int i = 0; i < goods.Length; i++) {
            if (goods[i].SKU == currentSKU) {
                index = i;
                break;
            }
        }
        if (index+1 > goods.Length-1) {
            index = 0;
        } else {
            index++;
        }

        LoadInfo(goods[index].SKU);

    }
}
