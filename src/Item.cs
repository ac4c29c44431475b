/*
 * Stores a shop cell's SKU and opens that item in the info panel.
 */
using UnityEngine;

public class Item : MonoBehaviour {

    public string SKU;

    public void ChangeToThis() {
        FindObjectOfType<ShopGoodsInfo>().LoadInfo(SKU);
    }
}
