using UnityEngine;
using System.Collections.Generic;

public class PlayerCamera : CameraBase {

	public float respawnTime = 2f;
	public float followSpeedScale = 2f;

	// players below the screen, with the time left until they come back
	Dictionary<PlayerController, float> screenedOut = new Dictionary<PlayerController, float>();
	// where each player started, relative to the camera
	Dictionary<PlayerController, Vector3> spawnOffsets = new Dictionary<PlayerController, Vector3>();

	protected override void Update () {
		if (Game.isPlaying) {
			float bottom = CameraBounds().min.y;
			foreach (PlayerController p in Game.inst.GetAllPlayers()) {
				if (p.IsDead())
					continue;

				if (screenedOut.ContainsKey(p)) {
					screenedOut[p] -= Time.deltaTime;
					if (screenedOut[p] <= 0)
						Respawn(p);
				} else if (p.GetComponent<Collider2D>().bounds.max.y < bottom) {
					ScreenOut(p);
				}
			}

			FollowPlayers();
			cameraMovementSpeed = Mathf.Min(maxCameraSpeed, _constantMoveSpeed + Vector3.Distance(transform.position, OffsetTargetPosition(target)) * followSpeedScale);
		}

		base.Update();
	}

	// aim at the middle of the players still in play
	void FollowPlayers () {
		bool found = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (PlayerController p in Game.inst.GetAllPlayers()) {
			if (p.IsDead() || screenedOut.ContainsKey(p))
				continue;

			Vector3 pos = p.transform.position;
			min = found ? Vector3.Min(min, pos) : pos;
			max = found ? Vector3.Max(max, pos) : pos;
			found = true;
		}

		if (found)
			target = (min + max) * 0.5f;
	}

	void ScreenOut (PlayerController p) {
		// in sudden death a fall is fatal
		float damage = Game.inst.currentGame != null && Game.inst.currentGame.isSuddenDeath ? p.healthMan.Health() : Game.inst.screenOutDamage;
		p.trickMan.ScreenOut();
		p.Strike(new Attack(Vector3.zero, damage, null));

		// the dead fall away; the rest wait below the screen
		if (!p.IsDead()) {
			p.enabled = false;
			screenedOut[p] = respawnTime;
		}
	}

	void Respawn (PlayerController p) {
		screenedOut.Remove(p);
		Vector3 offset = spawnOffsets.ContainsKey(p) ? spawnOffsets[p] : Vector3.zero;
		p.SetStartPoint(transform.position + new Vector3(offset.x, Mathf.Max(offset.y, 0)), true, respawnTime);
	}

	// sudden death: everyone screened out comes back now
	public void ForceRespawn () {
		foreach (PlayerController p in new List<PlayerController>(screenedOut.Keys))
			Respawn(p);
	}

	public override void Reset () {
		screenedOut.Clear();
		FollowPlayers();
		base.Reset();

		spawnOffsets.Clear();
		foreach (PlayerController p in Game.inst.GetAllPlayers())
			spawnOffsets[p] = p.transform.position - transform.position;
	}
}
