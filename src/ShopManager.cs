/*
 * Wraps Android in-app billing. Init registers every IAPid name without "default" as a product and
 * connects to the store; on success it loads product details and sets Loaded when they arrive.
 * Purchase starts a purchase only when online, and the purchase callback invokes Purchased and
 * reloads the inventory. CheckIAP decides whether an item may be used by combining the store
 * inventory with a per-item offline flag kept by PlayerDataManager.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class ShopManager : Singleton<ShopManager>
{
	/// <summary>
	/// Member names are the store product IDs. The numbers group items by category and are all
	/// distinct, which matters because ToString on a shared value would yield only one of its
	/// names.
	/// </summary>
	public enum IAPid
	{
		//default weapons
		defaultGrenade = -3,
		defaultMedkit = -4,
		defaultHeavyWeapon = 4,
		defaultLightWeapon = 82,
		//assault rifles
		weapon_ar_ak47 = 0,
		weapon_ar_famasg2 = 1,
		weapon_ar_gewehr36compact = 2,
		weapon_ar_hk417 = 3,
		weapon_ar_m4a1 = 5,
		weapon_ar_scarl = 6,
		weapon_ar_scarh = 7,
		weapon_ar_sg551 = 8,
		weapon_ar_type89 = 9,
		//shotguns
		weapon_sg_aa12 = 20,
		weapon_sg_m1014 = 21,
		weapon_sg_remington870 = 22,
		weapon_sg_saiga12 = 23,
		//machineguns
		weapon_mg_hk21 = 40,
		weapon_mg_l86a1 = 41,
		weapon_mg_m14 = 42,
		weapon_mg_mg4 = 43,
		weapon_mg_rpk = 44,
		weapon_mg_m249 = 45,
		//subamachineguns
		weapon_smg_krisssuperv = 60,
		weapon_smg_mp5 = 61,
		weapon_smg_p90 = 62,
		weapon_smg_ump45 = 63,
		weapon_smg_skorpion = 64,
		weapon_smg_mp7 = 65,
		//pistols
		weapon_p_cz75 = 80,
		weapon_p_deserteagle = 81,
		weapon_p_k5 = 83,
		weapon_p_beretta92 = 84,
		weapon_p_beretta92d = 85,
		weapon_p_m1911 = 86,
		weapon_p_makarovpistol = 87,
		//sniper rifles
		weapon_sr_l96a1 = 100,
		weapon_sr_cz700 = 101,
		weapon_sr_sr25 = 102,
		//attachments
		attachment_silencer = 1000,
		attachment_grenade_launcher = 1001,
		attachment_laser_pointer = 1002,
		//scopes
		scope_iron = 2000,
		scope_optical = 2001,
		scope_cp70301 = 2002,
		scope_pdp2st = 2003,
		scope_acog = 2004
	}
	// ReSharper disable once FieldCanBeMadeReadOnly.Local
	// ReSharper disable once InconsistentNaming
	private const string d = "ShopManager ";

	public bool Loaded;
	public Action Purchased;

	public void Init()
	{
		Debug.Log(d + "Init shop");
		var key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		AndroidInAppPurchaseManager.Instance.loadStore(key);

		// Members whose name contains "default" are free and are never registered with the store.
		foreach (IAPid sku in Enum.GetValues(typeof(IAPid)))
			if (!sku.ToString().Contains("default"))
				AndroidInAppPurchaseManager.Instance.AddProduct(sku.ToString());
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

		Debug.Log(d + "Try to connect");
		AndroidInAppPurchaseManager.Instance.loadStore();
	}

	private void OnDestroy()
	{
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
	}

	// ReSharper disable once InconsistentNaming
	private void OnBillingConnected(BillingResult result)
	{
		// Each completion handler unsubscribes itself, so it runs once per request.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if (result.isSuccess)
		{
			Debug.Log(d + "Shop connected");
			LoadInventory();
		}
		else
			Debug.Log(d + "Shop loading error" + result.message);
	}

	private void LoadInventory()
	{
		Debug.Log(d + "Load shop items");
		AndroidInAppPurchaseManager.Instance.retrieveProducDetails();
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
	}

	// ReSharper disable once InconsistentNaming
	private void OnRetriveProductsFinised(BillingResult result)
	{
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		if (result.isSuccess)
		{
			Debug.Log(d + AndroidInAppPurchaseManager.Instance.inventory.purchases.Count + " items loaded");
			// Loaded becomes true only after the product details arrive, and it stays true while
			// later reloads run.
			Loaded = true;
		}
		else
			Debug.Log(d + "Items loading error" + result.message);
	}

	public void Purchase(string SKU)
	{
		// An offline purchase is refused with a message before the loader is shown, so no loader
		// is left open.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			AndroidMessage.Create("No internet connection!", "You can buy items only in online");
			return;
		}
		Singleton<PlayServices>.GetInstance().ShowLoader("Purchase process...");

		AndroidInAppPurchaseManager.Instance.purchase(SKU);
	}

	// ReSharper disable once InconsistentNaming
	private void OnProductPurchased(BillingResult result)
	{
		Singleton<PlayServices>.GetInstance().HideLoader();

		if (result.isSuccess)
		{
			Singleton<PlayServices>.GetInstance().AnalyticsSendEvent("Shop", "PurchaseComplete");
			Debug.Log(d + "purchased " + result.purchase);
			if (Purchased != null)
				Purchased();

			// Reloads the inventory so that CheckIAP sees the new item.
			LoadInventory();
		}
		else
		{
			Singleton<PlayServices>.GetInstance().AnalyticsSendEvent("Shop", "PurchaseFailed");
			Debug.Log(d + "purchase failed " + result.message);
		}
	}

	// ReSharper disable once InconsistentNaming
	private void OnProductConsumed(BillingResult result)
	{
	}

	public GoogleProductTemplate GetIAPinfo(string SKU)
	{
		// Returns null when no loaded product has that SKU.
		return AndroidInAppPurchaseManager.Instance.inventory.products.Find(query => query.SKU == SKU);
	}

	public bool CheckIAP(string key)
	{
		//allow to play weapons and attachments marked as default
		if (key.Contains("default"))
		{
			Debug.Log(d + "default weapon - skip IAP check");
			return true;
		}
		// Iron and optical scopes count as owned without a store check.
		if (key == IAPid.scope_iron.ToString() || key == IAPid.scope_optical.ToString())
		{
			Debug.Log(d + "default attachment - skip IAP check");
			return true;
		}
		// Before the inventory loads, an offline player gets the cached flag, so earlier purchases
		// still work; an online player is denied until loading completes.
		if (!Singleton<ShopManager>.GetInstance().Loaded)
		{
			Debug.Log(d + "ShopManager not loaded");
			if (Application.internetReachability == NetworkReachability.NotReachable){
                            return PlayerDataManager.GetOfflinePurchase(key);}
			return false;
		}

		if (AndroidInAppPurchaseManager.Instance.inventory.IsProductPurchased(key))
		{
			Debug.Log(d + "Item purchased");
			// The cached flag and the analytics event are updated only when online.
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				PlayerDataManager.SetOfflinePurchase(key, true);
				Singleton<PlayServices>.GetInstance().AnalyticsSendEvent("Shop", "UnlockItem_" + key);
			}
			return true;
		}

		Debug.Log(d + "Item not purchased");

		// When online, a cached purchase that the loaded inventory does not show is reported as
		// cheating and triggers PlayerDataManager.Exterminatus. The cached flag is then cleared in
		// either case.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (PlayerDataManager.GetOfflinePurchase(key))
			{
				Singleton<PlayServices>.GetInstance().AnalyticsSendEvent("Shop", "IAP Cheating");
				PlayerDataManager.Exterminatus();
			}
			PlayerDataManager.SetOfflinePurchase(key, false);
		}

		return false;
	}
}
