/*
 * Wraps one InControl binding set for menu input and credits each press to the player slot of the
 * device that last gave input, so per-player queries are true only for that slot. A Steam overlay
 * callback sets overlayActive, and every query reports no input while the overlay is open. The
 * instance is a static singleton kept across scene loads.
 */
using UnityEngine;
using InControl;
using Steamworks;

/// <summary>
/// value is the raw axis reading, result is whether the axis was pressed this frame, and
/// playerIndex is the active device's slot.
/// </summary>
public class AxisResult{
	public float value;
	public bool result;
	public int playerIndex;
}

public class FrontEndInput : MonoBehaviour {
	ControlBindings actions;
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	bool overlayActive;
	public static FrontEndInput inst;

	void Awake () {
		inst = this;
		DontDestroyOnLoad(this);
		actions = ControlBindings.CreateWithDefaultBindings();
	}

	void OnGameOverlayActivated( GameOverlayActivated_t pCallback ) {
		if( pCallback.m_bActive != 0 ) {
			overlayActive = true;
		} else {
			overlayActive = false;
		}
	}
	void Start () {
		// The overlay callback is registered only when Steam initialized; otherwise overlayActive
		// stays false.
		if (SteamManager.Initialized){
			m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create( OnGameOverlayActivated );
		}
	}


	/// <summary>
	/// Slot of InputManager.ActiveDevice in ControlBinder.activeDevices, or -1 when it isn't
	/// listed.
	/// </summary>
	public int GetPlayerIndex(){
		for (int i = 0 ; i < ControlBinder.activeDevices.Count ; i++){
			if (ControlBinder.activeDevices[i] == InputManager.ActiveDevice){
				return i;
			}
		}
		return -1;
	}

	public bool GetJumpButton(int playerIndex){
		if (actions.Jump.WasPressed && playerIndex == GetPlayerIndex() && !overlayActive )return true;
		return false;
	}
	public bool GetCancelButton(int playerIndex){
		if (actions.Cancel.WasPressed && playerIndex == GetPlayerIndex() && !overlayActive )return true;
		return false;
	}
	public bool GetStartButton(int playerIndex){
		if (actions.Start.WasPressed && playerIndex == GetPlayerIndex() && !overlayActive )return true;
		return false;
	}

	public bool GetAnyJumpButton(){
		return actions.Jump.WasPressed && !overlayActive ;
	}
	public bool GetAnyCancelButton(){
		return actions.Cancel.WasPressed && !overlayActive ;
	}
	public bool GetAnyStartButton(){
		return actions.Start.WasPressed && !overlayActive ;
	}

	static bool[,] axisToggle = new bool[2,4];
	/// <summary>
	/// Returns null for any slot other than the active device's and while the overlay is open, so
	/// callers must check for null.
	/// </summary>
	public AxisResult GetAxis(int player, bool yAxis){
		if (player != GetPlayerIndex() || overlayActive )return null;
		AxisResult re = new AxisResult();
		if (yAxis){
			re.value = actions.yAxis.Value;
			re.result = actions.yAxis.WasPressed;
		}else{
			re.value = actions.xAxis.Value;
			re.result = actions.xAxis.WasPressed;
		}
		re.playerIndex = GetPlayerIndex();
		return re;
	}

	/// <summary>
	/// Like GetAxis but for whichever device is active; it still returns null while the overlay is
	/// open.
	/// </summary>
	public AxisResult GetAnyAxis(bool yAxis){
		if (overlayActive)return null;
		AxisResult re = new AxisResult();
		if (yAxis){
			re.value = actions.yAxis.Value;
			re.result = actions.yAxis.WasPressed;


		}else{
			re.value = actions.xAxis.Value;
			re.result = actions.xAxis.WasPressed;

		}
		re.playerIndex = GetPlayerIndex();
		return re;
	}
}
