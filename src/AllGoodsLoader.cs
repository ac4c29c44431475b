/*
 * Builds the shop's item list and scene models once in Awake, then keeps the cell markers and the
 * strip's scroll in step with the selection. LoadAllGoods turns store enum values into SKUs and
 * matches them to Weapon components loaded from Resources. For each match it makes a UI cell from
 * Template and a hidden, centred, rescaled copy of the model under WeaponRoot. Each ShopItem keeps
 * the references the later steps need. ShopGoodsInfo calls Refresh on every selection; Refresh
 * re-reads purchase and slot state and sets a scroll target that Update animates.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AllGoodsLoader : MonoBehaviour {

	/// <summary>
	/// Cell prefab. LoadAllGoods reads its children by index, so they must be, in order, the equip
	/// marker, the buy marker, the armed marker and a Text for the name.
	/// </summary>
	public GameObject Template;

	[Serializable]
	public class ShopItem {
		public GameObject go = null;
		public GameObject equip = null;
		public GameObject buy = null;
		public GameObject armed = null;
		public Button button = null;
		
		public string SKU = string.Empty;
		public Sprite Icon = null;
		public Sprite Icon2D = null;

		public bool isPurchased = false;

		/// <summary>
		/// Holds the weapon prefab until LoadAllGoods replaces it with the scene pivot object,
		/// which ShopGoodsInfo then shows or hides.
		/// </summary>
		public GameObject Root3D = null;

		/// <summary>
		/// Starts as the prefab's Weapon and is replaced with the Weapon of the scene copy.
		/// </summary>
		public Weapon weapon = null;

		public ShopItem(string sku, Sprite icon, Sprite icon2d, bool ispurchased, GameObject root3d, Weapon w) {
			SKU = sku;
			Icon = icon;
			Icon2D = icon2d;
			isPurchased = ispurchased;
			Root3D = root3d;
			weapon = w;
		}
	}

    public RectTransform Scroll;
    public Transform WeaponRoot;

    /// <summary>
    /// Scratch references for the cell being built; each loop pass overwrites them.
    /// </summary>
    Image Icon;
    Button SelectButton;
    GameObject Equip;
    GameObject Buy;
	GameObject Armed;
    Text ItemName;

	void Awake() {
        LoadAllGoods();
	}

    /// <summary>
    /// SKUs in enum value order. Goods follows this order, and Prev and Next in ShopGoodsInfo walk
    /// it.
    /// </summary>
    List<string> GoodsSKU = new List<string>();
	void LoadAllGoods() {
        foreach (ShopManager.IAPid e in System.Enum.GetValues(typeof(ShopManager.IAPid))) {
            // These two values are skipped and never get a cell.
            if (e == ShopManager.IAPid.defaultGrenade || e == ShopManager.IAPid.defaultMedkit) continue;
            GoodsSKU.Add(e.ToString());
        }

        // Loads the Weapons folder so FindObjectsOfTypeAll also finds Weapon components on prefabs
        // that are not in the scene.
        Resources.LoadAll("Weapons");
        Weapon[] objects = Resources.FindObjectsOfTypeAll<Weapon>();

        foreach (string SKU in GoodsSKU) {
            foreach (Weapon currentWeapon in objects) {
                // Matching is by the GoogleIAPKey text. A SKU with no matching weapon gets no
                // item, and several weapons sharing one key each get an item.
                if (currentWeapon.GoogleIAPKey.ToString() == SKU) Goods.Add(new ShopItem(SKU, currentWeapon.WeaponShopIcon, currentWeapon.WeaponIcon, Singleton<ShopManager>.GetInstance().CheckIAP(SKU), currentWeapon.gameObject, currentWeapon));
            }
        }

		foreach (ShopItem currentWeapon in Goods) {
            GameObject this3D = currentWeapon.Root3D;

			/* Shop item cell */ {
				GameObject go = Instantiate(Template);
				go.transform.SetParent(transform);
				go.transform.localScale = Vector3.one;

				go.SetActive(true);

				Icon = go.GetComponent<Image>();
				SelectButton = go.GetComponent<Button>();
				Equip = go.transform.GetChild(0).gameObject;
				Buy = go.transform.GetChild(1).gameObject;
                Armed = go.transform.GetChild(2).gameObject;
                ItemName = go.transform.GetChild(3).GetComponent<Text>();

				go.GetComponent<Item>().SKU = currentWeapon.SKU;

				currentWeapon.button = SelectButton;
                currentWeapon.go = go;
				currentWeapon.equip = Equip;
				currentWeapon.buy = Buy;
                currentWeapon.armed = Armed;

                Icon.sprite = currentWeapon.Icon;

                // Only the equip marker is set here; Refresh later sets the buy, equip and armed
                // markers together.
                Equip.SetActive(currentWeapon.isPurchased);
            }

			/* 3D Model on scene */ {
                GameObject go = Instantiate(currentWeapon.Root3D);
                // From here on, weapon points at the scene copy, and its WeaponName fills the cell
                // label below.
                currentWeapon.weapon = go.GetComponent<Weapon>();
				// Disabled so the copy's own Weapon behaviour does not run while it is shown in
				// the shop.
				go.GetComponent<Weapon>().enabled = false;
				go.transform.position = Vector3.zero;

                // The pivot is placed at the collider centre while the copy sits at the origin.
                // After reparenting, the copy is offset by minus that centre, so the middle of the
                // model sits on the pivot and then on WeaponRoot.
                GameObject PivotGo = new GameObject(this3D.name + "_pivot");
                PivotGo.transform.position = GetPivotAndHideHands(go);

                go.transform.SetParent(PivotGo.transform);
                PivotGo.transform.SetParent(WeaponRoot);
                PivotGo.transform.localPosition = Vector3.zero;

                float targetScale = 0f;
                currentWeapon.Root3D.GetComponent<Weapon>().LoadCSVData();
                switch (currentWeapon.Root3D.GetComponent<Weapon>().WeaponClass) {
                    case Weapon.WeaponClassType.AssaultRifle:
                        targetScale = 2.5f;
                        break;
                    case Weapon.WeaponClassType.Shotgun:
                        targetScale = 2.5f;
                        break;
                    case Weapon.WeaponClassType.Mashinegun:
                        targetScale = 2.5f;
                        break;
                    case Weapon.WeaponClassType.SMG:
                        targetScale = 1.5f;
                        break;
                    case Weapon.WeaponClassType.Pistol:
                        targetScale = 1f;
                        break;
                    case Weapon.WeaponClassType.SniperRifle:
                        targetScale = 2.5f;
                        break;
                    case Weapon.WeaponClassType.Attachment:
                        targetScale = 1.5f;
                        break;
                }

                // Scales the largest collider side to targetScale. Example: a side of 0.8 on an
                // AssaultRifle gives 1 / 0.8 * 2.5 = 3.125, so that side becomes 2.5 units long.
                float scl = 1f / GetZSize(go) * targetScale;
                PivotGo.transform.localScale = Vector3.one * scl;
                PivotGo.transform.localRotation = Quaternion.Euler(new Vector3(-10, 0, 0));
                
                // Root3D now refers to the pivot, so activating it shows the whole model.
                currentWeapon.Root3D = PivotGo;

                // Hidden until ShopGoodsInfo.LoadInfo selects this SKU.
                PivotGo.SetActive(false);
            }

			/* Weapon Name */ {
                ItemName.text = currentWeapon.weapon.WeaponName;
            }
        }
	}

    /// <summary>
    /// Marks the cell for SKU as selected by making its button non-interactable, and starts a
    /// scroll toward it. It then rebuilds every cell's buy, equip and armed markers from the
    /// current purchase and slot data.
    /// </summary>
    public void Refresh(string SKU) {
        foreach (ShopItem currentWeapon in Goods) {
            currentWeapon.button.interactable = currentWeapon.SKU != SKU;
            if (!currentWeapon.button.interactable) {
                ScrollPositionStart = currentWeapon.button.transform.parent.GetComponent<RectTransform>().anchoredPosition.x;
                // The scroll target places the selected cell 400 units from the left; a cell at x
                // 1000 gives -(1000 - 400) = -600.
                ScrollPositionEnd = -(currentWeapon.button.GetComponent<RectTransform>().anchoredPosition.x - 400);
                // A scroll restarts only when the target differs from the start; resetting scroll
                // to 0 lets Update animate from start to end.
                if (Mathf.Abs(ScrollPositionStart - ScrollPositionEnd) > Mathf.Epsilon) {
                    scroll = 0f;
                }
            }

            currentWeapon.isPurchased = Singleton<ShopManager>.GetInstance().CheckIAP(currentWeapon.SKU);

            currentWeapon.buy.SetActive(!currentWeapon.isPurchased);
            // Equip and armed never show together. Equip shows for owned items in neither slot and
            // armed for owned items in a slot; SKUs containing scope or attachment show neither.
            currentWeapon.equip.SetActive(currentWeapon.isPurchased && PlayerDataManager.LightWeapon != currentWeapon.SKU && PlayerDataManager.HeawyWeapon != currentWeapon.SKU && !currentWeapon.SKU.Contains("scope") && !currentWeapon.SKU.Contains("attachment"));
            currentWeapon.armed.SetActive(currentWeapon.isPurchased && (PlayerDataManager.LightWeapon == currentWeapon.SKU || PlayerDataManager.HeawyWeapon == currentWeapon.SKU) && !currentWeapon.SKU.Contains("scope") && !currentWeapon.SKU.Contains("attachment"));
        }
    }

    /// <summary>
    /// Hides every skinned mesh whose root bone name lacks weapon, leaving the gun itself, and
    /// returns the root BoxCollider's local centre. The object needs a BoxCollider, and each
    /// skinned mesh needs a root bone.
    /// </summary>
    public Vector3 GetPivotAndHideHands(GameObject WeaponObject) {
        SkinnedMeshRenderer[] meshRenderers = WeaponObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer meshRendererCurrent in meshRenderers) {
            if (!meshRendererCurrent.rootBone.name.Contains("weapon")) {
                meshRendererCurrent.gameObject.SetActive(false);
            }
        }
        return WeaponObject.GetComponent<BoxCollider>().center;
    }

    /// <summary>
    /// Returns the largest of the collider's three sides, not only its depth.
    /// </summary>
    public float GetZSize(GameObject WeaponObject) {
        Vector3 size = WeaponObject.GetComponent<BoxCollider>().size;
        return Mathf.Max(size.x, size.y, size.z);
    }

    /// <summary>
    /// Scroll state: below 1 means animating, 1 up to 10 means one final snap is due, and 20 means
    /// idle.
    /// </summary>
    Vector2 ScrollPosition = Vector2.zero;
    float ScrollPositionStart = 0f;
    float ScrollPositionEnd = 0f;
    float scroll = 1f;
    void Update() {
        if (scroll < 1f) {
            // scroll grows by three per second, so the slide lasts about a third of a second. x is
            // clamped to [-width + 801, 0]; for example, a width of 2000 keeps it in [-1199, 0].
            ScrollPosition.x = Mathf.Clamp(Mathf.Lerp(ScrollPositionStart, ScrollPositionEnd, scroll), -Scroll.sizeDelta.x + 801f, 0f);
            Scroll.anchoredPosition = ScrollPosition;
            scroll += Time.deltaTime * 3f;
        } else if(scroll < 10f) {
            // Snaps exactly onto the target once, then parks scroll at 20 so later frames do
            // nothing. The first frame also runs this branch, since scroll starts at 1.
            ScrollPosition.x = Mathf.Clamp(ScrollPositionEnd, -Scroll.sizeDelta.x + 801f, 0f);
            Scroll.anchoredPosition = ScrollPosition;
            scroll = 20f;
        }
    }


    /// <summary>
    /// Filled once in Awake; ShopGoodsInfo reads it for lookups, for showing and hiding models, and
    /// for Prev and Next.
    /// </summary>
    public List<ShopItem> Goods = new List<ShopItem>();
}
