/*
 * On-screen movement stick: dragging the knob within its parent area turns its offset from rest
 * into Speed, Horizontal and Vertical axis values on InputManager's keys. An auto-run mode pins
 * the knob fully forward. Start derives the travel range from a "runIcon" child of the area, so
 * the area needs "runIcon" and "runArrow" children. Auto-run state lives in InputManager's
 * AutoMoving flag rather than here, so anything that clears that flag also ends it, and drags are
 * ignored while it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Joystick : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
    /// <summary>
    /// Set in Awake, so with several joysticks the last one awakened is kept.
    /// </summary>
    public static Joystick active;

    [HideInInspector]
    public Image image;

    [HideInInspector]
    public Image runIcon, runArrow;
    public Color autoRunColor;

    public Text info;

    float _speed;
    public float speed
    {
        get { return _speed; }
    }

    float _maxMovementRange, _minMovementRange;
    Vector3 _direction;
    public Vector3 direction
    {
        get { return _direction; }
    }

    Vector3 _startPosition;
    Image _areaImage;

    RectTransform _areaRect;

    public bool visibility
    {
        get { return transform.parent.gameObject.activeInHierarchy; }
        set { transform.parent.gameObject.SetActive(value); }
    }

    public bool autoMoving
    {
        get { return InputManager.GetKeyActive(Key.AutoMoving); }
        set { InputManager.GetKey(Key.AutoMoving).SetActive(value); }
    }

    void Awake()
    {
        active = this;
    }

    void Start()
    {
        _startPosition = transform.position;
        _areaRect = transform.parent.GetComponent<RectTransform>();
        _areaImage = _areaRect.GetComponent<Image>();
        image = GetComponent<Image>();
        runIcon = _areaRect.Find("runIcon").GetComponent<Image>();
        runArrow = _areaRect.Find("runArrow").GetComponent<Image>();
        // Full speed is reached at half the distance from knob to run icon, and offsets under one
        // eighth of that count as no input. For example, 200 px to the icon gives a 100 px range
        // and a 12.5 px dead zone.
        _maxMovementRange = Vector3.Distance(transform.position, runIcon.transform.position) / 2;
        _minMovementRange = _maxMovementRange / 8;
        ShowAutoRun(false);
    }

    /// <summary>
    /// Example: a knob 50 px right of rest with a 100 px range yields speed 0.5, Horizontal 1 and
    /// Vertical 0. At 10 px it yields zero for all three. Screen-space y feeds Vertical.
    /// </summary>
    void UpdateVirtualAxes(Vector3 value)
    {
        _direction = value - _startPosition;
        if (_direction.magnitude > _minMovementRange)
        {
            _speed = _direction.magnitude / _maxMovementRange;
            _direction.Normalize();
        }
        else
        {
            _speed = 0f;
            _direction = Vector3.zero;
        }

        InputManager.GetKey(Key.Speed).SetAxis(_speed);
        InputManager.GetKey(Key.Horizontal).SetAxis(_direction.x);
        InputManager.GetKey(Key.Vertical).SetAxis(_direction.y);
    }

    public void OnDrag(PointerEventData data)
    {
        if (autoMoving)
            return;

        Vector3 v = Vector3.zero;
        v.x = data.position.x - _startPosition.x;
        v.y = data.position.y - _startPosition.y;
        v.z = 0f;

        // Clamping keeps speed at most 1. Because z was zeroed, the knob keeps its resting depth.
        transform.position = Vector3.ClampMagnitude(v, _maxMovementRange) + _startPosition;

        // Drags push axes only on mobile. On other platforms the knob moves but the input values
        // come from elsewhere.
        if (App.isMobilePlatform)
            UpdateVirtualAxes(transform.position);
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Touching the stick cancels auto-run and shows the run icons in white.
        autoMoving = false;
        ShowAutoRun(true);
        SetAutoRunColor(Color.white);
    }

    public void OnPointerUp(PointerEventData data)
    {
        // While auto-run is on, release leaves the knob pinned forward and the icons shown.
        if (!autoMoving)
        {
            ShowAutoRun(false);
            transform.position = _startPosition;
        }

        if (App.isMobilePlatform && !autoMoving)
            UpdateVirtualAxes(transform.position);
    }

    public void ShowAutoRun(bool value)
    {
        runIcon.enabled = value;
        runArrow.enabled = value;
    }

    public void SetAutoRunColor(Color color)
    {
        runIcon.color = color;
        runArrow.color = color;
        image.color = color;
        _areaImage.color = color;
    }

    public void AutoRunStart()
    {
        autoMoving = true;
        ShowAutoRun(true);
        SetAutoRunColor(autoRunColor);

        // Placing the knob a full range straight up gives speed 1, Vertical 1 and Horizontal 0.
        // Unlike drags, this writes the axes on every platform.
        transform.position = _startPosition + Vector3.up * _maxMovementRange;
        UpdateVirtualAxes(transform.position);
    }

    public void AutoRunStop()
    {
        autoMoving = false;
        ShowAutoRun(false);
        SetAutoRunColor(Color.white);

        // Returning the knob to rest writes zero to all three axes.
        transform.position = _startPosition;
        UpdateVirtualAxes(transform.position);
    }
}
