/*
 * Turns the player's movement into a running score each frame and shows it on the Pointometer when
 * one exists. Distance driven is scaled by the sum of the available multiplier components, then
 * one-time bonuses queued by other components are added unmultiplied and cleared. The floored
 * total is written to both finalPoints and the GamePlayHandler. All helper components are optional
 * and are looked up once in Start.
 */
using UnityEngine;

[RequireComponent(typeof(GamePlayHandler))]
public class PointsCalculation : MonoBehaviour
{

    private bool                    visualize;

    [HideInInspector]
    public float                    pointsTotal;
    [HideInInspector]
    public float                    pointsThisFrame;
    private float                   finalMultiplier;
    public int                      finalPoints;
    /// <summary>
    /// Player position from the previous frame, used to measure distance moved.
    /// </summary>
    private Vector3                 pLastPos;

    private GamePlayHandler         gp;

    // Multiplier - References
    private MultiplierFromSpeed     mulSpeed;
    private MultiplierFromLanes     mulLanes;
    private MultiplierFromOpposite  mulOpposite;
    private MultiplierFromOvertake  mulOvertake;

    // + Points - References
    private OnceBonusOvertake       onceOvertake;
    private OnceBonusDistance       onceDistance;
    private OnceBonusTime           onceTime;

    // Visualization - References
    private Pointometer             vis;

    void Start() 
    {
        gp = GetComponent<GamePlayHandler>();

        // Safebreaks
        if (FindObjectOfType<Pointometer>())
            vis = FindObjectOfType<Pointometer>().GetComponent<Pointometer>();

        // Looked up once; a Pointometer added later is never used.
        visualize = vis != null;

        if (FindObjectOfType<MultiplierFromSpeed>())
            mulSpeed = GetComponent<MultiplierFromSpeed>();

        if (FindObjectOfType<MultiplierFromLanes>())
            mulLanes = GetComponent<MultiplierFromLanes>();

        if (FindObjectOfType<MultiplierFromOpposite>())
            mulOpposite = GetComponent<MultiplierFromOpposite>();

        if (FindObjectOfType<MultiplierFromOvertake>())
            mulOvertake = GetComponent<MultiplierFromOvertake>();

        if (FindObjectOfType<OnceBonusOvertake>())
            onceOvertake = GetComponent<OnceBonusOvertake>();

        if (FindObjectOfType<OnceBonusDistance>())
            onceDistance = GetComponent<OnceBonusDistance>();

        if (FindObjectOfType<OnceBonusTime>())
            onceTime = GetComponent<OnceBonusTime>();

        // Seeding the last position here keeps the first frame from counting the distance from the
        // origin.
        pLastPos = gp.pTrans.position;
    }

    void Update()
    {
        // Safebreak - Multipliers
        float fromSpeed         = 0f;
        float fromLanes         = 0f;
        float fromOpposite      = 0f;
        float fromExcitement    = 0f;

        if(mulSpeed)
            fromSpeed = mulSpeed.FinalMultiplier;

        if (mulLanes)
            fromLanes = mulLanes.FinalMultiplier;

        if (mulOpposite)
            fromOpposite = mulOpposite.FinalMultiplier;

        // Accumulate Multipliers
        finalMultiplier = (gp.driveOnSidewalk)
                          ? 0f
                          : fromSpeed + fromLanes + fromOpposite + fromExcitement;

        // Calculate Points
        pointsThisFrame = Vector3.Distance(gp.pTrans.position, pLastPos);
        // Points are distance plus distance times multiplier, scaled by 0.1. For example, 2 units
        // at multiplier 0.5 gives (2 + 1) * 0.1 = 0.3.
        pointsTotal += (gp.driveOnSidewalk)
                       ? 0f
                       : (pointsThisFrame + (pointsThisFrame * finalMultiplier)) * 0.1f;
        pLastPos = gp.pTrans.position;

        // + Calculate Points
#region + ONCE is for when you get them for example at the crossing. They are single shots -- that means they do NOT get multiplied, the'll just added.

        // OnceBonus: Overtaken cars
        if (onceOvertake && onceOvertake.QueuedPoints > 0)
        {
            pointsTotal += onceOvertake.QueuedPoints;

            // Shoot calculated Experience to Multiplier
            if (mulOvertake)
                mulOvertake.InputExperience = onceOvertake.QueuedPoints;

            // Reset State
            onceOvertake.QueuedPoints = 0;
        }

        // OnceBonus: Driven kilometers
        if (onceDistance && onceDistance.QueuedPoints > 0)
        {
            pointsTotal += onceDistance.QueuedPoints;
            onceDistance.QueuedPoints = 0;
        }

        // OnceBonus: Spared seconds after completed timed trigger
        if (onceTime && onceTime.QueuedPoints > 0)
        {
            pointsTotal += onceTime.QueuedPoints;
            onceTime.QueuedPoints = 0;
        }
#endregion


        // Save final points at supervisor
        finalPoints = gp.resultingPoint = Mathf.FloorToInt(pointsTotal);

        // Visualize
        if(visualize)
        {
            vis.setScore(finalPoints);
            // Shown as 1 plus the sum, since the distance formula already counts the base distance
            // once.
            vis.setMultiplier(1f + finalMultiplier);
        }
    }
}
