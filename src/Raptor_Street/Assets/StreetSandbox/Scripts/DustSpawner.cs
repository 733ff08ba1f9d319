/*
 * While a match plays, spawns a dust object every spawnInterval seconds at the top edge of the
 * camera's view, at a random x across it, keeping at most maxDust alive. Each dust gets this
 * spawner and is removed through Destroy, which frees its slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class DustSpawner : MonoBehaviour {
	public BuildingDust dustPrefab;
	public float spawnInterval = 1f;
	public int maxDust = 8;

	List<BuildingDust> dusts = new List<BuildingDust>();
	float timer;

	void Update () {
		// While the list is full the timer does not run, so a freed slot fills one full interval
		// later.
		if(!Game.isPlaying || dusts.Count >= maxDust)return;
		timer += Time.deltaTime;
		if(timer < spawnInterval)return;
		timer = 0;

		// just above the top of the camera's view, anywhere across it
		Camera cam = Camera.main;
		float halfWidth = cam.orthographicSize * cam.aspect;
		Vector3 pos = new Vector3(cam.transform.position.x + Random.Range(-halfWidth, halfWidth), cam.transform.position.y + cam.orthographicSize, transform.position.z);
		BuildingDust dust = Instantiate(dustPrefab, pos, Quaternion.identity) as BuildingDust;
		dust.spawner = this;
		dusts.Add(dust);
	}

	public void Destroy(BuildingDust dust){
		dusts.Remove(dust);
		Object.Destroy(dust.gameObject);
	}
}
