using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop of the menu scene, with the billing stand-in answering unpaid. Only these tests
// mark an item paid, by adding a purchase to the stand-in's inventory.
public class ShopTests : World
{
    const string Goods = "weapon_ar_ak47 defaultHeavyWeapon weapon_sg_remington870 weapon_mg_m249 weapon_smg_mp5 defaultLightWeapon "
        + "weapon_p_beretta92d weapon_p_m1911 weapon_sr_l96a1 attachment_silencer attachment_grenade_launcher attachment_laser_pointer scope_acog";

    readonly List<string> log = new List<string>();

    void Start(bool online = true)
    {
        Boot();
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
        if (!online) Application.internetReachability = NetworkReachability.NotReachable;
    }

    static void Own(params string[] skus)
    {
        foreach (var sku in skus) AndroidInAppPurchaseManager.Instance.inventory.purchases.Add(new BillingPurchase(sku));
    }

    static void OpenShop() { Assert.Equal("tapped", Input("tap Shop")); Frames(2.5f); }

    static AllGoodsLoader.ShopItem Good(string sku) { return Find<AllGoodsLoader>().Goods.Single(g => g.SKU == sku); }

    // A cell tapped as the host taps a button, then the sliders' second to reach their values.
    static void Pick(string sku) { Good(sku).button.onClick.Invoke(); Frames(1.1f); }

    static bool Shown(string name) { return Named(name) != null; }
    static ShopGoodsInfo Info { get { return Find<ShopGoodsInfo>(); } }
    static GameObject Loader { get { return Named("Loader").transform.GetChild(0).gameObject; } }
    static bool Owned(string sku) { return ShopManager.GetInstance().CheckIAP(sku); }

    [Fact]
    public void Shop_opens_with_one_cell_and_preview_per_good_and_closes()
    {
        Start();
        Assert.Equal("tapped", Input("tap Shop"));
        Assert.True(Loader.activeSelf);
        Assert.Equal("Loading purchases...", Loader.GetComponentInChildren<Text>(true).text);
        Assert.False(Shown("ShopPanel"));
        Frames(1.5f);

        Assert.True(ShopManager.GetInstance().Loaded);
        var products = AndroidInAppPurchaseManager.Instance.inventory.products;
        Assert.Equal(43, products.Count);
        Assert.DoesNotContain(products, p => p.SKU.Contains("default"));
        Assert.False(Loader.activeSelf);
        Assert.True(Shown("ShopPanel"));
        Assert.False(Shown("MainMenu"));
        Assert.False(Find<ShopUI>().OfflineMode.activeSelf);

        var loader = Find<AllGoodsLoader>();
        Assert.Equal(Goods, string.Join(" ", loader.Goods.Select(g => g.SKU)));
        Assert.Equal(13, Object.FindObjectsOfType<Item>().Length);
        Assert.Equal(13, loader.WeaponRoot.childCount);
        foreach (var g in loader.Goods)
        {
            Assert.Equal(g.SKU, g.go.GetComponent<Item>().SKU);
            Assert.Equal(g.SKU + " shop icon", g.go.GetComponent<Image>().sprite.name);
            Assert.Equal(g.weapon.WeaponName, g.go.transform.GetChild(3).GetComponent<Text>().text);
            Assert.Same(loader.WeaponRoot, g.Root3D.transform.parent);
            Assert.False(g.weapon.enabled);
            Assert.Equal(g.SKU == "defaultHeavyWeapon", g.Root3D.activeSelf);
            bool isDefault = g.SKU.StartsWith("default");
            Assert.Equal(isDefault, g.armed.activeSelf);
            Assert.Equal(!isDefault, g.buy.activeSelf);
            Assert.False(g.equip.activeSelf);
            Assert.Equal(g.SKU != "defaultHeavyWeapon", g.button.interactable);
        }
        Assert.Equal("Rifle", Text("Title"));
        Assert.Equal("Armed", Text("EquipText"));

        Assert.Equal("tapped", Input("tap Back"));
        Assert.False(Shown("ShopPanel"));
        Assert.True(Shown("MainMenu"));
    }

