// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems), plain:
// Text, Image, Button with onClick, Toggle and Slider with onValueChanged, Selectable, layout groups,
// UnityEvent with persistent calls (copied by Instantiate, as a scene's wiring is) and runtime
// listeners, PointerEventData and the pointer / drag handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A call wired in the scene: a method of a component by name (copied by Instantiate).</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public object argument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();
		/// <summary>Not a Unity API: wires a call as the scene editor would (a method of target, by name).</summary>
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}
		public int GetPersistentEventCount() { return persistentCalls.Count; }
		protected void InvokePersistent(object value, bool hasValue)
		{
			foreach (var call in persistentCalls.ToArray())
			{
				if (call.target is Component c && c)
				{
					var arg = call.argument ?? (hasValue ? value : null);
					Engine.Invoke(c, call.methodName, arg, arg != null, out bool found);
				}
				else if (call.target is GameObject g && g && call.methodName == "SetActive") g.SetActive((bool)(call.argument ?? value));
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] UnityAction listeners;
		public void AddListener(UnityAction call) { listeners += call; }
		public void RemoveListener(UnityAction call) { listeners -= call; }
		public void RemoveAllListeners() { listeners = null; }
		public void Invoke() { InvokePersistent(null, false); listeners?.Invoke(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] UnityAction<T0> listeners;
		public void AddListener(UnityAction<T0> call) { listeners += call; }
		public void RemoveListener(UnityAction<T0> call) { listeners -= call; }
		public void RemoveAllListeners() { listeners = null; }
		public void Invoke(T0 arg0) { InvokePersistent(arg0, true); listeners?.Invoke(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int pointerId { get; set; }
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public Material material { get; set; }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
	}
	public abstract class MaskableGraphic : Graphic { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
		public float fillAmount { get; set; } = 1f;
		public Type type { get; set; }
		public bool preserveAspect { get; set; }
	}
	public class RawImage : MaskableGraphic { public Texture texture { get; set; } }

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool _isOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public ToggleGroup group { get; set; }
		public Graphic graphic { get; set; }
		public bool isOn
		{
			get { return _isOn; }
			set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); }
		}
		public void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff { get; set; } }

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		float _value;
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public float normalizedValue { get { return maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue); } set { this.value = minValue + (maxValue - minValue) * value; } }
		public float value
		{
			get { return _value; }
			set
			{
				var v = Mathf.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
				if (wholeNumbers) v = Mathf.Round(v);
				if (_value == v) return;
				_value = v; onValueChanged.Invoke(v);
			}
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor childAlignment { get; set; }
	}
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
	}
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class RectOffset { public int left, right, top, bottom; }
}
