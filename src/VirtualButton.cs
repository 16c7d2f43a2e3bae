/*
 * On-screen button bound to one InputManager VirtualKey. On mobile, pointer events and a per-frame
 * step drive that key's status and axis, so gameplay reads touches the same way as keys. It also
 * tints its graphic while pressed and can play a sound on release. InputManager.Initialize must
 * have run before this Awake, because binding fetches the key from its table. mustClick limits the
 * release to a full click on the button, and mustExit makes leaving the button cancel the press.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VirtualButton : UIMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IPointerExitHandler
{
    public Key key;

    public bool mustClick;
    public bool mustExit;
    public bool playSound;

    // Resources
    public AudioClip sound;
    public Color pressColor;
    public Sprite[] icons;

    [HideInInspector]
    public Image image, icon;

    [HideInInspector]
    public Text text;

    [HideInInspector]
    public AudioSource audio;

    [HideInInspector]
    public Object obj;

    [HideInInspector]
    public VirtualKey data;

    void Awake()
    {
        Initialize();
        // Binding sets the key's button field back to this, so InputManager.GetKeyButton finds it.
        // A later binding to the same key takes that link over, while both buttons still share the
        // one state.
        DefineKey(key);

        audio = GetComponent<AudioSource>();
        image = transform.GetComponent<Image>();

        if (graphic != null)
            _defaultcolor = graphic.color;

        if (audio != null)
            audio.spatialBlend = 0f;

        if (transform.Find("icon") != null)
            icon = transform.Find("icon").GetComponent<Image>();

        if (transform.Find("text") != null)
            text = transform.Find("text").GetComponent<Text>();
    }

    void LateUpdate()
    {
        if (App.isMobilePlatform)
        {
            // Down turns into Press on the next LateUpdate. While held, the axis climbs by
            // sensitivity times frame time, so at InputManager's sensitivity of 1 it reaches its
            // clamp of 1 after one second. Up is cleared to None with a zero axis.
            if (data.status == KeyStatus.Down)
                data.SetStatus(KeyStatus.Press);
            else if (data.status == KeyStatus.Press)
                data.UpdateAxis(1);
            else if (data.status == KeyStatus.Up)
            {
                data.ResetAxis();
                data.SetStatus(KeyStatus.None);
            }
        }
    }

    Color _defaultcolor;
    public void OnPointerDown(PointerEventData eventData)
    {
        // Color.clear acts as "no press tint".
        if (graphic != null && pressColor != Color.clear)
            graphic.color = pressColor;

        if (App.isMobilePlatform)
        {
            data.ResetAxis();
            data.SetStatus(KeyStatus.Down);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (graphic != null)
            graphic.color = _defaultcolor;

        if (App.isMobilePlatform)
        {
            // With mustClick, the release waits for OnPointerClick instead.
            if (!mustClick)
            {
                data.SetStatus(KeyStatus.Up);
                if (playSound)
                    PlaySound();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (App.isMobilePlatform)
        {
            // Leaving the button drops it straight to None without an Up, so no sound plays.
            if (mustExit)
                data.Reset();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (App.isMobilePlatform)
        {
            if (mustClick)
            {
                data.SetStatus(KeyStatus.Up);
                if (playSound)
                    PlaySound();
            }
        }
    }

    public bool HoverTest(Vector3 point)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, point);
    }

    public void DefineKey(Key key)
    {
        this.key = key;
        data = InputManager.GetKey(key);
        data.button = this;
    }

    public void SetText(object value)
    {
        text.text = value.ToString();
    }

    public void SetText(string objName, string value)
    {
        transform.Find(objName).GetComponent<Text>().text = value;
    }

    public void SetColor(Color color)
    {
        _defaultcolor = color;
        graphic.color = color;
    }

    public void SetColor(string objName, Color value)
    {
        transform.Find(objName).GetComponent<Graphic>().color = value;
    }

    public void SetIcon(int index)
    {
        // Falls back to the button's own image when there is no icon child.
        if (icon != null)
            icon.sprite = icons[index];
        else
            image.sprite = icons[index];
    }

    public void SetIcon(Sprite sprite)
    {
        // Hides the icon when given null. This requires the "icon" child.
        icon.sprite = sprite;
        icon.enabled = sprite != null;
    }

    public void PlaySound()
    {
        // A clip that is already playing is not interrupted, and the request is dropped.
        if (audio != null && sound != null && !audio.isPlaying)
        {
            audio.clip = sound;
            audio.loop = false;
            audio.Play();
        }
    }
}
