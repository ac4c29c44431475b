/*
 * Turns pointer presses and drags on a UI rect into joystick input. A press records the touch
 * origin, each drag measures the offset from it, and UpdateAxis copies the resulting Coordinates
 * into InputAxisWrapper. A Movement joystick feeds Horizontal and Vertical with values of length
 * at most 1, while a View joystick feeds MouseX and MouseY with raw pixel offsets. Release zeroes
 * the offset and clears this joystick's touch flag. While keyboard input is allowed, a Movement
 * joystick ignores every pointer event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class Joystick : MonoBehaviour,   IPointerDownHandler, IPointerUpHandler,IDragHandler, IEndDragHandler {
    public enum _ControllerType
    {
        Movement,
        View
    }

    public _ControllerType ControllerType;
    public bool ShowPointer;

    public event Action<Joystick, Vector2> OnStartJoystickMovement;
    public event Action<Joystick, Vector2> OnJoystickMovement;
    public event Action<Joystick> OnEndJoystickMovement;

    /// <summary>
    /// Maximum offset in screen pixels for a Movement joystick, and also the divisor that scales
    /// its output.
    /// </summary>
    public float radius = 40f;
    
    private RectTransform _touchZone;
    /// <summary>
    /// Set to one in Init, so offsets are plain screen-pixel differences.
    /// </summary>
    private Vector2 _resolutionCorrection;

    /// <summary>
    /// Screen position of the press; every later offset is measured from it.
    /// </summary>
    private Vector2 Touch_Position;

    private Vector2 JoystickLocalPosition = Vector2.zero;

    public RectTransform Pointer;
    public RectTransform Joystick_Image;

    // Use this for initialization
    void Start () {

        Init();
	}

    void Init()
    {
        _touchZone = GetComponent<RectTransform>();
        _touchZone.pivot = Vector2.one * 0.5f;

        _resolutionCorrection = Vector2.one;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        OnPointerDown(eventData);
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        OnEndDrag();
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        OnPointerUp();
    }

    void OnPointerDown(PointerEventData eventData)
    {
        // When keyboard movement is allowed, the Movement joystick leaves the axes to Unity's
        // keyboard input, while a View joystick still responds.
        if(!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        // The OR sets only this joystick's own flag and leaves the flag owned by the other
        // joystick type untouched.
        InputAxisWrapper.LeftTouch |= ControllerType == _ControllerType.Movement;
        InputAxisWrapper.RightTouch |= ControllerType == _ControllerType.View;

        Touch_Position = eventData.position;

        if (ShowPointer)
        {
            // Moves the base image so the joystick appears centred under the finger.
            Joystick_Image.position = Touch_Position; // center of joystick
        }
     

        // At press time the cursor equals Touch_Position, so the offset and Coordinates start at
        // zero.
        JoystickLocalPosition = GetJoystickOffset(eventData);

        if (OnStartJoystickMovement != null)
            OnStartJoystickMovement(this, Coordinates);

       

        UpdateAxis();
        UpdatePointer();

    }

    void OnDrag(PointerEventData eventData)
    {
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        JoystickLocalPosition = GetJoystickOffset(eventData);
      

        if (OnJoystickMovement != null)
            OnJoystickMovement(this, Coordinates);

        UpdateAxis();
        UpdatePointer();

    }

    void OnEndDrag()
    {
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        if (OnEndJoystickMovement != null)
            OnEndJoystickMovement(this);

     

        // The last offset is kept here; resetting it to zero happens in OnPointerUp.
        UpdateAxis();
        UpdatePointer();

    }

    void OnPointerUp()
    {
        if (!InputAxisWrapper.DisableKeyboardInput && ControllerType == _ControllerType.Movement) { return; }

        // ANDing with false clears only this joystick's flag; the other type's flag keeps its
        // value.
        InputAxisWrapper.LeftTouch &= ControllerType != _ControllerType.Movement;
        InputAxisWrapper.RightTouch &= ControllerType != _ControllerType.View;

        // Zeroing the offset makes the axes read 0 and lets UpdatePointer hide the Movement
        // graphics.
        JoystickLocalPosition = Vector2.zero;
      

        UpdateAxis();
        UpdatePointer();

    }

    void UpdateAxis()
    {
        if (ControllerType == _ControllerType.Movement)
        {
            InputAxisWrapper.Horizontal = Coordinates.x;
            InputAxisWrapper.Vertical = Coordinates.y;
        }

        if (ControllerType == _ControllerType.View)
        {
            InputAxisWrapper.MouseX = Coordinates.x;
            InputAxisWrapper.MouseY = Coordinates.y;
        }
    }

    public Vector2 Coordinates
    {
        get
        {
            switch (ControllerType)
            {
                default:
                    return Vector2.zero;
                case _ControllerType.Movement:
                    // Example with radius 40: an offset of (20, 0) gives (0.5, 0), while an offset
                    // clamped to (40, 0) is not strictly inside the radius and is normalised to
                    // (1, 0).
                    return (JoystickLocalPosition.sqrMagnitude < radius * radius) ? JoystickLocalPosition / radius : JoystickLocalPosition.normalized;
                case _ControllerType.View:
                    // View output is neither scaled nor clamped, so a 15-pixel drag to the right
                    // sets MouseX to 15.
                    return JoystickLocalPosition;
            }
        }
    }

    void UpdatePointer()
    {
        if(ControllerType == _ControllerType.Movement)
        {

            // The graphics hide only after release, when the offset is zero and no Movement touch
            // is active; a press that hasn't moved keeps them visible.
            if (JoystickLocalPosition == Vector2.zero && !InputAxisWrapper.LeftTouch)
            {
                Pointer.gameObject.SetActive(false);
                Joystick_Image.gameObject.SetActive(false);
            }
            else
            {
                if (!Joystick_Image.gameObject.activeSelf) { Joystick_Image.gameObject.SetActive(true); }
                if (!Pointer.gameObject.activeSelf) { Pointer.gameObject.SetActive(true); }
                // Places the knob inside the base image: Coordinates (0.5, 0) on an image 200 high
                // gives (50, 0).
                Pointer.anchoredPosition = Coordinates * Joystick_Image.rect.height / 2;

            }
        }
    }

    Vector2 GetJoystickOffset(PointerEventData eventData)
    {
        Vector2 cursor = new Vector2(eventData.position.x * _resolutionCorrection.x, eventData.position.y * _resolutionCorrection.y);
        Vector2 control = cursor - Touch_Position;
        // Only Movement offsets are clamped to the radius, and clamping keeps their direction.
        if (control.sqrMagnitude > radius * radius && ControllerType == _ControllerType.Movement)
		{
            control = control.normalized * radius;
		}
        // This method also stores the offset and pushes it to the axes itself, so the callers'
        // assignment of the return value repeats the same value.
        JoystickLocalPosition = control;

        UpdateAxis();
        return control;
    }
}
