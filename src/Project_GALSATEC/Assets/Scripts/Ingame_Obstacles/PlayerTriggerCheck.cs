/*
 * Reports whether the player's collider is inside this trigger zone and, on request, shows one
 * direction hint for finishing it. The icon, border and time fields are settings that other code
 * reads.
 */
using UnityEngine;
using System.Collections;

public class PlayerTriggerCheck : MonoBehaviour 
{
	public enum BorderTypes
	{
        None = 0,
        Automatic = 1,
        Parking = 2,
        Line = 3,
		Point = 4
	}
    public enum IconTypes
    {
        None = 0,
        Default = 1,
        Checkpoint = 2,
        Timer = 3,
        Briefcase = 4,
        Vegetables = 5,
        WoodnBox = 6
    }

	[HideInInspector]
	public bool 		        Inside;

    public NaviPoint.Directions FinishHint;
    public IconTypes            Icon = IconTypes.Default;
	public BorderTypes	        Border = BorderTypes.Automatic;
    public float                TimeToPass = 30f;

    public bool                 AllowFinishHint = true;

	void OnTriggerEnter (Collider col)
	{
		// |= and &= leave the flag unchanged for colliders without the player tag.
		Inside |= col.gameObject.tag == "PlayerCollider";
	}
	void OnTriggerExit (Collider col)
	{
		Inside &= col.gameObject.tag != "PlayerCollider";
	}

    public void ShootFinishHint()
    {
        if(AllowFinishHint)
        {
            StartCoroutine(delayedHint());
        }
    }

    /// <summary>
    /// Waits 0.8 seconds of scaled time, then spawns the hint prefab for the direction.
    /// </summary>
    private IEnumerator delayedHint()
    {
        yield return new WaitForSeconds(0.8f);

        switch (FinishHint)
        {
            case NaviPoint.Directions.Straigth:
                Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_straight"));
                break;

            case NaviPoint.Directions.TurnLeft:
                Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_left"));
                break;

            case NaviPoint.Directions.TurnRight:
                Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_right"));
                break;

            default:
                Debug.LogWarning("[Zone '" + this.name + "']: Try to shoot a invalid NaviHint case! ('" + FinishHint.ToString() + "' can not be a FinishHint).");
                break;
        }
        
        // Cleared after the switch in every case, including the warning case, so the hint is shown
        // once.
        AllowFinishHint = false;
    }
}
