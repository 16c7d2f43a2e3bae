/*
 * Controls one helicopter in a match, both the local player's own aircraft and the remote copies
 * of other players. Start decides whether this copy is local. Offline it always is; online it is
 * when its playerId matches the local Photon user and no local heli is set yet. UI wiring then
 * waits in a coroutine until the UI is ready. Each frame the local heli starts up in stages: the
 * rotors spin up, the engine becomes ready, the camera swings forward, and only then do input and
 * movement run. Damage travels by RPC: CmdApplyDamage runs on the owning player, who broadcasts
 * CmdWriteKill on death.
 */
using Photon.Pun;
using UnityEngine;

public class Heli : BaseHeli
{
	/// <summary>
	/// Holds the local player's heli; messages and remote engine start compare against it.
	/// </summary>
	public static Heli active;

	/// <summary>
	/// Throttles GetNearbyItems to one scan per 0.2 s via IsFull.
	/// </summary>
	private Timer _findItem;

	/// <summary>
	/// Set by Move while there is horizontal input; DoEvents reads it to decide whether vertical
	/// speed decays.
	/// </summary>
	private bool _isMoving;

	private bool _grounded;

	/// <summary>
	/// Refreshed by DetectGrounded at most every 0.25 s; its distance is shifted so it is measured
	/// from position, not from the ray start.
	/// </summary>
	private RaycastHit _groundHit;

	private Timer _timeCollision;

	/// <summary>
	/// Movement direction frozen when free viewing begins, so the heli keeps its course while the
	/// camera turns freely.
	/// </summary>
	private Vector3 _freeViewDirection;

	/// <summary>
	/// Camera direction captured when free viewing begins; the heli keeps facing it, and the camera
	/// is lerped back to it afterwards.
	/// </summary>
	private Vector3 _lastCameraDirection;

	protected override void Start()
	{
		base.Start();
		// Without an active Game nothing is configured and the UI coroutine never starts.
		if (Game.active == null)
		{
			return;
		}
		// Offline the heli is always the local player, alone on team 0 and shown in green.
		if (!Game.isOnline)
		{
			active = this;
			isLocal = true;
			skinId = Game.heliSkinId;
			team = new Team(0);
			team.color = Color.green;
			spawnPoint = SpawnPoint.ScanAndFind(1f);
			// Training mode starts the heli at half health.
			if (Game.gameMode == GameMode.Training)
			{
				healthPercent = 50f;
			}
		}
		else if (active == null && playerId == PhotonNetwork.LocalPlayer.UserId)
		{
			// Online, only the first heli whose playerId matches the local user claims active.
			active = this;
			isLocal = true;
		}
		// The local engine sound is quiet and non-spatial, so it stays constant. Remote engines
		// are full-volume 3D sounds that fade with distance.
		if (isLocal)
		{
			audio.volume = 0.1f;
			audio.spatialBlend = 0f;
		}
		else
		{
			audio.volume = 1f;
			audio.spatialBlend = 1f;
		}
		StartCoroutine(CheckUIReady());
	}