    [Fact]
    public void A_good_shows_its_stats_sights_attachments_and_price_and_the_buttons_move_round()
    {
        Start();
        OpenShop();
        Good("weapon_ar_ak47").button.onClick.Invoke();
        Frames(0.2f);
        float distance = Named("DistanceSlider").GetComponent<Slider>().value;
        Assert.InRange(distance, 120.5f, 149.5f); // on its way from the rifle's 120 m
        Frames(1);
        Assert.Equal(150f, Named("DistanceSlider").GetComponent<Slider>().value, 2);
        Assert.Equal(600f, Named("FireRateSlider").GetComponent<Slider>().value, 2);

        Assert.Equal("AK-47", Text("Title"));
        Assert.Equal("AssaultRifle", Text("Class"));
        Assert.Equal("Heavy", Text("Slot"));
        Assert.Equal("7.62", Text("Caliber"));
        Assert.Equal("150m", Text("Distance"));
        Assert.Equal("30/120", Text("Ammunition"));
        Assert.Equal("4.1", Text("Weight")); // 4 with the iron sight's 0.1
        Assert.Equal("0.00 USD", Text("Price"));
        Assert.True(Info.BuyButton.activeSelf);
        Assert.False(Info.EquipButton.activeSelf);
        Assert.False(Shown("AlreadyHave"));
        Assert.True(Good("weapon_ar_ak47").Root3D.activeSelf);
        Assert.False(Good("defaultHeavyWeapon").Root3D.activeSelf);
        Assert.False(Good("weapon_ar_ak47").button.interactable);

        var info = Find<ShopGoodsInfo>();
        Assert.Equal(new[] { (int)Weapon.SightType.iron }, info.Sights.optionInts); // the ACOG is not owned
        Assert.True(Shown("BuySight"));
        Assert.Equal((int)Weapon.SightType.iron, PlayerDataManager.GetScope("weapon_ar_ak47"));
        foreach (var extra in new[] { "Silencer", "Laser", "Launcher" })
        {
            Assert.True(Shown(extra + "Group"));
            Assert.Equal("not interactable", Input("tap " + extra));
            Assert.True(Shown("Buy" + extra));
        }

        Input("tap Prev");
        Assert.Equal("ACOG", Text("Title")); // from the first good round to the last
        Assert.False(Shown("ClassSlot"));
        Assert.False(Shown("CaliberRow"));
        Assert.False(Info.EquipButton.activeSelf);
        Assert.False(Shown("Sights"));
        Input("tap Next");
        Assert.Equal("AK-47", Text("Title"));

        Input("tap BuySight");
        Assert.Equal("ACOG", Text("Title"));
        Assert.True(Good("scope_acog").Root3D.activeSelf);
        foreach (var go in new[] { "Silencer:Silencer", "Laser:Laser pointer", "Launcher:Grenade launcher" })
        {
            Pick("weapon_ar_ak47");
            Input("tap Buy" + go.Split(':')[0]);
            Assert.Equal(go.Split(':')[1], Text("Title"));
        }

        Pick("defaultLightWeapon");
        Assert.Equal("Pistol", Text("Title"));
        Assert.False(Shown("SilencerGroup"));
        Assert.Equal("12/∞", Text("Ammunition"));
        Assert.False(Info.BuyButton.activeSelf);
        Assert.Equal("Armed", Text("EquipText"));
        Assert.False(Info.EquipButtonComponent.interactable);
    }

    [Fact]
    public void Equipped_weapons_sights_and_attachments_are_saved_and_loaded_in_a_level()
    {
        Start();
        Own("weapon_p_m1911", "weapon_ar_ak47", "scope_acog", "attachment_silencer");
        OpenShop();
        Pick("weapon_p_m1911");
        Assert.True(Shown("AlreadyHave"));
        Assert.True(Good("weapon_p_m1911").equip.activeSelf);
        Assert.Equal("tapped", Input("tap Equip"));
        Assert.Equal("weapon_p_m1911", PlayerDataManager.LightWeapon);
        Assert.Equal("Armed", Text("EquipText"));
        Assert.True(Good("weapon_p_m1911").armed.activeSelf);
        Assert.False(Good("defaultLightWeapon").armed.activeSelf);
        Assert.True(Good("defaultLightWeapon").equip.activeSelf);

        Pick("weapon_ar_ak47");
        var info = Find<ShopGoodsInfo>();
        Assert.Equal(new[] { (int)Weapon.SightType.iron, (int)Weapon.SightType.acog }, info.Sights.optionInts);
        Assert.True(info.Sights.GetComponent<Selectable>().interactable);
        Assert.False(Shown("BuySight"));
        Assert.False(Shown("BuySilencer"));
        Assert.True(Shown("BuyLaser"));
        Assert.Equal("tapped", Input("tap Sight1"));
        Assert.Equal((int)Weapon.SightType.acog, PlayerDataManager.GetScope("weapon_ar_ak47"));
        Assert.Equal("on", Input("tap Silencer"));
        Assert.True(PlayerDataManager.GetSilencer("weapon_ar_ak47"));
        Assert.Equal("not interactable", Input("tap Laser"));
        Input("tap Equip");
        Assert.Equal("weapon_ar_ak47", PlayerDataManager.HeawyWeapon);
        Assert.Equal(1, info.Sights.optionInts.ToList().IndexOf(info.Sights.valueInt)); // the ACOG stays picked
        Pick("weapon_sr_l96a1");
        Assert.False(PlayerDataManager.GetSilencer("weapon_sr_l96a1"));
        Assert.False(Info.Silencer.isOn);

        StartLevel(0);
        var player = Find<Agent_Human>();
        Assert.Equal(ShopManager.IAPid.weapon_p_m1911, player.WeaponSlots[0].SlotWeapon.GoogleIAPKey);
        var heavy = player.WeaponSlots[1].SlotWeapon;
        Assert.Equal(ShopManager.IAPid.weapon_ar_ak47, heavy.GoogleIAPKey);
        Assert.Equal(Weapon.SightType.acog, heavy.CurrentSight.Type);
        Assert.True(heavy.HasSilencer);
        Assert.False(heavy.HasLaser);
    }

