/*
 * Activates every object in ToShow and then deactivates every object in ToHide, on Awake, on Start
 * or through ShowHide, depending on the flags. Null or empty lists are skipped.
 */
using UnityEngine;

public class ShowHideList : MonoBehaviour
{
    public GameObject[] ToShow, ToHide;

    public bool ShowHideOnAwake, ShowHideOnStart;

    void Awake()
    {
        if (ShowHideOnAwake)
        {
            Show();
            Hide();
        }
    }
    void Start()
    {

        if (ShowHideOnStart)
        {
            Show();
            Hide();
        }
    }

    public void ShowHide()
    {
        // Show runs before Hide, so an object listed in both ends up inactive.
        Show();
        Hide();
    }
    void Show()
    {
        if (ToShow==null||ToShow.Length==0)
        {
            return;
        }
        foreach (GameObject go in ToShow)
        {
            go.SetActive(true);
        }
    }
    void Hide()
    {
        if (ToHide == null || ToHide.Length == 0)
        {
            return;
        }
        foreach (GameObject go in ToHide)
        {
            go.SetActive(false);
        }
    }
}
