/*
 * Holds a helicopter's shop stats, body parts, effects and flight state on top of the shared
 * Character base. It also manages the helicopter's health, armor, team membership, weapon and
 * visual effects. Awake fetches sibling components and fills health, and Start then reads Photon
 * instantiation data for name, skin and team. Dead and Respawn switch between the two life states:
 * Dead clears flight flags, speeds, reloading, colliders and effects before calling OnDead, and
 * Respawn moves to a spawn point and restores health and colliders before calling OnRespawn.
 * Effects are made through CreateEffect and released through DestroyEffect, which also nulls the
 * caller's reference.
 */
using System.Collections;
using UnityEngine;

public class BaseHeli : Character
{
    [Header("Shop")]
    public string id;
    public string heliName;
    public Sprite heliIcon;
    public int level;
    public int price;
    public int repairCost;
    public float speed;
    public int durability;
    public float bulletDamage;
    public float rocketDamage;

    [Header("Body")]
    public GameObject[] skins = new GameObject[0];
    public GameObject bodyDamaged;
    public Transform pilot;
    public Transform root;
    public Transform wing1, wing2;
    public Collider bodyCollider;
    public Rotor[] rotors = new Rotor[0];

    [Header("Effects")]
    public GameObject prefDust;
    public GameObject prefWingTrail, prefSmoke, prefBurner, prefDamage;

    [Header("Sounds")]
    public AudioClip auMotorStarting;
    public AudioClip auMotorRunning;

    [Header("Flight")]
    public float maxHealth = 100f;
    public float maxArmor = 100f;
    public float cameraHeigth = 3f;
    public float cameraDistance = 15f;
    public float inactionStartSpeed = 5f;
    public float turnSpeed = 90f;
    public SpeedController sch = new SpeedController();
    public SpeedController scv = new SpeedController();

    [HideInInspector] public new AudioSource audio;
    [HideInInspector] public Animator animator;
    [HideInInspector] public CharacterController controller;
    [HideInInspector] public Inventory inventory;
    [HideInInspector] public PlayerStats stats;
    [HideInInspector] public SpawnPoint spawnPoint;
    [HideInInspector] public ScreenObject scrObj;

    protected GameObject _dust, _wingTrail1, _wingTrail2;
    GameObject _burner, _smoke;
    Team _team;
    int _skinId;
    float _health, _armor, _reloadEndTime, _colliderEndTime;

    public bool isLocal { get; set; }
    /// <summary>
    /// A heli with no PhotonView counts as owned by this client.
    /// </summary>
    public bool isMine { get { return photonView == null || photonView.IsMine; } }
    public bool isNetwork { get { return !isLocal; } }
    public bool isDead { get { return !isAlive; } }
    public bool engineStarting { get; set; }
    public bool engineReady { get; set; }
    public bool cameraReady { get; set; }
    public bool isFreeViewing { get; set; }
    public bool zoomActive { get; set; }
    public bool isAutoMoving { get; set; }
    public WeaponHeli weapon { get; private set; }

    public Team team
    {
        get { return _team; }
        set
        {
            // Joining a new team first removes this heli from the old team's list. The Contains
            // check keeps the new list free of duplicates, and assigning null only leaves the old
            // team.
            _team?.players.Remove(this);
            _team = value;
            if (value != null && !value.players.Contains(this))
            {
                value.players.Add(this);
            }
        }
    }

    public int skinId
    {
        get { return _skinId; }
        set
        {
            // Clamped to a valid skins index, or 0 when there are no skins; for example, 5 with
            // three skins becomes 2.
            _skinId = Mathf.Clamp(value, 0, Mathf.Max(0, skins.Length - 1));
            UpdateBodyView();
        }
    }

    public float healthValue
    {
        get { return _health; }
        // Clamped to 0..maxHealth, so damage past zero and overheal are both cut off.
        set { _health = Mathf.Clamp(value, 0f, maxHealth); }
    }

    public float healthPercent
    {
        // Percent is relative to maxHealth: 30 health out of 60 reads as 50.
        get { return _health * 100f / maxHealth; }
        // Setting 25 percent with a maxHealth of 200 stores 50 health, which is then clamped by
        // healthValue.
        set { healthValue = value * maxHealth / 100f; }
    }

    public float armorValue
    {
        get { return _armor; }
        set { _armor = Mathf.Clamp(value, 0f, maxArmor); }
    }

    public float armorPercent
    {
        get { return _armor * 100f / maxArmor; }
    }

    public float height { get { return transform.position.y; } }
    public Vector3 bodyDirection { get { return transform.forward; } }
    public Vector3 bodyDirectionXZ { get { return VectorXZ.Normalized(transform.forward); } }
    /// <summary>
    /// Below 0.1 horizontal speed the direction is reported as zero instead of normalizing a
    /// near-zero velocity.
    /// </summary>
    public Vector3 moveDirectionXZ { get { return speedByController < 0.1f ? Vector3.zero : VectorXZ.Normalized(controller.velocity); } }
    public float speedByController { get { return VectorXZ.ToV2(controller.velocity).magnitude; } }
    public bool wingTrailCreated { get { return _wingTrail1 != null; } }