    [Fact]
    public void A_purchase_answers_unpaid_and_unlocks_nothing_and_offline_gives_the_message()
    {
        Start();
        OpenShop();
        Pick("weapon_ar_ak47");
        Assert.Equal("tapped", Input("tap Buy"));
        Frames(0.1f);
        Assert.Equal("Purchase process...", Loader.GetComponentInChildren<Text>(true).text);
        Assert.False(Loader.activeSelf);
        Assert.Contains(log, l => l.StartsWith("AndroidGoogleAnalytics: event Shop / PurchaseFailed"));
        Assert.DoesNotContain(log, l => l.Contains("PurchaseComplete"));
        Pick("weapon_ar_ak47");
        Assert.True(Info.BuyButton.activeSelf);
        Assert.True(Good("weapon_ar_ak47").buy.activeSelf);
        Assert.False(Owned("weapon_ar_ak47"));

        Application.internetReachability = NetworkReachability.NotReachable;
        log.Clear();
        Input("tap Buy");
        Frames(0.1f);
        Assert.Contains("AndroidMessage: No internet connection!: You can buy items only in online", log);
        Assert.DoesNotContain(log, l => l.Contains("purchase weapon_ar_ak47") || l.Contains("PurchaseFailed"));
    }

    [Fact]
    public void CheckIAP_owns_defaults_and_free_sights_remembers_purchases_offline_and_wipes_a_faked_one()
    {
        Start();
        Own("weapon_p_m1911");
        PlayerDataManager.XP = 500;
        foreach (var free in new[] { "defaultLightWeapon", "defaultHeavyWeapon", "defaultGrenade", "scope_iron", "scope_optical" })
            Assert.True(Owned(free));
        Assert.False(Owned("weapon_p_m1911")); // online, store not loaded yet
        OpenShop();
        Pick("weapon_p_m1911");
        Assert.True(Info.EquipButton.activeSelf);
        Assert.Contains(log, l => l.Contains("event Shop / UnlockItem_weapon_p_m1911"));

        // Restart with no network: no store, the saved offline purchases answer.
        EngineHost.Reset();
        Start(online: false);
        Assert.Equal(500, PlayerDataManager.XP);
        OpenShop();
        Assert.False(ShopManager.GetInstance().Loaded);
        Assert.True(Find<ShopUI>().OfflineMode.activeSelf);
        Assert.Empty(AndroidInAppPurchaseManager.Instance.inventory.products);
        Pick("weapon_p_m1911");
        Assert.True(Info.EquipButton.activeSelf);
        Assert.False(Info.BuyButton.activeSelf);
        Assert.True(Owned("scope_iron"));
        Assert.False(Owned("weapon_ar_ak47"));
        Pick("weapon_ar_ak47");
        Assert.True(Info.BuyButton.activeSelf);

        // Back online the store does not know the purchase: the saved data is wiped.
        Input("tap Back");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        OpenShop();
        Assert.True(ShopManager.GetInstance().Loaded);
        Assert.False(Find<ShopUI>().OfflineMode.activeSelf);
        Pick("weapon_p_m1911");
        Assert.Contains(log, l => l.Contains("event Shop / IAP Cheating"));
        Assert.Equal(0, PlayerDataManager.XP);
        Assert.True(Info.BuyButton.activeSelf);
        Assert.False(PlayerDataManager.GetOfflinePurchase("weapon_p_m1911"));
    }
}
