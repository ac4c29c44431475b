/*
 * Switches between the menu and shop layouts by turning ToShow on and ToHide off, or the reverse
 * on exit. Entering waits for the shop to load, and OfflineMode is shown when loading has not
 * finished.
 */
using System.Collections;
using UnityEngine;

public class ShopUI : MonoBehaviour
{
	public GameObject OfflineMode;
	public GameObject[] ToShow;
	public GameObject[] ToHide;
	public bool ShowHideOnAwake, ShowHideOnStart;

	private void Awake()
	{
		if (ShowHideOnAwake)
		{
			Show();
			Hide();
		}
	}

	private void Start()
	{
		if (ShowHideOnStart)
		{
			Show();
			Hide();
		}
	}

	public void EnterShop()
	{
		StartCoroutine(LoadShop());
	}

	// ReSharper disable once InconsistentNaming
	private IEnumerator LoadShop()
	{
		Singleton<PlayServices>.GetInstance().ShowLoader("Loading purchases...");
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (!Singleton<ShopManager>.GetInstance().Loaded)
				Singleton<ShopManager>.GetInstance().Init();

			float timer = 0;
			// Polls every frame for about 20 seconds; on timeout the loader is hidden and the shop
			// is not opened.
			while (!Singleton<ShopManager>.GetInstance().Loaded)
			{
				if (timer > 20)
				{
					Singleton<PlayServices>.GetInstance().HideLoader();
					yield break;
				}
				yield return null;
				timer += Time.deltaTime;
			}
		}
		yield return new WaitForSeconds(1f);
		OfflineMode.SetActive(!Singleton<ShopManager>.GetInstance().Loaded);
		Singleton<PlayServices>.GetInstance().AnalyticsSendView("Shop");
		Show();
		Hide();
	}

	public void ExitShop()
	{
		Singleton<PlayServices>.GetInstance().AnalyticsSendView("Main Menu");
		Show(true);
		Hide(true);
	}

	private void Show(bool reverse = false)
	{
		if (ToShow == null || ToShow.Length == 0) return;
		// With reverse set to true, the ToShow objects are turned off and Hide turns the ToHide
		// objects on, which restores the previous layout.
		foreach (var o in ToShow) o.SetActive(!reverse);
	}

	private void Hide(bool reverse = false)
	{
		if (ToHide == null || ToHide.Length == 0) return;
		foreach (var o in ToHide) o.SetActive(reverse);
	}
}
