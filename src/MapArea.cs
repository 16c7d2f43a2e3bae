/*
 * Defines the playable map as a square of side mapSize centered on this object, reaching from its
 * height up to maxHeigth above it. On Start it passes the size and image to the big and mini map
 * UIs, and it can clamp any transform into that box.
 */
using UnityEngine;

public class MapArea : MonoBehaviour
{
    public static MapArea active;

    public float mapSize = 2000f;
    public float maxHeigth = 300f;
    public Texture mapImage;

    void Awake()
    {
        active = this;
    }

    void Start()
    {
        if (UIMapBig.active != null)
        {
            UIMapBig.active.Setup(mapSize, mapImage);
        }
        if (UIMapMini.active != null)
        {
            UIMapMini.active.Setup(mapSize, mapImage);
        }
    }

    public void ClampPosition(Transform t)
    {
        // With a size of 2000, x and z are limited to 1000 either side of the center.
        float half = mapSize * 0.5f;
        Vector3 c = transform.position;
        Vector3 p = t.position;
        p.x = Mathf.Clamp(p.x, c.x - half, c.x + half);
        p.z = Mathf.Clamp(p.z, c.z - half, c.z + half);
        p.y = Mathf.Clamp(p.y, c.y, c.y + maxHeigth);
        t.position = p;
    }
}
