/*
 * Drives one fighter. Each Update reads input from the bound device or the AI component, fires
 * attacks on a cooldown, then either walks along the attached platform or moves along a gravity
 * arc. Landing parents the player to a Platform, pushes and twists it, and re-arms the mid-air
 * flip; Fall, Jump and Strike detach again. playerSetup must be assigned before Start.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public enum playerStates {
		isStanding,
		isAttached,
		isFalling,
		isJumping,
		isCharging
	}

	/// <summary>
	/// Button indices for the AI's GetButton queries, taken from ControlSetup's enum.
	/// </summary>
	private const int JUMP = (int) ControlSetup.ButtonType.jump;
	private const int ATTACK = (int) ControlSetup.ButtonType.attack;
	private const float SKIN = 0.1f;

	public float DEFAULT_JUMP_SPEED = 12.0f;
	public float movementSpeed = 6.0f;
	public float jumpMultiplierMin = 1.0f;
	public float jumpMultiplierMax = 1.6f;
	public float chargeMinTime = 0.1f;
	public float chargeMaxTime = 0.6f;

	// platforms the player lands on, and what a swipe can reach
	public LayerMask layers;
	public LayerMask attackLayers = -1;

	public GameObject powerWave;
	public float attackDamage = 10f;
	public Vector2 attackForce = new Vector2(8f, 6f);
	public Vector2 attackOffset = new Vector2(1.0f, 1.0f);
	public float attackRadius = 1.5f;
	public float attackCooldown = 0.4f;

	public float landingPush = 0.1f;
	public float landingTorque = 10f;
	public float knockbackDrag = 10f;

	[HideInInspector] public int playerIndex;
	[HideInInspector] public PlayerSetup playerSetup;
	[HideInInspector] public int numWins;
	[HideInInspector] public OnScreenIndicatorHUD onScreenIndicator;
	[HideInInspector] public HealthManager healthMan;
	[HideInInspector] public TrickManager trickMan;
	[HideInInspector] public Platform currentAttach;
	[HideInInspector] public float xAxis;

	private playerStates state = playerStates.isFalling;
	private float chargeTime;
	private float verticalSpeed;
	private float knockSpeed;
	private Vector2 movementVector;
	private bool flipAvailable = true;
	private float attackTimer;
	private Vector2 startPoint;

	private bool jumpDown, jumpHeld, jumpUp, attackDown;

	private AI ai;
	private ControlBindings controls;
	private Animator anim;
	private SpriteRenderer sprite;

	public float ChargeTime { get { return chargeTime; } }
	public float VerticalSpeed { get { return verticalSpeed; } }
	public Vector2 MovementVector { get { return movementVector; } }
	public float Direction { get { return Mathf.Sign(transform.localScale.x); } }

	public SpriteRenderer Sprite {
		get {
			if (sprite == null)
				sprite = GetComponent<SpriteRenderer>();
			return sprite;
		}
	}

	public playerStates GetState() {
		return state;
	}

	// true while the one mid-air flip is unused
	public bool FlipChecks() {
		return flipAvailable;
	}

	public bool IsDead() {
		return healthMan.IsDead();
	}

	public bool IsWinning() {
		return currentAttach != null && currentAttach.CompareTag("BuildingTop") && !IsDead();
	}

	void Awake () {
		healthMan = GetComponent<HealthManager>();
		trickMan = GetComponent<TrickManager>();
		ai = GetComponent<AI>();
		anim = GetComponent<Animator>();
	}

	void Start () {
		// An AI player gets no bindings, so controls stays null and ReadInput must take the AI
		// branch for it.
		if (!playerSetup.IsAI) {
			controls = ControlBindings.CreateWithDefaultBindings();
			// no device joined for this player: read any device
			if (playerIndex < ControlBinder.activeDevices.Count)
				controls.Device = ControlBinder.activeDevices[playerIndex];
		}
	}

	void ReadInput () {
		// Last frame's held state, kept so a human's jumpUp is the release edge: held then, not
		// held now.
		bool jumpWasHeld = jumpHeld;
		xAxis = 0;
		// Cleared first, so a dead player or a stopped game gives no input this frame.
		jumpDown = jumpHeld = jumpUp = attackDown = false;

		if (!Game.isPlaying || IsDead())
			return;

		if (playerSetup.IsAI) {
			xAxis = ai.hAxis;
			jumpDown = ai.GetButtonDown(JUMP);
			jumpHeld = ai.GetButton(JUMP);
			jumpUp = ai.GetButtonUp(JUMP);
			attackDown = ai.GetButtonDown(ATTACK);
		} else {
			xAxis = controls.xAxis.Value;
			jumpDown = controls.Jump.WasPressed;
			jumpHeld = controls.Jump.IsPressed;
			jumpUp = jumpWasHeld && !jumpHeld;
			attackDown = controls.Attack.WasPressed;
		}
	}

	void Update () {
		ReadInput();

		// a platform let go of us (bounce, destroyed)
		if (currentAttach == null || transform.parent != currentAttach.transform) {
			// Only attached or charging players drop; one already in the air keeps its speed.
			if (state == playerStates.isAttached || state == playerStates.isCharging)
				Fall();
		}

		// The timer keeps running below zero; with attackCooldown 0.4, the next attack is accepted
		// 0.4 s after the last.
		attackTimer -= Time.deltaTime;
		if (attackDown && attackTimer <= 0) {
			attackTimer = attackCooldown;
			// Standing on a platform with no sideways input and a wave prefab set slams; anything
			// else, including in the air, swipes.
			if (currentAttach != null && xAxis == 0 && powerWave != null)
				GroundSlam();
			else
				Swipe();
		}

		if (currentAttach != null)
			UpdateAttached(Time.deltaTime);
		else
			UpdateAir(Time.deltaTime);
	}

	void UpdateAttached (float dt) {
		Face(xAxis);
		// Walks along the platform's right axis, following its tilt; xAxis 1 at speed 6 moves 6
		// units a second.
		movementVector = currentAttach.transform.right * xAxis * movementSpeed;
		transform.position += (Vector3) movementVector * dt;

		// walked off the end
		float along = Vector2.Dot(transform.position - currentAttach.GetBounds().center, currentAttach.transform.right);
		if (!currentAttach.CompareTag("Ground") && Mathf.Abs(along) > currentAttach.xExtent) {
			Fall();
			return;
		}

		if (state == playerStates.isCharging) {
			chargeTime += dt;
			if (jumpUp || !jumpHeld) {
				// With min 0.1 and max 0.6, holding for 0.35 s gives charge 0.5, a multiplier of
				// 1.3 and a speed of 15.6 at the default 12. A tap gives 12, and 0.6 s or more
				// caps at 19.2, plus any upward part of the walk.
				float charge = Mathf.InverseLerp(chargeMinTime, chargeMaxTime, chargeTime);
				Jump(Mathf.Lerp(jumpMultiplierMin, jumpMultiplierMax, charge) * DEFAULT_JUMP_SPEED + Vector2.Dot(movementVector, Vector2.up));
			}
		} else if (jumpDown) {
			state = playerStates.isCharging;
			chargeTime = 0;
		}
	}

	void UpdateAir (float dt) {
		Face(xAxis);

		// One flip per stay in the air: it sets the vertical speed to the jump speed instead of
		// adding to it. Land and Place re-arm it.
		if (jumpDown && flipAvailable) {
			flipAvailable = false;
			verticalSpeed = DEFAULT_JUMP_SPEED;
			anim.Play("Flip");
		}

		// the arc AI.MovementArc predicts: constant sideways speed, exact fall under gravity
		float gravity = Physics2D.gravity.y;
		knockSpeed = Mathf.MoveTowards(knockSpeed, 0, knockbackDrag * dt);
		// Exact displacement for constant gravity, v*dt + 0.5*g*dt*dt; from rest with g -9.81 and
		// dt 0.02 this is about -0.002.
		Vector2 move = new Vector2((xAxis * movementSpeed + knockSpeed) * dt, verticalSpeed * dt + 0.5f * gravity * dt * dt);
		movementVector = new Vector2(xAxis * movementSpeed + knockSpeed, verticalSpeed);
		float speedBefore = verticalSpeed;
		verticalSpeed += gravity * dt;
		state = verticalSpeed > 0 ? playerStates.isJumping : playerStates.isFalling;

		// Only a downward step by a living player can land; a dead player falls through
		// everything.
		if (move.y < 0 && !IsDead()) {
			// from just above the feet to where they will be; a ray starting inside a platform (jumped up through it) does not land
			Vector2 ray = move - Vector2.up * SKIN;
			RaycastHit2D hit = Physics2D.Raycast((Vector2) transform.position + Vector2.up * SKIN, ray, ray.magnitude, layers);
			Platform plat = hit && hit.normal.y > 0 && hit.distance > 0 ? hit.collider.GetComponent<Platform>() : null;
			if (plat != null) {
				Land(plat, hit.point, speedBefore);
				return;
			}

			// the rising ground is a floor
			plat = Game.inst.floor != null ? Game.inst.floor.GetComponent<Platform>() : null;
			// If this step would put the feet below Ground.topPos, the player lands on the floor
			// at the step's new x.
			if (plat != null && transform.position.y + move.y < Ground.topPos) {
				Land(plat, new Vector2(transform.position.x + move.x, Ground.topPos), speedBefore);
				return;
			}
		}
		transform.position += (Vector3) move;
	}

	/// <summary>
	/// Snaps to the contact point, takes the platform's up and parents to it so the platform
	/// carries the player; Update drops the player as soon as that parent changes.
	/// </summary>
	void Land (Platform plat, Vector2 point, float landingSpeed) {
		transform.position = point;
		transform.up = plat.transform.up;
		transform.parent = plat.transform;
		currentAttach = plat;
		state = playerStates.isAttached;
		verticalSpeed = 0;
		knockSpeed = 0;
		flipAvailable = true;
		movementVector = Vector2.zero;

		// landingSpeed is negative on a fall, so with landingPush 0.1 a speed of -10 adds -1.
		plat.AddFallSpeed(landingSpeed * landingPush);
		// Landing 1.5 right of centre with landingTorque 10 gives -15; the other side gives the
		// opposite sign.
		plat.Msg_AddTorque(-Vector2.Dot(point - (Vector2) plat.GetBounds().center, plat.transform.right) * landingTorque);

		SendMessage("AttachMsg", SendMessageOptions.DontRequireReceiver);
	}

	void Face (float dir) {
		if (dir != 0)
			transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * Mathf.Sign(dir), transform.localScale.y, transform.localScale.z);
	}

	void Detach () {
		currentAttach = null;
		transform.parent = null;
		transform.up = Vector3.up;
		chargeTime = 0;
	}

	void Fall () {
		Detach();
		verticalSpeed = 0;
		state = playerStates.isFalling;
	}

	void Jump (float speed) {
		Detach();
		verticalSpeed = speed;
		state = playerStates.isJumping;
		anim.Play("Jump");
	}

	// platforms bounce the players standing on them
	public void DoJump () {
		Jump(DEFAULT_JUMP_SPEED);
		SendMessage("BounceMsg", SendMessageOptions.DontRequireReceiver);
	}

	void Swipe () {
		anim.Play("Attack");
		// Both the circle and the force are mirrored by facing: offset (1, 1) facing left puts the
		// centre 1 left and 1 up.
		Vector2 centre = (Vector2) transform.position + new Vector2(attackOffset.x * Direction, attackOffset.y);
		Vector3 force = new Vector3(attackForce.x * Direction, attackForce.y);

		foreach (Collider2D col in Physics2D.OverlapCircleAll(centre, attackRadius, attackLayers)) {
			PlayerController other = col.GetComponent<PlayerController>();
			if (other != null) {
				// The default attackLayers of -1 covers every layer, so the player's own collider
				// is found and skipped; dead players take no more hits.
				if (other == this || other.IsDead())
					continue;
				other.Strike(new Attack(force, attackDamage, this));
				trickMan.DoTrick("Strike");
			} else if (col.GetComponent<SmallObject>() != null) {
				col.SendMessage("Strike", new Attack(force, attackDamage, this), SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// attacking while attached and still: power waves both ways along the platform
	void GroundSlam () {
		anim.Play("Slam");
		for (int dir = -1; dir <= 1; dir += 2) {
			PowerWave wave = ObjectPoolController.Instantiate(powerWave, transform.position, transform.rotation).GetComponent<PowerWave>();
			wave.playerParent = this;
			wave.direction = dir;
			wave.Attach(currentAttach, currentAttach.transform.up);
		}
		if (Camera.main != null)
			Camera.main.SendMessage("shake_msg", 0.5f, SendMessageOptions.DontRequireReceiver);
	}

	public void Strike (Attack attackInfo) {
		if (IsDead() || attackInfo.attacker == this)
			return;

		healthMan.Damage(attackInfo.damage);
		// Any hit knocks the player off its platform: force (8, 6) sends it up at 6 and sideways
		// at 8, which knockbackDrag then wears down.
		Detach();
		verticalSpeed = attackInfo.force.y;
		knockSpeed = attackInfo.force.x;
		state = verticalSpeed > 0 ? playerStates.isJumping : playerStates.isFalling;

		// Added to playerOrder before removal, so earlier deaths come first.
		if (IsDead()) {
			anim.Play("Dead");
			// ranked loser first
			Game.inst.currentGame.playerOrder.Add(playerIndex);
			Game.inst.RemovePlayer();
		}
	}

	public void SetStartPoint (Vector2 point, bool placeNow, float indicatorTime) {
		startPoint = point;
		if (placeNow)
			Place();

		onScreenIndicator.Show();
		onScreenIndicator.Hide(indicatorTime);
	}

	void Place () {
		// Fall detaches the player so it drops from the start point; enabled = true undoes the
		// disabling that a screen-out applies in PlayerCamera.
		Fall();
		transform.position = startPoint;
		knockSpeed = 0;
		movementVector = Vector2.zero;
		flipAvailable = true;
		enabled = true;
	}

	void Reset () {
		Place();
	}

	public void PlayIntroAnim () {
		anim.Play("Intro");
	}

	public void PlayRoundOutro () {
		anim.Play("Outro");
	}
}
