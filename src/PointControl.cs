/*
 * Editor helper for one polygon corner. It sits under a PolygonControl and keeps a list of linked
 * neighbour corners. Even outside play mode, it snaps itself onto the parent's ground collider and
 * draws a gizmo cube with lines to its neighbours. Links are meant to be mutual: AddContact adds
 * only this side, while ClearContacts removes this point from every neighbour as well. Resizing or
 * regrounding a corner re-centres the parent polygon on its corners.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class PointControl : MonoBehaviour
{
    [SerializeField]
    public List<PointControl> contactPoints;

    public PolygonControl manager
    {
        get
        {
            if (transform.parent == null)
                return null;
            else
                return transform.parent.GetComponent<PolygonControl>();
        }
    }

    void Start()
    {
        // In edit mode only: if any neighbour fails to list this point back, the whole list on
        // this side is dropped, not just the one-way link.
        if (!Application.isPlaying && manager != null && contactPoints != null)
        {
            foreach (PointControl contact in contactPoints)
            {
                if (!contact.contactPoints.Contains(this))
                {
                    contactPoints.Clear();
                    return;
                }
            }
        }
    }

    void Update()
    {
        if (manager != null)
        {
            // Corners keep zero local rotation and a uniform scale equal to the parent's
            // gizmoSize. A size change re-grounds this point and re-centres the parent.
            transform.localEulerAngles = Vector3.zero;
            Vector3 s = Vector3.one * manager.gizmoSize;
            if (transform.localScale != s)
            {
                transform.localScale = s;
                UpdatePosition(true);
            }
        }
    }

    void OnDrawGizmos()
    {
        // Nothing is drawn once helpers are marked for destruction, or when the scene camera is
        // farther than the parent's maxDrawDistance.
        if (manager == null || contactPoints == null || (Game.active != null && Game.active.destroyHelpers) || Vector3.Distance(Camera.current.transform.position, transform.position) > manager.maxDrawDistance)
            return;

        Gizmos.color = manager.gizmoColor;
        Gizmos.DrawCube(transform.position, transform.localScale);

        foreach (PointControl contact in contactPoints)
        {
            if (contact != null)
                Gizmos.DrawLine(transform.position, contact.transform.position);
        }
    }

    void OnDestroy()
    {
        ClearContacts();
    }

    public void UpdatePosition(bool updateParentPosition)
    {
        if (manager != null && manager.groundCollider != null && manager.grounded)
        {
            RaycastHit hit;
            // The ray starts 10 units above the point and reaches 100 units, so ground from 10
            // above to 90 below the point is found.
            Ray ray = new Ray(transform.position + Vector3.up * 10f, Vector3.down);

            if (manager.groundCollider.Raycast(ray, out hit, 100f))
            {
                Vector3 v = transform.position;
                // Raising the point by half the gizmo size sets the cube's base on the ground.
                v.y = hit.point.y + manager.gizmoSize / 2;
                transform.position = v;
            }
        }

        if (manager != null && updateParentPosition)
            manager.UpdatePosition();
    }

    public void AddContact(PointControl point)
    {
        if (contactPoints == null)
            contactPoints = new List<PointControl>();

        // Duplicates are skipped. The neighbour must be linked back separately.
        if (!contactPoints.Contains(point))
            contactPoints.Add(point);
    }

    public void RemoveContact(PointControl point)
    {
        if (contactPoints == null)
            return;

        if (contactPoints.Contains(point))
            contactPoints.Remove(point);
    }

    public void ClearContacts()
    {
        if (contactPoints == null)
            return;

        // Removes this point from each neighbour's list before emptying its own, which keeps the
        // links two-way.
        foreach (PointControl contact in contactPoints)
            contact.RemoveContact(this);

        contactPoints.Clear();
    }
}