    protected override void Awake()
    {
        base.Awake();
        audio = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        controller = GetComponent<CharacterController>();
        if (root == null)
        {
            root = transform;
        }
        inventory = new Inventory(this);
        stats = new PlayerStats(this);
        // A shop speed of zero or less leaves the horizontal speed controller's own maxSpeed in
        // place.
        if (speed > 0f)
        {
            sch.maxSpeed = speed;
        }
        // Each instance starts at full health, while armor stays at zero until MakeFullArmor is
        // called.
        MakeFullHealth();
    }

    protected virtual void Start()
    {
        // When present, instantiation data carries the name at index 0, the skin at index 1 and
        // the team id at index 2. Otherwise the name comes from the Photon player's nickname.
        object[] data = photonView != null ? photonView.InstantiationData : null;
        playerName = data != null && data.Length > 0 ? (string)data[0] : player.NickName;
        // Skin and team are applied only when all three entries exist; otherwise the body is just
        // refreshed with the current skin.
        if (data != null && data.Length > 2)
        {
            skinId = (int)data[1];
            int teamId = (int)data[2];
            // Team mode uses the shared team object from NetworkGame so that teammates share one
            // players list. Other modes give each heli its own Team instance with that id.
            if (Game.gameMode == GameMode.Team)
            {
                NetworkGame.active.CreateTeam(teamId);
                team = NetworkGame.active.FindTeam(teamId);
            }
            else
            {
                team = new Team(teamId);
            }
        }
        else
        {
            UpdateBodyView();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Clearing team removes this heli from its team's players list before the object goes
        // away.
        team = null;
        DestroyEffect(ref _dust, 0f);
    }

    public virtual void OnStartGame() { }
    public virtual void OnEndGame() { }
    public virtual void OnDead() { }
    public virtual void OnRespawn() { }
    public virtual void OnItemReceived(Item item) { }
    public virtual void OnStartReloadWeapon() { }
    public virtual void OnBulletDamage(Bullet bullet, RaycastHit hit) { }

    public bool IsFriend(BaseHeli other)
    {
        // A heli is always its own friend; any other heli counts as a friend only if both have the
        // same non-null team.
        return other != null && (other == this || (team != null && other.team == team));
    }

    public void MakeFullHealth()
    {
        healthValue = maxHealth;
    }

    public void MakeFullArmor()
    {
        armorValue = maxArmor;
    }

    public void Dead()
    {
        // The guard makes repeated calls harmless, so OnDead fires only once until Respawn sets
        // isAlive again.
        if (isDead)
        {
            return;
        }
        isAlive = false;
        healthValue = 0f;
        armorValue = 0f;
        engineStarting = engineReady = cameraReady = false;
        isFreeViewing = zoomActive = isAutoMoving = false;
        sch.speed = scv.speed = 0f;
        foreach (Rotor r in rotors)
        {
            r.sc.speed = 0f;
        }
        CancelReloading();
        SetColliders(false);
        DestroyWingTrails();
        DestroyEffect(ref _dust, 0f);
        DestroyEffect(ref _burner, 0f);
        animator.SetBool("Start", value: false);
        audio.Stop();
        // Runs after isAlive is set false so the damaged body is shown; with health now zero, the
        // smoke check below creates smoke.
        UpdateBodyView();
        UpdateSmokeEffects();
        OnDead();
    }

    public void Respawn()
    {
        // When no spawn point has been assigned, one is found with SpawnPoint.ScanAndFind.
        SpawnPoint point = spawnPoint != null ? spawnPoint : SpawnPoint.ScanAndFind(1f);
        transform.position = point.transform.position;
        transform.rotation = point.transform.rotation;
        isAlive = true;
        MakeFullHealth();
        SetColliders(true);
        UpdateBodyView();
        // Full health puts the percent at 100, so this removes the smoke left from the death.
        UpdateSmokeEffects();
        OnRespawn();
    }

    void SetColliders(bool value)
    {
        if (controller != null)
        {
            controller.enabled = value;
        }
        if (bodyCollider != null)
        {
            bodyCollider.enabled = value;
        }
    }

    public void SelectWeapon(Weapon value)
    {
        if (weapon != null)
        {
            weapon.visibility = false;
        }
        // The as-cast leaves weapon null for any Weapon that is not a WeaponHeli, so nothing is
        // shown.
        weapon = value as WeaponHeli;
        if (weapon != null)
        {
            weapon.visibility = true;
        }
    }

    public void ReloadWeapon()
    {
        // A reload starts only when none is running, the magazine is not full and spare ammo
        // remains. This only sets the timer and does not refill the magazine.
        if (weapon != null && !IsReloading() && weapon.magazineAmmoCount < weapon.magazineSize && weapon.GetAmmoCount() > 0)
        {
            _reloadEndTime = Time.time + weapon.reloadTime;
            OnStartReloadWeapon();
        }
    }

    public void CancelReloading()
    {
        _reloadEndTime = 0f;
    }

    public bool IsReloading()
    {
        // Reloading depends only on time: a reloadTime of 2 started at time 10 stays true until
        // 12, and CancelReloading sets the end time to 0 so this reads false.
        return Time.time < _reloadEndTime;
    }

    public void UpdateBodyView()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            // Only the skin at _skinId is active, and every other skin is hidden.
            skins[i].SetActive(i == _skinId);
        }
        if (bodyDamaged != null)
        {
            bodyDamaged.SetActive(!isAlive);
        }
    }

    public void UpdateSmokeEffects()
    {
        // Smoke is created once when health drops below 50 percent and is removed at 50 or above.
        // Calls in between change nothing.
        bool smoking = healthPercent < 50f;
        if (smoking && _smoke == null)
        {
            _smoke = CreateEffect(prefSmoke, "smoke", root);
        }
        else if (!smoking && _smoke != null)
        {
            DestroyEffect(ref _smoke, 0f);
        }
    }

    public void CreateDamageEffect(DamageType type, Vector3 worldPoint, Vector3 worldNormal)
    {
        GameObject fx = CreateEffect(prefDamage, "damage_" + type, transform);
        fx.transform.position = worldPoint;
        Destroy(fx, 1f);
    }

    public void CreateBurner()
    {
        if (_burner == null)
        {
            _burner = CreateEffect(prefBurner, "burner", root);
        }
    }

    public void SetBurnerSpeed(float value)
    {
        if (_burner != null)
        {
            // A burner speed of 10 gives unit scale, and 5 halves it.
            _burner.transform.localScale = Vector3.one * value / 10f;
        }
    }

    public void PlaySound(AudioClip clip, bool loop = false)
    {
        audio.clip = clip;
        audio.loop = loop;
        audio.Play();
    }

    public GameObject CreateDust(Vector3 pos)
    {
        GameObject fx = CreateEffect(prefDust, "dust", null);
        fx.transform.position = pos;
        return fx;
    }

    public void CreateWingTrails()
    {
        // When a wing transform is missing, that trail attaches to root instead.
        _wingTrail1 = CreateEffect(prefWingTrail, "wingTrail1", wing1 != null ? wing1 : root);
        _wingTrail2 = CreateEffect(prefWingTrail, "wingTrail2", wing2 != null ? wing2 : root);
    }

    public void DestroyWingTrails()
    {
        DestroyEffect(ref _wingTrail1, 0.5f);
        DestroyEffect(ref _wingTrail2, 0.5f);
    }

    /// <summary>
    /// Taking the reference by ref lets this null the caller's field. A second call then does
    /// nothing, and checks such as wingTrailCreated read false.
    /// </summary>
    public void DestroyEffect(ref GameObject fx, float delay)
    {
        if (fx != null)
        {
            Destroy(fx, delay);
        }
        fx = null;
    }

    GameObject CreateEffect(GameObject prefab, string name, Transform parent)
    {
        // A missing prefab gives an empty GameObject with the same name, so callers always get an
        // object back.
        GameObject fx = prefab != null ? Instantiate(prefab) : new GameObject(name);
        fx.name = name;
        if (parent != null)
        {
            // Parented effects snap to their parent's origin, while unparented ones keep their
            // spawn position for the caller to set.
            fx.transform.SetParent(parent);
            fx.transform.localPosition = Vector3.zero;
        }
        return fx;
    }

    public void DisableCollider(float seconds)
    {
        if (bodyCollider != null)
        {
            bodyCollider.enabled = false;
            // Each call moves the shared deadline and starts another coroutine; because they all
            // read _colliderEndTime, every coroutine waits for the latest deadline.
            _colliderEndTime = Time.time + seconds;
            StartCoroutine(EnableCollider());
        }
    }

    IEnumerator EnableCollider()
    {
        while (Time.time < _colliderEndTime)
        {
            yield return null;
        }
        // The collider is restored only if the heli is still alive, so one that died in the
        // meantime keeps it off.
        bodyCollider.enabled = isAlive;
    }

    public float DistanceToCameraRoot()
    {
        // Distance is measured to the camera controller's pivot, not to the offset camera.
        return Distance(CameraController.active.transform.position);
    }

    public void TurnBody(Vector3 lookDirection, float turnSpeed, bool nearGround)
    {
        Vector3 dir = VectorXZ.Normalized(lookDirection);
        // Turning is skipped for a zero look direction. It is also skipped near the ground when
        // horizontal speed is under 1 and the vertical controller is not moving.
        if (dir == Vector3.zero || (nearGround && speedByController < 1f && !scv.isMoving))
        {
            return;
        }
        // Rotation per frame is capped at turnSpeed times the smoothed frame time. At 90 degrees
        // per second and 0.02 s, that allows 1.8 degrees, so a 30-degree gap takes many frames.
        float step = turnSpeed * Time.smoothDeltaTime;
        transform.Rotate(Vector3.up, Mathf.Clamp(Vector3.SignedAngle(bodyDirectionXZ, dir, Vector3.up), -step, step));
    }
}
