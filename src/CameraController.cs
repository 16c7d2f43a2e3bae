/*
 * Runs a third-person orbit camera. LateUpdate turns the rig from mouse input, keeps it at a
 * height above the followed target, and places the camera behind the rig with a shake offset.
 * CameraShake supplies a random offset that fades out over its duration, and CameraRecoil supplies
 * a pitch angle that eases back to zero. Both are read every frame. Mouse sensitivity depends on
 * rotationMode and the active Settings.
 */
using UnityEngine;

[System.Serializable]
public class CameraShake
{
    /// <summary>
    /// Starts far in the past so that no shake runs before the first StartShake.
    /// </summary>
    public float lastShakeTime = -100f;

    float _intensity, _duration;

    public void StartShake(float intensity, float duration)
    {
        _intensity = intensity;
        _duration = duration;
        lastShakeTime = Time.time;
    }

    public Vector3 GetOffset()
    {
        float t = Time.time - lastShakeTime;
        if (t >= _duration)
        {
            return Vector3.zero;
        }
        // Strength falls off linearly: intensity 1 over 0.5 s is 0.5 after 0.25 s and zero from
        // then on.
        float k = _intensity * (1f - t / _duration);
        return new Vector3(Random.Range(-k, k), Random.Range(-k, k), 0f);
    }
}

[System.Serializable]
public class CameraRecoil
{
    public float returnSpeed = 10f;

    float _angle;

    public void AddRecoil(float amount)
    {
        _angle += amount;
    }

    public float GetAngle()
    {
        // Each call removes a frame-based fraction of the angle: returnSpeed 10 at 0.016 s cuts
        // about 16 percent, so it should be read once per frame.
        _angle = Mathf.Lerp(_angle, 0f, returnSpeed * Time.deltaTime);
        return _angle;
    }
}

public class CameraController : MonoBehaviour
{
    public static CameraController active;

    public static bool InViewArea(Transform target, float maxDistance)
    {
        if (active == null || target == null)
        {
            return false;
        }
        Vector3 p = active.cam.WorldToScreenPoint(target.position);
        // True only for points in front of the camera, closer than maxDistance in depth, and
        // inside the screen rectangle.
        return p.z > 0f && p.z < maxDistance && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
    }

    public Camera cam;
    public float cameraHeight = 3f;
    public float cameraDistance = 15f;
    public CameraShake shake = new CameraShake();
    public CameraRecoil recoil = new CameraRecoil();

    Transform _target;
    float _yaw, _pitch;

    public bool rotationLocked { get; set; }
    public RotationMode rotationMode { get; set; }

    public float cameraFOV
    {
        set { cam.fieldOfView = value; }
    }

    void Awake()
    {
        active = this;
        if (cam == null)
        {
            cam = GetComponentInChildren<Camera>();
        }
        ResetAngles();
    }

    void LateUpdate()
    {
        if (!rotationLocked)
        {
            float sens = GetSensitivity();
            _yaw += Input.GetAxis("Mouse X") * sens;
            // Pitch is clamped to ±80 degrees so the view cannot flip over the top.
            _pitch = Mathf.Clamp(_pitch - Input.GetAxis("Mouse Y") * sens, -80f, 80f);
            // Subtracting recoil from pitch tilts the view upward.
            transform.rotation = Quaternion.Euler(_pitch - recoil.GetAngle(), _yaw, 0f);
        }
        if (_target != null)
        {
            transform.position = _target.position + Vector3.up * cameraHeight;
        }
        cam.transform.rotation = transform.rotation;
        // The camera sits cameraDistance behind the rig along its forward axis, and the shake
        // offset is rotated into rig space.
        cam.transform.position = transform.position - transform.forward * cameraDistance + transform.rotation * shake.GetOffset();
    }

    float GetSensitivity()
    {
        if (Settings.active == null)
        {
            return 1f;
        }
        if (rotationMode == RotationMode.Zoom)
        {
            return Settings.active.zoomAimSens;
        }
        return rotationMode == RotationMode.Free ? Settings.active.freeLookSens : Settings.active.normalAimSens;
    }

    public void Follow(Transform target)
    {
        _target = target;
    }

    public void LookAt(Vector3 direction, float speed)
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), speed * Time.deltaTime);
    }

    public void ResetAngles()
    {
        Vector3 e = transform.eulerAngles;
        _yaw = e.y;
        // Euler x comes back in the range 0..360, so 350 becomes -10 to fit the pitch clamp.
        _pitch = e.x > 180f ? e.x - 360f : e.x;
    }

    public Vector3 GetDirection()
    {
        return VectorXZ.Normalized(transform.forward);
    }

    public Vector3 GetLookDirection(Vector3 inputDir)
    {
        if (inputDir == Vector3.zero)
        {
            return Vector3.zero;
        }
        // Input is rotated by camera yaw only, so pitch never tilts the movement direction.
        return VectorXZ.Normalized(Quaternion.Euler(0f, transform.eulerAngles.y, 0f) * inputDir);
    }
}
