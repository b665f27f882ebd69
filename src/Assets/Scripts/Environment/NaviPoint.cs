/*
 * Spawns a navigation hint prefab from Resources when the player's collider leaves this trigger.
 * Moving roughly along this point's forward axis shows the hint for Direction; moving against it
 * shows the wrong-way hint only when CanPassedWrong is set. A live hint in the hint field blocks
 * another spawn.
 */
using UnityEngine;

public class NaviPoint : MonoBehaviour {

    public Directions Direction;
    public bool CanPassedWrong = true;
    [HideInInspector]
    public NaviHint hint;

    GamePlayHandler gp;
    
    // Use this for initialization
	void Start () {
        // Needs a scene object named Supervisor that carries a GamePlayHandler.
        gp = GameObject.Find("Supervisor").GetComponent<GamePlayHandler>();
	}

    void OnTriggerExit(Collider info)
    {
        if (!hint && info.tag == "PlayerCollider")
        {
            // Under 100 degrees between the player's forward and this point's forward counts as
            // passing the right way.
            if (Vector3.Angle(gp.pTrans.forward, transform.forward) < 100)
            {
                switch (Direction)
                {
                    case Directions.Straigth:
                        hint = Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_straight")) as NaviHint;
                        break;
                    case Directions.TurnLeft:
                        hint = Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_left")) as NaviHint;
                        break;
                    case Directions.TurnRight:
                        hint = Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_right")) as NaviHint;
                        break;
                    case Directions.SlowDown:
                        hint = Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_slow")) as NaviHint;
                        break;
                }
            }
            else if(CanPassedWrong)
            {
                hint = Instantiate(Resources.Load<NaviHint>("UI/Navi/hint_wrong")) as NaviHint;
            }
        }
    }

    public enum Directions
    {
        Straigth,
        TurnLeft,
        TurnRight,
        SlowDown
    }
}
