/*
 * Positions scene helper markers, also in edit mode. Awake snaps the helper onto groundCollider,
 * or the active terrain, plus groundClearance. At play time Start sets visibility from Game flags,
 * drops it onto any collider below, and may destroy it. Subclasses extend it through OnAwake,
 * OnStart and OnUpdatePosition.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HelperObject : MonoBehaviour
{
	[Header("Base")]
	public int id;
	public int groupId;
	public bool showing;
	public bool destroying = true;
	public string groupName = string.Empty;
	public bool grounded = true;
	public float groundClearance;
	public Collider groundCollider;

	[HideInInspector]
	public Renderer[] renderers;

	/// <summary>
	/// Reports the first renderer's state; setting it applies to all child renderers.
	/// </summary>
	public bool visibility
	{
		get
		{
			return renderers[0].enabled;
		}
		set
		{
			foreach (Renderer re in renderers)
			{
				re.enabled = value;
			}
		}
	}

	void Awake()
	{
		renderers = GetComponentsInChildren<Renderer>();
		if (grounded && groundCollider == null && Terrain.activeTerrain != null)
		{
			groundCollider = Terrain.activeTerrain.GetComponent<Collider>();
		}
		UpdatePosition();
		if (Application.isPlaying)
		{
			OnAwake();
		}
	}

	void Start()
	{
		if (Application.isPlaying)
		{
			visibility = Game.active.showHelpers && showing;
			if (grounded)
			{
				DoGrounded();
			}
			OnStart();
		}
		if (Application.isPlaying && Game.active.destroyHelpers && destroying)
		{
			Destroy(gameObject);
		}
	}

	public void UpdatePosition()
	{
		if (grounded && groundCollider != null)
		{
			RaycastHit hitInfo;
			// The ray starts 100 units above and reaches 1000, testing only groundCollider.
			Ray ray = new Ray(transform.position + Vector3.up * 100f, Vector3.down);
			if (groundCollider.Raycast(ray, out hitInfo, 1000f))
			{
				Vector3 position = transform.position;
				position.y = hitInfo.point.y + groundClearance;
				transform.position = position;
			}
		}
		OnUpdatePosition();
	}

	/// <summary>
	/// Drops onto any collider from 1 above to 10 below, then levels the forward direction while
	/// keeping its heading.
	/// </summary>
	public void DoGrounded()
	{
		RaycastHit hitInfo;
		if (Physics.Linecast(transform.position + Vector3.up, transform.position + Vector3.down * 10f, out hitInfo))
		{
			transform.position = hitInfo.point;
			Vector3 forward = transform.forward;
			forward.y = 0f;
			forward.Normalize();
			transform.forward = forward;
		}
	}

	protected virtual void OnAwake() {}

	protected virtual void OnStart() {}

	protected virtual void OnUpdatePosition() {}
}
