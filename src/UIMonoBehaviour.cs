/*
 * Base for UI behaviours. Initialize caches the Canvas, Graphic and RectTransform, falling back to
 * the root's Canvas when the object has none. The visibility property combines the GameObject's
 * active state with the canvas state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMonoBehaviour : MonoBehaviour
{
    [HideInInspector] public Canvas canvas;
    [HideInInspector] public Graphic graphic;
    [HideInInspector] public RectTransform rectTransform;

    public bool visibility
    {
        // Being visible needs both an active object and an enabled canvas, but the setter only
        // toggles the object and leaves canvas.enabled unchanged.
        get { return gameObject.activeSelf && canvas.enabled; }
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// The subclasses shown call this first in Awake, before they touch canvas or graphic.
    /// </summary>
    public void Initialize()
    {
        canvas = GetComponent<Canvas>();
        graphic = GetComponent<Graphic>();
        rectTransform = GetComponent<RectTransform>();

        if (canvas == null)
            canvas = transform.root.GetComponent<Canvas>();
    }
}
