/*
 * Traces jump arcs from the player's current state and finds the first upward-facing surface each
 * arc lands on, drawing the arcs and the outlines of found platforms. Awake caches the
 * PlayerController, and Start reads its selection colour, so Start must run before any arc is
 * drawn. GetPlatformTargets chooses launch speeds by state and calls MovementArc for forward,
 * backward and straight-up directions.
 */
using UnityEngine;

public class PlayerDebugGizmos : MonoBehaviour {

	private PlayerController pAvatar;
	private Color pColor;
	
	public bool drawDebug = true;
	
	private void Awake () {
		pAvatar = GetComponent<PlayerController>();
	}
	
	private void Start () {
		pColor =pAvatar.playerSetup.selectionColor;
	}
	
	private Platform[] platformTargetCandidates = new Platform[3];
	
	Platform MovementArc(float speed, float direction) {
		return MovementArc(speed, direction, pAvatar.playerSetup.selectionColor);
	}
	
	/// <summary>
	/// Steps time in 0.1 s increments for at most 20 steps (2 s of flight): y = speed·t + ½·g·t², x
	/// = direction·t·movementSpeed. For example, with speed 10 and gravity −9.81 at t = 1, y = 10 −
	/// 4.905 = 5.095. Each step raycasts between consecutive points.
	/// </summary>
	Platform MovementArc(float speed, float direction, Color color) {
		Vector2 lastPos = (Vector2) transform.position - new Vector2(0, -1);
		Vector2 current = (Vector2) transform.position;
		Transform platform = null;
		float t = 0;
		float timestep = .1f;
		
		int maxSteps = 20;
		int loopStep = 0;
		while (loopStep < maxSteps) {
			loopStep ++;
			t += timestep;
			float yMove = speed * t + .5f * Physics2D.gravity.y * (t * t);
			float xMove = direction * t * pAvatar.movementSpeed;
			lastPos = (Vector2) transform.position + new Vector2(xMove, yMove);
			if (drawDebug) {
				Debug.DrawLine(lastPos, current, color);	
			}
			
			
			Vector2 dir = lastPos - current;
			RaycastHit2D hit = Physics2D.Raycast(current, dir, dir.magnitude, pAvatar.layers);
			if (hit.transform != null) {
				// Only hits whose normal points upward count as landings; walls and undersides are
				// passed and the trace goes on. The result is the hit's Platform component, null
				// if it has none.
				if (hit.normal.y > 0) {
			    	platform = hit.transform;
					return platform.GetComponent<Platform>();
				}
		    }
			
			current = lastPos;
		}
		return null;
	}
	
	private void GetPlatformTargets() {
		// Only slots 0–2 are filled, and only for the falling, jumping, standing and charging
		// states; in any other state every slot stays null.
		platformTargetCandidates = new Platform[4];
		
		float speed;
		if (pAvatar.GetState() == PlayerController.playerStates.isFalling || pAvatar.GetState() == PlayerController.playerStates.isJumping) {
			platformTargetCandidates[0] = MovementArc(pAvatar.VerticalSpeed, pAvatar.xAxis);
			platformTargetCandidates[1] = MovementArc(pAvatar.VerticalSpeed, -pAvatar.xAxis);
			platformTargetCandidates[2] = MovementArc(pAvatar.VerticalSpeed, 0);
		}
		
		if (pAvatar.GetState() == PlayerController.playerStates.isStanding) {
			// The dot product with up is the y part of MovementVector, so upward motion adds to
			// the forward jump and is subtracted for the backward one.
			speed = pAvatar.DEFAULT_JUMP_SPEED + Vector2.Dot(pAvatar.MovementVector, Vector2.up);
			platformTargetCandidates[0] = MovementArc(speed, pAvatar.Direction);
			speed = pAvatar.DEFAULT_JUMP_SPEED + Vector2.Dot(-pAvatar.MovementVector, Vector2.up);
			platformTargetCandidates[1] = MovementArc(speed, -pAvatar.Direction);
			speed = pAvatar.DEFAULT_JUMP_SPEED;
			platformTargetCandidates[2] = MovementArc(speed, 0);
		}

		if (pAvatar.GetState() == PlayerController.playerStates.isCharging) {
			// InverseLerp clamps charge time to 0–1 between the min and max times. For example,
			// min 0, max 2 and ChargeTime 1 give r = 0.5; with multipliers 1 and 2 the speed is
			// 1.5 × DEFAULT_JUMP_SPEED.
			float r = Mathf.InverseLerp(pAvatar.chargeMinTime, pAvatar.chargeMaxTime, pAvatar.ChargeTime);
			speed = Mathf.Lerp(pAvatar.jumpMultiplierMin, pAvatar.jumpMultiplierMax, r) * pAvatar.DEFAULT_JUMP_SPEED;
			platformTargetCandidates[0] = MovementArc(speed, pAvatar.Direction);
			platformTargetCandidates[1] = MovementArc(speed, -pAvatar.Direction);
			platformTargetCandidates[2] = MovementArc(speed, 0);
		}
		
		if (drawDebug) {
			for (int i = 0; i < platformTargetCandidates.Length; i++) {
				if (platformTargetCandidates[i] != null) {
					DebugDrawHelper.DrawBounds2D(platformTargetCandidates[i].GetComponent<Collider2D>(), pColor);
				}
			}	
		}
	}
}
