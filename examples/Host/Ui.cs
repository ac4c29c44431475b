// The example host's building helpers: placeholder objects as a scene or a prefab holds them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Ui
{
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        if (!active) g.SetActive(false);
        return g;
    }

    public static GameObject Go(string name, Transform parent, Vector3 position)
    {
        var g = Go(name, parent);
        g.transform.position = position;
        return g;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A button whose click calls a method of a component, wired as the scene would wire it.</summary>
    public static Button Button(string name, Transform parent, Object target, string method, object argument = null, bool active = true)
    {
        var b = Add<Button>(name, parent, active);
        b.gameObject.AddComponent<Image>();
        if (target != null) b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    public static Slider Slider(string name, Transform parent, float min, float max)
    {
        var s = Add<Slider>(name, parent);
        s.minValue = min;
        s.maxValue = max;
        return s;
    }

    public static Toggle Toggle(string name, Transform parent, Object target = null, string method = null)
    {
        var t = Add<Toggle>(name, parent);
        if (target != null) t.onValueChanged.AddPersistentListener(target, method);
        return t;
    }

    /// <summary>A held button (fire): pointer down and up call two methods, as an event trigger would.</summary>
    public static HoldButton Hold(string name, Transform parent, Object target, string down, string up)
    {
        var h = Add<HoldButton>(name, parent);
        h.gameObject.AddComponent<Image>();
        h.onDown.AddPersistentListener(target, down);
        h.onUp.AddPersistentListener(target, up);
        return h;
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite { name = name };
    }
}

/// <summary>The scene's event trigger on a held button: pointer down and pointer up.</summary>
public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();
    public void OnPointerDown(PointerEventData eventData) { onDown.Invoke(); }
    public void OnPointerUp(PointerEventData eventData) { onUp.Invoke(); }
}
