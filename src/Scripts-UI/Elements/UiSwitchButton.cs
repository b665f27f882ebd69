/*
 * A two-state toggle: SetState records the state and enables exactly one of the two textures,
 * while HideSmooth slides both in or out through the UiShwubble each one must carry.
 */
using UnityEngine;

public class UiSwitchButton : MonoBehaviour {
	public GUITexture StateOn, StateOff;
	
	private bool isOn;
	public bool IsOn { get { return isOn; } }
	
	public void SetState(bool on){
		isOn = on;
		StateOn.enabled = on;
		StateOff.enabled = !on;
	}
	
	// visible: slide both states in, else out
	public void HideSmooth(bool visible){
		foreach(GUITexture state in new GUITexture[]{StateOn, StateOff}){
			UiShwubble s = state.GetComponent<UiShwubble>();
			if(visible) s.shwubbleIn();
			else s.shwubbleOut();
		}
	}
}
