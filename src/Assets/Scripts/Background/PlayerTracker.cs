using UnityEngine;

/// <summary>
/// Has no fields or updates; Reset is its only member.
/// </summary>
public class PlayerTracker : MonoBehaviour {
	// BuildingGenerator calls this when the building is rebuilt; the tracker keeps no state of its own
	public void Reset(){
	}
}
