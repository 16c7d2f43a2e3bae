/*
 * Spins a rotor whose speed comes from its SpeedController. Optional child wings named wing1 to
 * wingN tilt with speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rotor : MonoBehaviour
{
	public int turnDirection;
	public SpeedController sc;
	public float maxWingAngle;
	[HideInInspector]
	public new Renderer renderer;
	[HideInInspector]
	public List<Transform> wings;

	void Awake()
	{
		renderer = GetComponent<Renderer>();
		wings = new List<Transform>();
		// Wings are looked up by name, wing1 to wingN, where N is the child count.
		for (int i = 1; i <= transform.childCount; i++)
		{
			wings.Add(transform.Find("wing" + i));
		}
		sc.acceleration = 200f;
		sc.deceleration = 200f;
		// Max speed depends on wing count: 1500 with none, 2000 below 4, otherwise 1000.
		if (wings.Count < 1)
		{
			sc.maxSpeed = 1500f;
		}
		else if (wings.Count < 4)
		{
			sc.maxSpeed = 2000f;
		}
		else
		{
			sc.maxSpeed = 1000f;
		}
	}

	void Start()
	{
		SetWingsAngle(-maxWingAngle);
	}

	public void ShowWings(bool show)
	{
		if (wings.Count < 1)
		{
			renderer.enabled = show;
		}
		else
		{
			foreach (Transform i in wings)
			{
				i.GetComponent<Renderer>().enabled = show;
			}
		}
	}

	public void SetWingsAngle(float angle)
	{
		foreach (Transform i in wings)
		{
			Vector3 v = i.localEulerAngles;
			v.x = angle;
			i.localEulerAngles = v;
		}
	}

	public void Turn()
	{
		sc.Acceleration();
		transform.Rotate(Vector3.down, Time.smoothDeltaTime * sc.speed * turnDirection);
		if (wings.Count > 0)
		{
			// Pitch runs linearly from -maxWingAngle at rest to +maxWingAngle at max speed; angle
			// 10 at half speed gives 0.
			SetWingsAngle(-maxWingAngle + sc.speed * maxWingAngle * 2 / sc.maxSpeed);
		}
	}
}
