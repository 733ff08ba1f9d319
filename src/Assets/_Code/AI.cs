/*
 * Drives a PlayerController as a computer player by faking its input. Update runs each frame while
 * the game is playing. In the ascend goal it schedules attacks on nearby players through Invoke
 * and then calls MoveTowardsTarget, which sets hAxis and taps jump. Taps are coroutines that step
 * the buttonDown, buttonPressed and buttonUp arrays through three frames, and the public GetButton
 * methods read those arrays. Landing spots come from MovementArc, which traces a jump arc with
 * raycasts; GetPlatformQuality scores the candidates and AssessPlatformTargets keeps the best one
 * above a threshold. Awake must run before Start, because Start reads the cached controller's
 * setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AI : MonoBehaviour {

	/// <summary>
	/// Fraction of Ground.XExtents from the ground's centre beyond which IsPointOnEdge treats a
	/// point on "Ground" as an edge.
	/// </summary>
	private const float JUMP_THRESHOLD_PERCENTAGE   = 0.8f;
	/// <summary>
	/// Starting search distance in PickNearEnemyTarget, so only players strictly closer than this
	/// are picked.
	/// </summary>
	private const float ATTACK_RANGE                = 3.0f;
	/// <summary>
	/// Seconds after Attack before attackTimeOut allows another attack.
	/// </summary>
	private const float ATTACK_TIME                 = 0.65f;
	/// <summary>
	/// hAxisTowards returns 0 when the horizontal gap is under this, so the AI stops instead of
	/// jittering around the target x.
	/// </summary>
	private const float DIST_THRESHOLD              = 0.125f;
	
	public float screenBorderThreshold = 4;
	
	public bool drawDebug = true;
	
	/// <summary>
	/// On platforms in these layers the AI patrols between ends using staticDirection, and only
	/// jumps for a target scoring above 10.
	/// </summary>
	public LayerMask staticLayers;
	/// <summary>
	/// Layers searched by GetSmallObjectTarget for objects worth attacking.
	/// </summary>
	public LayerMask smallPlatformLayers;
	
	[HideInInspector]
	public float hAxis;
	
	private PlayerController pAvatar = null;
	private Platform fallTarget;
	private Platform platformTarget;
	private PlayerController playerTarget;
	private DifficultyDataSet difficultyInfo;

	float maxHeight;
	/// <summary>
	/// Indexed by (int)ControlSetup.ButtonType, so only indices 0 and 1 fit.
	/// </summary>
	bool[] buttonDown = new bool[2];
	bool[] buttonPressed = new bool[2];
	bool[] buttonUp = new bool[2];
	
	/// <summary>
	/// Centre and radius of the last overlap circle used by SelectPlatformTarget.
	/// </summary>
	private Vector3 lastCirclePos;
	private float lastCircleSize;
	
	/// <summary>
	/// Starts far below any position, so the first ascend Update replaces it with the y = 300
	/// target.
	/// </summary>
	private Vector3 locationTarget = new Vector3(0, -9999, 0);
	
	/// <summary>
	/// While true, Update zeroes hAxis after all other logic, which stops horizontal movement.
	/// </summary>
	private bool movementOverride = false;
	
	private Color debugColor;
	
	/// <summary>
	/// A predicted landing: the platform hit, the hit point and the horizontal sign of the arc,
	/// truncated to an int.
	/// </summary>
	private class PlatformTarget {
		public Platform platform;
		public Vector2 point;
		public int direction;
	}
	
	/// <summary>
	/// Update acts only on ascend; wait, avoid and panic do nothing there.
	/// </summary>
	enum goals {
		wait,
		attack,
		ascend,
		panic,
		avoid	
	}
	
	/// <summary>
	/// MovementPause switches this to wait for one second, then back to ascend.
	/// </summary>
	private goals goal = goals.ascend;
	private PlatformTarget platTarget = null;
	
	
	/// <summary>
	/// False for ATTACK_TIME after an attack, so Attack cannot fire again until attackTimeOut runs.
	/// </summary>
	private bool attackAvailable = true;
	
	/// <summary>
	/// While true, Update skips target picking and movement, and hAxis keeps its last value.
	/// </summary>
	private bool waitingToAttack = false;
	
	/// <summary>
	/// Patrol direction on static platforms, +1 or -1.
	/// </summary>
	private int staticDirection = 1;
	
	/// <summary>
	/// Tests the layer's bit in the mask; for example, layer 3 gives bit 8 and is in the mask when
	/// that bit is set.
	/// </summary>
	bool IsInLayerMask(int layer, LayerMask layerMask) {
		int layerMaskBit = 1 << layer;
		if ((layerMask.value & layerMaskBit) > 0) { 
			return true;
		}
		return false;
	}
	
	private void TapButton(ControlSetup.ButtonType button) {
		StartCoroutine(upDownButton((int)button));
	}
	
	private void DoubleTapButton(ControlSetup.ButtonType button) {
		StartCoroutine(doubleTap((int)button));
	}
	
	/// <summary>
	/// Two taps 0.1 s apart, each running its own three-frame cycle.
	/// </summary>
	private IEnumerator doubleTap(int button) {
		StartCoroutine(upDownButton(button));
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(upDownButton(button));
	}
	
	/// <summary>
	/// Frame one reports down and held, frame two held and released, frame three clears everything,
	/// so a tap is seen as down, then up, then idle.
	/// </summary>
	private IEnumerator upDownButton(int button) {
		buttonDown[button] = true;
		buttonPressed[button] = true;
		buttonUp[button] = false;
		yield return null;
		
		buttonDown[button] = false;
		buttonPressed[button] = true;
		buttonUp[button] = true;
		yield return null;
		
		buttonDown[button] = false;
		buttonPressed[button] = false;
		buttonUp[button] = false;
		yield return null;
	}
	
	/// <summary>
	/// Setting buttonUp to false here means a read of down in the first frame cannot leave a stale
	/// up flag behind.
	/// </summary>
	public bool GetButtonDown(int button) {
		if (buttonDown[button]) {
			buttonUp[button] = false;
			buttonDown[button] = true;
			buttonPressed[button] = true;
			return true;
		}
		return false;
	}
	
	public bool GetButton(int button) {
		return buttonPressed[button];
	}
	
	/// <summary>
	/// Consumes the release: it clears all three flags, so a second call in the same frame returns
	/// false.
	/// </summary>
	public bool GetButtonUp(int button) {
		if (buttonUp[button]) {
			buttonUp[button] = false;
			buttonDown[button] = false;
			buttonPressed[button] = false;
			return true;
		}
		return false;
	}
	
	// Use this for initialization
	void Awake () {
		// Start and nearly every other method rely on this cached controller.
		pAvatar = GetComponent<PlayerController>();
	}
	
	void Start() {
		debugColor = pAvatar.playerSetup.selectionColor;
		// Provides the attack chances, ground-slam chance and reaction time used in Update and
		// AttachMsg.
		difficultyInfo = Game.inst.difficultyData.GetDifficulty(pAvatar.playerSetup.AILevel);
	}
	
	/// <summary>
	/// Checks a circle offset from the AI's position and returns a random overlapping collider's
	/// Platform, or null when nothing overlaps.
	/// </summary>
	Platform SelectPlatformTarget(Vector2 location, float radius) {
		location += (Vector2) this.transform.position;
		Collider2D[] hitColliders = Physics2D.OverlapCircleAll(location, radius, pAvatar.layers);

		lastCirclePos = location;
		lastCircleSize = radius;
		
		Platform newTarget = null;
		
		if (hitColliders.Length > 0) {
			newTarget = hitColliders[Random.Range(0, hitColliders.Length)].transform.GetComponent<Platform>();
		}
		
		return newTarget;
	}
	
	/// <summary>
	/// Folds a random point into the upper-right quadrant by taking absolute values; for example
	/// (-0.3, -0.4) becomes (0.3, 0.4). With onArc it is unit length first.
	/// </summary>
	Vector2 GetRandomArc(bool onArc) {
		float xSign = 1.0f;
		float ySign = 1.0f;
		
		Vector2 randomPos = Random.insideUnitCircle;
		
		if (onArc)
			randomPos.Normalize();
			
		if (randomPos.x < 0)
			xSign = -1.0f;
		
		if (randomPos.y < 0)
			ySign = -1.0f;
		
		return new Vector2(randomPos.x * xSign, randomPos.y * ySign);
	}
	
	/// <summary>
	/// Sets locationTarget to zero, not to the far-below starting value, so the ascend retarget
	/// triggers only once the AI is above y = 0.
	/// </summary>
	void ClearTargets() {
		fallTarget = null;
		platformTarget = null;
		playerTarget = null;
		locationTarget = Vector3.zero;
	}
	
	PlatformTarget MovementArc (float speed, float direction) {
		return MovementArc(speed, direction, pAvatar.playerSetup.selectionColor);
	}
	
	/// <summary>
	/// Simulates 20 steps of 0.1 s (2 s in total). Height is speed·t + ½·g·t² and horizontal offset
	/// is direction·t·movementSpeed; for example, speed 10, gravity -9.81 and t = 1 give 10 - 4.905
	/// = 5.095 up. Each step raycasts the segment from the previous point. The first upward-facing
	/// hit gives the target, and a "Dangerous" hit or no hit gives null.
	/// </summary>
	PlatformTarget MovementArc (float speed, float direction, Color color) {
		Vector2 movement = transform.position - new Vector3(0, -1, 0);
		Vector2 origin = transform.position;
		
		Transform avatarTarget = null;
		
		float timeStep = 0.0f;
		
		float timeIncrement = 0.1f;
		
		int maxSteps = 20;
	
		for (int i = 0; i < maxSteps; i++)
		{
			timeStep += timeIncrement;

			float t = speed * timeStep + 0.5f * Physics2D.gravity.y * (timeStep * timeStep);
			float s = direction * timeStep * pAvatar.movementSpeed;

			movement = transform.position + new Vector3(s, t, 0);
			
			if (drawDebug)
				Debug.DrawLine(movement, origin, color);
			
			Vector2 vector = movement - origin;
			RaycastHit2D hit = Physics2D.Raycast(origin, vector, vector.magnitude, pAvatar.layers);
			
			if (hit.transform != null) { 
			 
				// Only surfaces hit from above count; hits on sides or undersides let the arc keep
				// going.
				if (hit.normal.y > 0) {
				
					avatarTarget = hit.transform;
				
				// could be dangerous
					if (avatarTarget.CompareTag("Dangerous")) {
						Debug.Log("Hit dangerous object, avoiding");
						return null;
					}
					
					return new PlatformTarget() { platform = avatarTarget.GetComponent<Platform>(), point = hit.point, direction = (int) direction };
				}
			}
			
			origin = movement;
		}

		return null;
	}
	
	/// <summary>
	/// A score of 0 means rejected. Quality is the platform's own score, raised or lowered by 25%
	/// when the point is near an edge; for example, quality 8 gives 10 at edge 1 and 6 at edge -1.
	/// </summary>
	float GetPlatformQuality(PlatformTarget pTarget) {
		if (pTarget == null)
			return 0;
		
		// Don't jump back to current platform
		if (pTarget.platform == pAvatar.currentAttach)
			return 0;
		
		// Unless the AI is falling, platforms whose top is below it are rejected, so it does not
		// jump downward.
		if (pAvatar.GetState() != PlayerController.playerStates.isFalling) {
			if (pTarget.platform.GetBounds().max.y < transform.position.y)
				return 0;
		}
		
		// Basic quality comes from the platform
		float quality = pTarget.platform.quality;
		
		// Better if it's closer to edge
		int edge = IsPointOnEdge(pTarget.point, pTarget.platform);
		if (edge != 0) {
			quality += edge * (quality * 0.25f);
		}
		
		return quality;
	}
	
	PlatformTarget AssessPlatformTargets(PlatformTarget[] pTargets) {
		return AssessPlatformTargets(pTargets, 0.0f);
	}
	
	/// <summary>
	/// A target must score strictly above currentQuality, so null is returned when nothing beats
	/// it; null entries score 0 and never win.
	/// </summary>
	PlatformTarget AssessPlatformTargets(PlatformTarget[] pTargets, float currentQuality) {
		float bestQuality = currentQuality;
		PlatformTarget bestTarget = null;
		
		for (int i = 0; i < pTargets.Length; i++) {
			float quality = GetPlatformQuality(pTargets[i]);
			if (quality > bestQuality) {
				bestQuality = quality;
				bestTarget = pTargets[i];
			}
		}
		return bestTarget;

	}
	
	void DebugDrawTargets(PlatformTarget[] pTargets) {
		if (drawDebug) {
			foreach (PlatformTarget pTarget in pTargets) {
				if (pTarget != null)
					DebugDrawHelper.DrawBounds2D(pTarget.platform.GetComponent<Collider2D>(), debugColor);
			}
		}	
	}
	
	/// <summary>
	/// Three arcs at the current vertical speed: the facing direction, the opposite direction and
	/// straight down.
	/// </summary>
	PlatformTarget[] GetFallingTargets() {
		
		PlatformTarget[] pTargets = new PlatformTarget[3];
	
		pTargets[0] = MovementArc(pAvatar.VerticalSpeed, pAvatar.Direction);
		pTargets[1] = MovementArc(pAvatar.VerticalSpeed, -pAvatar.Direction);
		pTargets[2] = MovementArc(pAvatar.VerticalSpeed, 0);

		return pTargets;
	}
	
	/// <summary>
	/// Fills entries only when attached or charging; in any other state all three stay null.
	/// </summary>
	PlatformTarget[] GetPlatformTargets() {

		PlatformTarget[] pTargets = new PlatformTarget[3];
		
		float speed;
		
		if (pAvatar.GetState() == PlayerController.playerStates.isAttached) {
			
			// When attached, the upward part of the movement vector is added to the forward jump
			// and subtracted from the backward one.
			speed = pAvatar.DEFAULT_JUMP_SPEED + Vector2.Dot(pAvatar.MovementVector, Vector2.up);
			pTargets[0] = MovementArc(speed, pAvatar.Direction);
		
			speed = pAvatar.DEFAULT_JUMP_SPEED + Vector2.Dot(-pAvatar.MovementVector, Vector2.up);
			pTargets[1] = MovementArc(speed, -pAvatar.Direction);
			
			speed = pAvatar.DEFAULT_JUMP_SPEED;
			pTargets[2] = MovementArc(speed, 0);
		}
		
		if (pAvatar.GetState() == PlayerController.playerStates.isCharging) {
			// InverseLerp clamps to 0..1. For example, charge range 0..1, ChargeTime 0.5 and
			// multipliers 1..2 give 1.5 × DEFAULT_JUMP_SPEED.
			float chargePercentage = Mathf.InverseLerp(pAvatar.chargeMinTime, pAvatar.chargeMaxTime, pAvatar.ChargeTime);
			speed = Mathf.Lerp(pAvatar.jumpMultiplierMin, pAvatar.jumpMultiplierMax, chargePercentage) * pAvatar.DEFAULT_JUMP_SPEED;
			pTargets[0] = MovementArc(speed, pAvatar.Direction);
			pTargets[1] = MovementArc(speed, -pAvatar.Direction);
			pTargets[2] = MovementArc(speed, 0);
		}
		
		return pTargets;
	}
	
	/// <summary>
	/// Picks a random x across the ground's width at 20 units above the AI, widened by
	/// Ground.XOffset at that height.
	/// </summary>
	private Vector3 PickNewLocationTarget() {
		Vector3 newTarget = new Vector3( Random.Range(-Ground.XExtents() - Ground.XOffset(transform.position.y + 20) , Ground.XExtents() + Ground.XOffset(transform.position.y + 20)), transform.position.y + 20, 0);
		return newTarget;
	}
	
	/// <summary>
	/// Any player in the list can be picked, this one included.
	/// </summary>
	private PlayerController PickNewEnemyTarget() {
		List<PlayerController> players = Game.inst.GetAllPlayers();
		
		PlayerController newTarget = players[Random.Range(0, players.Count)];
		
		return newTarget;
	}
	
	/// <summary>
	/// Returns the nearest other player strictly within ATTACK_RANGE, or null.
	/// </summary>
	private PlayerController PickNearEnemyTarget() {
		float minDist = ATTACK_RANGE;
		
		PlayerController newTarget = null;
		
		List<PlayerController> players = Game.inst.GetAllPlayers();
		foreach (PlayerController p in players) {
			if (p != pAvatar) {
				float dist = (p.transform.position - transform.position).magnitude;
				if (dist < minDist) {
					minDist = dist;
					newTarget = p;
				}
			}
		}
		
		return newTarget;
	}
	
	private bool GetSmallObjectTarget() {
		// Circle of radius 1.5 placed 0.4 ahead of the facing direction and 1.5 up.
		Vector2 location = (Vector2) this.transform.position + new Vector2(0.4f * pAvatar.Direction, 1.5f);
		Collider2D[] hitColliders = Physics2D.OverlapCircleAll(location, 1.5f, smallPlatformLayers);

		// A "Dangerous" object always counts, and each other object counts on a coin flip, so more
		// objects make an attack more likely.
		foreach (Collider2D col in hitColliders) {
			if (col.transform.CompareTag("Dangerous")) {
				return true;
			} else {
			// chanced to attack powerup
				if (Random.value > 0.5f)
					return true;
			}	
		}
		return false;
	}
	
	/// <summary>
	/// Ends on ascend whatever the goal was before.
	/// </summary>
	private IEnumerator MovementPause() {
		goal = goals.wait;
		movementOverride = true;
		yield return new WaitForSeconds(1);
		movementOverride = false;
		goal = goals.ascend;
	}
	
	/// <summary>
	/// attackTimeOut is invoked by name, so renaming it breaks the unlock silently.
	/// </summary>
	private void Attack() {
		if (attackAvailable) {
			waitingToAttack = true;
			TapButton(ControlSetup.ButtonType.attack);
			attackAvailable = false;
			Invoke("attackTimeOut", ATTACK_TIME);
		}
	}
	
	/// <summary>
	/// Invoked by name from AttachMsg.
	/// </summary>
	private void GroundSlam() {
		TapButton(ControlSetup.ButtonType.attack);
	}
	
	void attackTimeOut() {
		waitingToAttack = false;
		attackAvailable = true;
	}
	
	
	/// <summary>
	/// Returns 1 when more of the collider lies to the right of the point, else -1; for example,
	/// bounds -5..5 and x = -3 give 8 &gt; 2, so 1.
	/// </summary>
	int GetOppositeEnd(Vector3 point, Platform plat) {

		if (plat.GetComponent<Collider2D>().bounds.max.x - point.x > point.x - plat.GetComponent<Collider2D>().bounds.min.x)
			return 1;
			
		// else, left is greater
		return -1;
	}
	
	public float CurrentPos;
	
	/// <summary>
	/// Divides x by plat.xExtent and signs it from the platform's up vector, mirrored for
	/// upside-down platforms. Mathf.Sign(0) is 1, so a level platform gives dir = -1; for example,
	/// x = 2 with xExtent 4 gives -0.5.
	/// </summary>
	private float PosOnPlatform(Vector3 point, Platform plat) {
		// flip for upside down platforms....
		float posX = point.x;
		Vector2 normal2 = plat.transform.up;
		if (plat.transform.up.y < 0) {
			posX = -posX;
			normal2 = -normal2;
		}
		
			
		int dir = -(int)Mathf.Sign(normal2.x);
		
		float offsetPosX = posX / plat.xExtent;
		
		CurrentPos = offsetPosX * dir;
		
		return CurrentPos;
	}
	
	// Returns 0 if the point is away from the edges, otherwise 1 (or -1 when the point is below the platform)
	int IsPointOnEdge(Vector3 point, Platform plat) {
		
				// those that are very wide, constrict the platform so the enemy doesn't jump to the very edge...
		if (plat.CompareTag("Ground")) {
			if (point.x > plat.transform.position.x + Ground.XExtents() * JUMP_THRESHOLD_PERCENTAGE ||
	       		point.x < plat.transform.position.x - Ground.XExtents() * JUMP_THRESHOLD_PERCENTAGE) {
				return 1;
			}
		}
		
		float offset = plat.coll.bounds.extents.x * 0.2f;
		int ret = 1;
		if (point.y < plat.transform.position.y)
			ret = -1;
		
		
		if (point.x + offset > plat.coll.bounds.max.x || point.x - offset < plat.coll.bounds.min.x) {
			return ret;
		}
		return 0;
	}
	
	// ********************************************
	// Messages
	// ********************************************
	
	public void AttachMsg() {
		if (!pAvatar.playerSetup.IsAI)
			return;
		
		
		if (pAvatar.currentAttach != null) {
			
			if (IsInLayerMask(pAvatar.currentAttach.gameObject.layer, staticLayers)) {
				
				staticDirection = GetOppositeEnd(transform.position, pAvatar.currentAttach);
				
				
			}
			
			int playersAttached = pAvatar.currentAttach.GetComponentsInChildren<PlayerController>().Length;
			
			if (playersAttached > 1  && Random.value < (difficultyInfo.groundSlamChance)) {
				StartCoroutine(MovementPause());
				Invoke("GroundSlam", 0.1f);
			}
		
		}
		
	}
	
	/// <summary>
	/// Attached on a static platform: jump only for a target above 10, otherwise patrol and reverse
	/// at edges. Attached at a top edge (1, not -1): jump toward the best target, or forward if
	/// there is none. Attached elsewhere: drift by surface tilt and past normalized position 0.5
	/// jump only for something better than the current platform. Airborne: steer toward the chosen
	/// target or targetPos. Charging gets no handling here.
	/// </summary>
	void MoveTowardsTarget(Vector3 targetPos) {
		if (pAvatar.GetState() == PlayerController.playerStates.isAttached) {
			DebugText = "Attached ";	
		
			int layerMaskBit = 1 << pAvatar.currentAttach.gameObject.layer;
			
			if ((staticLayers.value & layerMaskBit) > 0) {
				
				DebugText += "On static platform ";
				
				platTarget = (AssessPlatformTargets(GetPlatformTargets(), 10));
				if (platTarget != null) {
					hAxis = hAxisTowards(platTarget.point);
					
					// if quality of target beats a score of 10 on current platform, jump toward it
					DebugText += "Target Platform Found - jumping " + hAxis;

					TapButton(ControlSetup.ButtonType.jump);
				} else {
					if (IsPointOnEdge(transform.position, pAvatar.currentAttach) != 0) {
						staticDirection = GetOppositeEnd(transform.position, pAvatar.currentAttach);
					}
					hAxis = staticDirection;
				}
				return;
				
			}
			
			
			// If close to edge, check for a good target
			if (IsPointOnEdge(transform.position, pAvatar.currentAttach) == 1) {

			
				DebugText += "On platform edge ";
				
				platTarget = AssessPlatformTargets(GetPlatformTargets());
				if (platTarget != null) {
					hAxis = hAxisTowards(platTarget.point);
					
					DebugText += "Target Platform Found - moving " + hAxis;

					TapButton(ControlSetup.ButtonType.jump);
				} else {
					DebugText += "No target found, just going for it";
					hAxis = pAvatar.Direction;
					TapButton(ControlSetup.ButtonType.jump);
				}
				return;	
			} 
			
			// Moves opposite the sign of the avatar's up.x, or right when it is level.
			float y = transform.up.x;
			if (Mathf.Approximately(y, 0)) {
				hAxis = 1;
			} else {
				hAxis = Mathf.Sign(-y);
			}
			if (PosOnPlatform(transform.localPosition, pAvatar.currentAttach) > 0.5f) {
				platTarget = AssessPlatformTargets(GetPlatformTargets(), pAvatar.currentAttach.quality);
				if (platTarget != null) {
					hAxis = hAxisTowards(platTarget.point);
					DebugText = DebugText + "Target Platform Found - moving " + hAxis;
					TapButton(ControlSetup.ButtonType.jump);
				}
			}
			return;
		}
		
		if (pAvatar.GetState() == PlayerController.playerStates.isFalling || pAvatar.GetState() == PlayerController.playerStates.isJumping) {
			// A jump tap near the apex (|vertical speed| < 0.5) when FlipChecks passes.
			if (Mathf.Abs(pAvatar.VerticalSpeed) < 0.5f && pAvatar.FlipChecks()) {
				TapButton(ControlSetup.ButtonType.jump);	
			}
			
			// Falling re-evaluates every frame from the falling arcs. Jumping keeps the target
			// chosen at take-off and computes one only when none is set.
			if (pAvatar.GetState() == PlayerController.playerStates.isFalling){
					platTarget = AssessPlatformTargets(GetFallingTargets());
			} else {
				if (platTarget == null) {
					platTarget = AssessPlatformTargets(GetPlatformTargets());
				}
			}
			if (platTarget != null) {
				hAxis = hAxisTowards(platTarget.point);
			} else {
				hAxis = hAxisTowards(targetPos);
			}
			return;
			
		}
	}
	
	public string DebugText = "Nothing";
	
	/// <summary>
	/// Outside the attached and charging states GetPlatformTargets returns only nulls, so this sets
	/// platTarget to null.
	/// </summary>
	void BounceMsg() {
		platTarget = AssessPlatformTargets(GetPlatformTargets());
	}
	
	/// <summary>
	/// For example, a gap of 0.1 gives 0 and a gap of -2 gives -1.
	/// </summary>
	private float hAxisTowards(Vector3 pos) {
		
		float distance = pos.x - transform.position.x;
		
		if (Mathf.Abs(distance) < DIST_THRESHOLD)
			return 0;

		return Mathf.Sign(distance);
	}
	
	/// <summary>
	/// Sets hAxis toward the target and returns true when that differs from localScale.x, meaning
	/// the AI must turn; Update then adds 0.1 s to the attack delay.
	/// </summary>
	private bool FaceTarget(Vector3 targetPos) {
		float currentFace = transform.localScale.x;
		if (targetPos.x < transform.position.x) {
			hAxis = -1;
		} else {
			hAxis = 1;
		}

		if (Mathf.Approximately(hAxis,currentFace))
			return false;
		else
			return true;			
	}
	
	// Update is called once per frame
	void Update () {
		// hAxis is set to an integer value in the input manager, so it is just the value sent to the character
		// controller, and the current direction is used in other areas, IE platform checks
		
		if (!Game.isPlaying)
				return;
		
		switch (goal) {
			case goals.wait:
				break;
			
			case goals.ascend:

				// Once the AI climbs above the current target height it retargets to y = 300.
				if (transform.position.y > locationTarget.y) {
					locationTarget = new Vector3(0, 300, 0);
				}
				
				
				// marker for location target
				DebugDrawHelper.DrawCircle(locationTarget, 1.0f, pAvatar.playerSetup.selectionColor);
				
				// platform target
				if (platTarget != null && platTarget.platform != null)
					DebugDrawHelper.DrawCircle(platTarget.platform.transform, 1.0f, pAvatar.playerSetup.selectionColor);
				
				
				if (waitingToAttack) {
				// just wait, don't seek a target or movement
				
				} else {

					playerTarget = PickNearEnemyTarget();
				
				
					if (playerTarget != null) {
						
					// depending on who the target player is, determine if we should be attacking at all
					float attackChance = 1.0f;
					
					
						if (playerTarget.playerSetup.IsAI)
							attackChance = difficultyInfo.aiAttackChance;
						else
							attackChance = difficultyInfo.playerAttackChance;
					
						// IsInvoking stops attacks from stacking; the delay is the difficulty's
						// reaction time.
						if (!IsInvoking("Attack") && Random.value < attackChance) {
							if (FaceTarget(playerTarget.transform.position)) {
								Invoke("Attack", difficultyInfo.reactionTime + 0.1f);
							} else {
								Invoke("Attack", difficultyInfo.reactionTime);
							}
						}
					} else {
					
						// With no player in range, small objects are attacked after half the
						// reaction time.
						if (!IsInvoking("Attack") && GetSmallObjectTarget()) {
					// Attack small items to see what they do, but sooner than a player target
							Invoke("Attack", difficultyInfo.reactionTime * 0.5f);
						} 
					}
					
					MoveTowardsTarget(locationTarget);
				}
				
				
				
				break;
			
			case goals.avoid:
				break;
			
			case goals.panic:
				break;
		}
	
		// Applied after the switch, so it overrides any hAxis set this frame.
		if (movementOverride)
			hAxis = 0;
	}
}