	private System.Collections.IEnumerator CheckUIReady()
	{
		// Polls once per frame until the game UI reports ready.
		while (!Game.isUIReady)
		{
			yield return null;
		}
		if (isLocal)
		{
			LoadingGame.Close();
			UIMapBig.active.CreatePlayer(this, team.color);
			UIMapMini.active.CreatePlayer(this, team.color);
			CameraController.active.cameraHeight = cameraHeigth;
			CameraController.active.cameraDistance = cameraDistance;
			CameraController.active.Follow(transform);
			if (Game.gameMode == GameMode.Team)
			{
				InputManager.GetKeyButton(Key.Map).transform.Find("compass").GetComponent<UnityEngine.UI.Graphic>().color = team.color;
			}
		}
		// When this heli is friendly to the local one, markers are added to both maps and the
		// screen for every network player on the local team.
		if (active != null && active.IsFriend(this))
		{
			foreach (BaseHeli player in active.team.players)
			{
				if (player.isNetwork)
				{
					UIMapBig.active.CreatePlayer(player, player.team.color);
					UIMapMini.active.CreatePlayer(player, player.team.color);
					player.scrObj = UIScreen.active.CreateObject(player.transform, 6f, player.playerName, player.team.color, true, true, false);
				}
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Marker removal is skipped when no game is active.
		if (Game.active != null)
		{
			UIMapBig.active.RemovePlayer(this);
			UIMapMini.active.RemovePlayer(this);
			UIScreen.active.RemoveObject(transform);
		}
	}

	/// <summary>
	/// Also run by OnRespawn. The aim stays hidden until Update sees the engine ready.
	/// </summary>
	public override void OnStartGame()
	{
		StartEngine();
		ZoomActive(value: false);
		UIAim.active.Hide();
		UIMedic.active.UpdateUI();
		UIWeapons.active.UpdateUI();
		UIArmor.active.percent = armorPercent;
		UIHealth.active.percent = healthPercent;
		MenuGame.active.uiStart.enabled = false;
		// The build panel is set up only when build objects exist and the panel is not already
		// shown.
		if (BuildObject.objects.Count > 0 && !UIBuilds.active.visibility)
		{
			UIBuilds.active.Setup();
		}
	}

	public override void OnEndGame()
	{
		// Deathmatch marks only survivors as winners. Team mode wins while the team still has
		// alive builds and otherwise ranks 2nd. Other modes leave the rank unchanged.
		if (Game.gameMode == GameMode.Deathmatch)
		{
			if (isAlive)
			{
				stats.rank = 1;
				stats.isWin = true;
			}
		}
		else if (Game.gameMode == GameMode.Team)
		{
			if (team.GetAliveBuildCount() > 0)
			{
				stats.rank = 1;
				stats.isWin = true;
			}
			else
			{
				stats.rank = 2;
			}
		}
		Joystick.active.AutoRunStop();
		MenuGame.active.ShowEndGame(3f);
	}

	public override void OnDead()
	{
		// Stats are written only by the owning copy. If GetAliveCount returns 3, this heli is
		// ranked 4th.
		if (isMine)
		{
			stats.deaths++;
			if (Game.gameMode == GameMode.Deathmatch)
			{
				stats.rank = Character.GetAliveCount() + 1;
			}
			if (Game.active.lootCrateActive)
			{
				// The master client spawns the crate through CmdCreateCrate at this heli's
				// position.
				photonView.RPC("CmdCreateCrate", RpcTarget.MasterClient);
			}
		}
		// Everything below updates only the local player's UI and camera.
		if (!isLocal)
		{
			return;
		}
		ZoomActive(value: false);
		UIAim.active.Hide();
		UIMapBig.active.Close();
		UIHealth.active.StopAnimation();
		UILoading.active.CancelLoading();
		UIHealth.active.percent = 0f;
		Joystick.active.AutoRunStop();
		CameraController.active.Follow(root);
		CameraController.active.shake.StartShake(0.8f, 0.6f);
		// If the end-game menu is already visible, the in-game UI is switched off.
		if (MenuEndGame.active.visibility)
		{
			MenuGame.active.uiGame.enabled = false;
		}
		if (Game.gameMode == GameMode.Deathmatch)
		{
			MenuGame.active.ShowEndGame(3f);
		}
		if (Game.active.respawnActive)
		{
			// After a 10-second timer, the loading callback calls Respawn.
			UILoading.active.StartLoading(10f, "Respawning", LoadingAction.Timer, delegate
			{
				Respawn();
			});
		}
	}

	public override void OnRespawn()
	{
		// Restarts the staged engine startup and leaves free view. Online, other clients run
		// CmdRespawn so their copies respawn too.
		if (isLocal)
		{
			OnStartGame();
			UIAim.active.Show();
			isFreeViewing = false;
			CameraController.active.rotationLocked = false;
			CameraController.active.Follow(transform);
			if (Game.isOnline)
			{
				photonView.RPC("CmdRespawn", RpcTarget.Others);
			}
		}
	}

	public override void OnItemReceived(Item item)
	{
		if (item is Armor)
		{
			// ApplyIncrease receives the current value and the missing amount; armor at 30
			// animates a +70 rise before being set to full.
			UIArmor.active.ApplyIncrease(armorPercent, 100f - armorPercent);
			MakeFullArmor();
		}
		else if (item is Medic)
		{
			UIMedic.active.MedicAdded();
		}
		else if (item is Ammo)
		{
			// Ammo triggers a reload only when the current magazine is empty.
			if (weapon != null && weapon.magazineAmmoCount < 1)
			{
				ReloadWeapon();
			}
			UIWeapons.active.UpdateUI();
		}
		else if (item is Weapon)
		{
			// This local shadows the equipped weapon field; this.weapon below still means the
			// equipped one.
			Weapon weapon = item as Weapon;
			weapon.Mount(Pivot.Wing);
			if (weapon.type == WeaponType.Gun)
			{
				weapon.damageRate = bulletDamage;
			}
			else if (weapon.type == WeaponType.RocketLauncher)
			{
				weapon.damageRate = rocketDamage;
			}
			// A new weapon is selected only when none is equipped; otherwise it is hidden and only
			// listed.
			if (this.weapon == null)
			{
				UIWeapons.active.SelectWeapon(weapon);
			}
			else
			{
				weapon.visibility = false;
				UIWeapons.active.UpdateUI();
			}
		}
		else if (item is Crate)
		{
			// A crate counts toward stats and restores both armor and health to full.
			stats.crates++;
			UIArmor.active.ApplyIncrease(armorPercent, 100f - armorPercent);
			MakeFullArmor();
			UIHealth.active.ApplyIncrease(healthPercent, 100f - healthPercent);
			MakeFullHealth();
		}
		UITakeUp.active.Show(item);
	}

	public override void OnStartReloadWeapon()
	{
		// The reload lasts weapon.reloadTime; LoadingCallback performs the actual reload once the
		// timer ends uncancelled.
		UILoading.active.StartLoading(weapon.reloadTime, string.Empty, (weapon.type == WeaponType.Gun) ? LoadingAction.ReloadGun : LoadingAction.ReloadRocket, LoadingCallback);
	}

	public override void OnBulletDamage(Bullet bullet, RaycastHit hit)
	{
		Heli heli = bullet.owner as Heli;
		bool isFriend = IsFriend(heli);
		DamageType damageType = bullet.GetDamageType();
		float damageRate = bullet.GetDamageRate();
		// Durability is a percentage reduction: rate 40 at durability 25 gives 40 - 25*40/100 =
		// 30.
		damageRate -= durability * damageRate / 100f;
		// Friendly fire does nothing. Otherwise the RPC goes to this heli's player with hit data
		// in local space, which CmdApplyDamage transforms back.
		if (!isFriend)
		{
			photonView.RPC("CmdApplyDamage", player, heli.viewId, damageRate, damageType, transform.InverseTransformPoint(hit.point), transform.InverseTransformPoint(hit.normal));
			heli.stats.hits++;
			UIHit.active.Show(damageRate);
		}
	}

	private void LoadingCallback(LoadingStatus status, LoadingAction action)
	{
		// A cancelled timer has no effect; for example, firing cancels a repair.
		if (status == LoadingStatus.Cancel)
		{
			return;
		}
		if (action == LoadingAction.Repair)
		{
			// A repair consumes one medic and adds 20 health percent, e.g. 70 becomes 90.
			inventory.RemoveMedic(1);
			UIMedic.active.UpdateUI();
			UIHealth.active.ApplyIncrease(healthPercent, 20f);
			healthPercent += 20f;
		}
		else if (action == LoadingAction.ReloadGun || action == LoadingAction.ReloadRocket)
		{
			// Reload is skipped if the weapon is gone by the time the timer finishes.
			if (weapon != null)
			{
				weapon.Reload();
				UIWeapons.active.UpdateUI();
			}
		}
	}

	private void StartEngine()
	{
		// Setting engineStarting makes Update spin the rotors until the engine is ready.
		engineStarting = true;
		CreateBurner();
		SetBurnerSpeed(10f);
		if (!audio.isPlaying)
		{
			PlaySound(auMotorStarting);
		}
	}

	private void GetNearbyItems()
	{
		foreach (Item item in Item.items)
		{
			// Only active, unowned, unrequested items within 8 units of root are considered.
			if (item == null || !item.active || item.owner != null || item.isRequested || item.Distance(root) >= 8f)
			{
				continue;
			}
			if (inventory.ItemIsReceivable(item))
			{
				inventory.RequestItem(item);
				// At most one item is requested per scan.
				break;
			}
			// For an item that cannot be received, its full message is shown only when no other
			// message is on screen.
			if (item.fullMessage != string.Empty && UIMessage.active.lastMessage == null)
			{
				UIMessage.active.Show(item.fullMessage, Color.red);
			}
		}
	}

	private void UpdateNetwork()
	{
		float distance = DistanceToCameraRoot();
		// The remote copy's controller runs only within 50 units of the camera root.
		controller.enabled = distance < 50f;
		// A remote copy starts its engine loop once the local heli's engine is starting.
		if (!engineStarting && active != null && active.engineStarting)
		{
			engineStarting = true;
			PlaySound(auMotorRunning, loop: true);
		}
		// Rotors are animated only within 500 units.
		if (engineStarting && distance < 500f)
		{
			foreach (Rotor rotor in rotors)
			{
				rotor.Turn();
			}
		}
	}

	private void ApplyZoneDamage()
	{
		// The zone damage rate is per second; at 5 and 60 fps, health drops about 0.083 per frame.
		healthValue -= Time.deltaTime * NetworkZone.active.activeZone.damageRate;
		if (isLocal)
		{
			UIHealth.active.percent = healthPercent;
			UIDamage.active.ShowZoneDamage();
		}
		// Death by zone is announced to every client through CmdWriteZoneDead.
		if (healthValue <= 0f)
		{
			Dead();
			photonView.RPC("CmdWriteZoneDead", RpcTarget.All);
		}
	}

	private void Update()
	{
		if (Game.active == null || !Game.isUIReady)
		{
			return;
		}
		if (scrObj != null)
		{
			scrObj.UpdateUI(isAlive, healthPercent);
			scrObj.UpdatePosition();
		}
		if (App.isConsolePlatform && !MenuGame.active.visibility && !MenuEndGame.active.visibility && Input.GetKeyUp(KeyCode.L))
		{
			MenuGame.active.ShowMenu();
		}
		if (isAlive)
		{
			UpdateSmokeEffects();
		}
		// Zone damage applies only on the owning copy, while alive, before the game completes,
		// once the zone has started and while outside it.
		if (isAlive && isMine && Game.active.applyZoneDamage && !NetworkGame.active.isGameCompleted && NetworkZone.active != null && NetworkZone.active.isStarted && NetworkZone.active.OutOfZone(position))
		{
			ApplyZoneDamage();
		}
		if (isNetwork)
		{
			if (isAlive)
			{
				UpdateNetwork();
			}
		}
		else if (!isDead)
		{
			if (_findItem.IsFull(0.2f))
			{
				GetNearbyItems();
			}
			// The engine counts as ready once the first rotor passes 80% of its max speed, e.g.
			// above 1600 of 2000. The return defers the camera step and movement to later frames.
			if (engineStarting && !engineReady && rotors[0].sc.speed > rotors[0].sc.maxSpeed * 0.8f)
			{
				engineReady = true;
				SetBurnerSpeed(5f);
				animator.SetBool("Start", value: true);
				PlaySound(auMotorRunning, loop: true);
				UIAim.active.Show();
				MenuGame.active.uiGame.enabled = true;
				return;
			}
			if (engineStarting)
			{
				DetectGrounded();
				foreach (Rotor rotor in rotors)
				{
					rotor.Turn();
				}
			}
			// Rotation stays locked while the camera turns toward the heli's forward; control is
			// released within 5 degrees.
			if (!cameraReady && engineReady)
			{
				CameraController.active.rotationLocked = true;
				CameraController.active.LookAt(transform.forward, 5f);
				if (Vector3.Angle(transform.forward, CameraController.active.transform.forward) < 5f)
				{
					cameraReady = true;
					CameraController.active.rotationLocked = false;
					CameraController.active.ResetAngles();
				}
			}
			if (engineReady && cameraReady)
			{
				DoEvents();
				Move();
				// After moving, the position is clamped into the map area.
				MapArea.active.ClampPosition(transform);
			}
		}
	}

	private void DetectGrounded()
	{
		if (_timeCollision.IsFull(0.25f))
		{
			RaycastHit hitInfo;
			// The line starts 1 unit above position and runs 10 units down, which is why 1 is
			// subtracted from the hit distance.
			Vector3 start = position + Vector3.up;
			Vector3 end = start + Vector3.down * 10f;
			_grounded = Physics.Linecast(start, end, out hitInfo, 2560);
			if (_grounded)
			{
				_groundHit = hitInfo;
				_groundHit.distance -= 1f;
			}
		}
		// Dust appears when the ground is within 7 units and the first rotor is above 30% of max
		// speed; otherwise it is handed to DestroyEffect.
		if (_grounded && _groundHit.distance < 7f && rotors[0].sc.speed > rotors[0].sc.maxSpeed * 0.3f)
		{
			Vector3 dustPosition = position;
			dustPosition.y = _groundHit.point.y;
			if (_dust == null)
			{
				_dust = CreateDust(dustPosition);
			}
			else
			{
				_dust.transform.position = dustPosition;
			}
		}
		else if (_dust != null)
		{
			DestroyEffect(ref _dust, 3f);
		}
	}

	private void Fire()
	{
		// Checks run in order: free view, reloading, no ammo at all (click sound), empty magazine
		// (reload), then weapon not ready.
		if (isFreeViewing)
		{
			return;
		}
		if (IsReloading())
		{
			return;
		}
		if (weapon.GetTotalAmmoCount() < 1)
		{
			InputManager.GetKeyButton(Key.Fire1).PlaySound();
			return;
		}
		if (weapon.magazineAmmoCount < 1)
		{
			ReloadWeapon();
			return;
		}
		if (!weapon.IsReady())
		{
			return;
		}
		DisableCollider(0.1f);
		Ray ray = UIAim.active.GetRay();
		float recoil = 0f;
		float spread = (weapon.type == WeaponType.Gun) ? 0.4f : 1.5f;
		// The aim ray reaches 1500 units; with no hit, the target is the point at that distance.
		Physics.Raycast(ray, out var hitInfo, 1500f, 19456);
		Vector3 target = (hitInfo.collider != null) ? hitInfo.point : ray.GetPoint(1500f);
		// For multi fire, the two targets sit spread units left and right of the aim point: 0.4
		// for guns, 1.5 for rockets.
		Vector3 leftTarget = target - transform.right * spread;
		Vector3 rightTarget = target + transform.right * spread;
		// With a single round left, a multi-mode weapon fires one shot. A multi shot doubles the
		// recoil.
		if (weapon.firingMode == FiringMode.Single || weapon.magazineAmmoCount < 2)
		{
			weapon.FireSingle(target);
			recoil = weapon.recoilRate;
		}
		else if (weapon.firingMode == FiringMode.Multi)
		{
			weapon.FireMulti(leftTarget, rightTarget);
			recoil = weapon.recoilRate * 2f;
		}
		UIWeapons.active.UpdateUI();
		CameraController.active.recoil.AddRecoil(recoil);
		if (UILoading.active.IsActive(LoadingAction.Repair))
		{
			UILoading.active.CancelLoading();
		}
	}

	private void Repair()
	{
		// A repair needs at least one medic and health below 99; it takes a 5-second timer.
		if (inventory.GetMedicCount() > 0 && healthPercent < 99f)
		{
			UILoading.active.StartLoading(5f, string.Empty, LoadingAction.Repair, LoadingCallback);
		}
	}

	private void ZoomActive(bool value)
	{
		zoomActive = value;
		// Zoom narrows the FOV from 50 to 40 and switches the key icon to index 1.
		CameraController.active.cameraFOV = value ? 40 : 50;
		CameraController.active.rotationMode = value ? RotationMode.Zoom : RotationMode.Normal;
		InputManager.GetKeyButton(Key.Zoom).SetIcon(value ? 1 : 0);
	}

	private void DoEvents()
	{
		// On console platforms, X destroys the heli at once.
		if (App.isConsolePlatform && Input.GetKeyDown(KeyCode.X))
		{
			Dead();
			return;
		}
		// Reload and repair are refused while any loading timer runs.
		if (InputManager.GetKeyDown(Key.Reload) && !UILoading.active.IsActive())
		{
			ReloadWeapon();
		}
		if (InputManager.GetKeyUp(Key.Repair) && !UILoading.active.IsActive())
		{
			Repair();
		}
		// On console with lockCursor set, firing also requires a locked cursor.
		if ((InputManager.GetKeyPress(Key.Fire1) || InputManager.GetKeyPress(Key.Fire2)) && (!App.isConsolePlatform || !Game.active.lockCursor || Cursor.lockState == CursorLockMode.Locked) && weapon != null)
		{
			Fire();
		}
		if (InputManager.GetKeyUp(Key.FiringMode) && weapon != null)
		{
			if (weapon.firingMode == FiringMode.Single)
			{
				weapon.firingMode = FiringMode.Multi;
			}
			else if (weapon.firingMode == FiringMode.Multi)
			{
				weapon.firingMode = FiringMode.Single;
			}
			// The icon index is the firing mode's enum value.
			InputManager.GetKeyButton(Key.FiringMode).SetIcon((int)weapon.firingMode);
		}
		if (InputManager.GetKeyUp(Key.Map))
		{
			if (UIMapBig.active.visibility)
			{
				UIMapBig.active.Close();
			}
			else
			{
				UIMapBig.active.Show();
			}
		}
		if (InputManager.GetKeyUp(Key.Zoom))
		{
			ZoomActive(!zoomActive);
		}
		if (InputManager.GetKeyPress(Key.Up))
		{
			scv.Acceleration(1f);
			scv.direction = Vector3.up;
		}
		else if (InputManager.GetKeyPress(Key.Down))
		{
			scv.Acceleration(1f);
			scv.direction = Vector3.down;
		}
		else if (!_grounded || !_isMoving)
		{
			scv.Deceleration();
		}
		isAutoMoving = InputManager.GetKeyActive(Key.AutoMoving);
		// Entering free view freezes the travel direction: the camera direction when auto-moving,
		// otherwise the current input mapped through the camera.
		if (!isFreeViewing && InputManager.GetKeyDown(Key.FreeViewing))
		{
			isFreeViewing = true;
			UIAim.active.Hide();
			CameraController.active.rotationMode = RotationMode.Free;
			_lastCameraDirection = CameraController.active.GetDirection();
			if (isAutoMoving)
			{
				_freeViewDirection = CameraController.active.GetDirection();
			}
			else
			{
				_freeViewDirection = CameraController.active.GetLookDirection(InputManager.GetDirection());
			}
		}
		else
		{
			if (!isFreeViewing)
			{
				return;
			}
			// Once locked, the branch keeps running each frame, lerping the camera back toward
			// _lastCameraDirection until within 2.5 degrees; free view then ends.
			if (InputManager.GetKeyUp(Key.FreeViewing) || CameraController.active.rotationLocked)
			{
				CameraController.active.rotationLocked = true;
				CameraController.active.rotationMode = zoomActive ? RotationMode.Zoom : RotationMode.Normal;
				Transform cameraTransform = CameraController.active.transform;
				cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, Quaternion.LookRotation(_lastCameraDirection), Time.smoothDeltaTime * 10f);
				if (Vector3.Angle(_lastCameraDirection, cameraTransform.forward) < 2.5f)
				{
					isFreeViewing = false;
					UIAim.active.Show();
					CameraController.active.rotationLocked = false;
					CameraController.active.ResetAngles();
				}
			}
		}
	}

	/// <summary>
	/// Priority is the frozen free-view direction, then the camera direction for auto-move, then
	/// the input mapped by the camera; zero means no input.
	/// </summary>
	private Vector3 GetInputDirection()
	{
		if (isFreeViewing)
		{
			return _freeViewDirection;
		}
		if (isAutoMoving)
		{
			return CameraController.active.GetDirection();
		}
		return CameraController.active.GetLookDirection(InputManager.GetDirection());
	}

	/// <summary>
	/// Maps the horizontal move direction relative to the body heading to (sin, cos) of their
	/// angle. Moving 90 degrees right gives (1,0), and angles below minForwardAngle snap to (0,1).
	/// </summary>
	private Vector2 GetMoveDirection2D(float minForwardAngle)
	{
		Vector3 moveDirection = moveDirectionXZ;
		if (moveDirection == Vector3.zero)
		{
			return Vector2.zero;
		}
		float angle = Vector3.SignedAngle(bodyDirectionXZ, moveDirection, Vector3.up);
		if (Mathf.Abs(angle) < minForwardAngle)
		{
			return Vector2.up;
		}
		angle *= Mathf.Deg2Rad;
		return new Vector2(Mathf.Sin(angle), Mathf.Cos(angle));
	}

	private void Move()
	{
		Vector3 inputDirection = GetInputDirection();
		float directionAngle = InputManager.GetDirectionAngle();
		Vector3 lookDirection = isFreeViewing ? _lastCameraDirection : CameraController.active.GetDirection();
		// Auto-move runs at full throttle; otherwise the Speed axis sets it, capped at 0.75 when
		// the input angle exceeds 60 degrees.
		float acceleration = isAutoMoving ? 1f : InputManager.GetKeyAxis(Key.Speed);
		bool nearGround = _grounded && _groundHit.distance < 2.25f;
		if (directionAngle > 60f && acceleration > 0.75f)
		{
			acceleration = 0.75f;
		}
		if (inputDirection == Vector3.zero)
		{
			_isMoving = false;
			sch.Deceleration();
		}
		else
		{
			_isMoving = true;
			sch.Acceleration(acceleration);
			sch.direction = inputDirection;
		}
		Vector3 velocity = controller.velocity;
		Vector3 newVelocity = sch.velocity + scv.velocity;
		// A turn sharper than 60 degrees from the current velocity cuts both speed controllers to
		// inactionStartSpeed, so reversals restart slowly.
		if ((sch.isMoving || scv.isMoving) && velocity != Vector3.zero && Vector3.Angle(velocity.normalized, newVelocity.normalized) > 60f)
		{
			newVelocity = newVelocity.normalized * inactionStartSpeed;
			if (sch.isMoving)
			{
				sch.speed = inactionStartSpeed;
			}
			if (scv.isMoving)
			{
				scv.speed = inactionStartSpeed;
			}
		}
		controller.Move(newVelocity * Time.smoothDeltaTime);
		TurnBody(lookDirection, turnSpeed, nearGround);
		Vector3 bodyForward = bodyDirection;
		float moveSpeed = speedByController;
		float turnAngle = Vector3.SignedAngle(bodyDirectionXZ, VectorXZ.Normalized(lookDirection), Vector3.up);
		// While moving with the input angle above 15 degrees, the body-turn animation is zeroed.
		if (moveSpeed > 0f && directionAngle > 15f)
		{
			turnAngle = 0f;
		}
		Vector2 moveDirection2D = _isMoving ? GetMoveDirection2D(15f) : Vector2.zero;
		animator.SetFloat("X", moveDirection2D.x, 0.1f, Time.smoothDeltaTime);
		animator.SetFloat("Y", moveDirection2D.y, 0.1f, Time.smoothDeltaTime);
		animator.SetFloat("Vel", moveSpeed, 0.1f, Time.smoothDeltaTime);
		animator.SetFloat("Dir", turnAngle, 0.1f, Time.smoothDeltaTime);
		animator.SetFloat("DirA", Mathf.Abs(turnAngle), 0.1f, Time.smoothDeltaTime);
		if (wingTrailCreated)
		{
			// Trails disappear past 30 degrees input, when stopped, below half max speed, or
			// within 5 degrees of the look direction. They appear only above 15 degrees, leaving a
			// gap between 5 and 15 where they persist.
			if (directionAngle > 30f || !_isMoving || moveSpeed < sch.maxSpeed * 0.5f || Vector3.Angle(bodyForward, lookDirection) < 5f)
			{
				DestroyWingTrails();
				return;
			}
			_wingTrail1.transform.forward = -bodyForward;
			_wingTrail2.transform.forward = -bodyForward;
		}
		else if (directionAngle < 30f && moveSpeed > sch.maxSpeed * 0.5f && Vector3.Angle(bodyForward, lookDirection) > 15f)
		{
			CreateWingTrails();
		}
	}

	/// <summary>
	/// Runs on the damaged heli's owner. Hits are ignored once dead or after the game completes.
	/// </summary>
	[PunRPC]
	private void CmdApplyDamage(int damageOwnerId, float damageRate, DamageType damageType, Vector3 localHitPoint, Vector3 localHitNormal)
	{
		if (isDead || NetworkGame.active.isGameCompleted)
		{
			return;
		}
		CreateDamageEffect(damageType, transform.TransformPoint(localHitPoint), transform.TransformPoint(localHitNormal));
		float armorDamage = 0f;
		// Armor absorbs GetShieldRate percent while any remains: 30 damage at shield 60 costs 18
		// armor and 12 health.
		if (armorValue > 0f)
		{
			armorDamage = Armor.GetShieldRate(damageType) * damageRate / 100f;
			armorValue -= armorDamage;
		}
		healthValue -= damageRate - armorDamage;
		if (isLocal)
		{
			UIDamage.active.ShowBulletDamage();
			UIHealth.active.ApplyNewPercent(healthPercent);
			if (armorDamage > 0f)
			{
				UIArmor.active.ApplyNewPercent(armorPercent);
			}
			// The camera shakes at most once per 2 seconds, stronger for rockets.
			if (CameraController.active.shake.lastShakeTime + 2f < Time.time)
			{
				CameraController.active.shake.StartShake((damageType == DamageType.Rocket) ? 0.7f : 0.4f, 0.3f);
			}
		}
		if (healthValue <= 0f)
		{
			Dead();
			photonView.RPC("CmdWriteKill", RpcTarget.All, damageOwnerId, damageType);
		}
	}

	/// <summary>
	/// The message is chosen from the local player's point of view. A kill is counted only on the
	/// killer's local copy, never for self-destruction.
	/// </summary>
	[PunRPC]
	private void CmdWriteKill(int killOwnerId, DamageType damageType)
	{
		Heli heli = Character.FindByViewId(killOwnerId) as Heli;
		if (heli == null)
		{
			return;
		}
		if (killOwnerId == Heli.active.viewId && viewId == Heli.active.viewId)
		{
			UIMessage.active.Show("You destroyed yourself", Color.black);
		}
		else if (killOwnerId == Heli.active.viewId)
		{
			UIMessage.active.Show(playerName + " destroyed", Color.red);
		}
		else if (viewId == Heli.active.viewId)
		{
			UIMessage.active.Show("You destroyed by " + heli.playerName, Color.black);
		}
		else
		{
			UIKillBoard.active.CreateKillMessage(killOwnerId, viewId, damageType);
		}
		if (heli.isLocal && killOwnerId != viewId)
		{
			heli.stats.kills++;
		}
	}

	[PunRPC]
	private void CmdWriteZoneDead()
	{
		if (viewId == Heli.active.viewId)
		{
			UIMessage.active.Show("You out of play zone", Color.black);
		}
		else
		{
			UIKillBoard.active.CreateZoneDeadMessage(viewId);
		}
	}

	/// <summary>
	/// Respawns remote copies when their owner respawns.
	/// </summary>
	[PunRPC]
	private void CmdRespawn()
	{
		Respawn();
	}

	/// <summary>
	/// Run on the master client; the crate is created as a scene object at this heli's position.
	/// </summary>
	[PunRPC]
	private void CmdCreateCrate()
	{
		PhotonNetwork.InstantiateSceneObject("Items/crate", position, Quaternion.identity, 0);
	}
}
