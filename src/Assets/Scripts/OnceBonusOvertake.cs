/*
 * Pays points for passing NPC cars closely. Each physics step casts a sideways ray from two corner
 * points of the player car. A hit counts when it lands on an NPC car 0.1 to 1.4 m away while the
 * player is above 50 km/h, is not immune, has no points waiting, and that car's uid is not yet
 * recorded. The uid is then recorded, and points come from speed tier and closeness, plus a
 * possible skill-based critical. A coroutine started on the first step trims the uid list every 12
 * seconds, so a car can pay again once its uid is dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(GamePlayHandler))]
public class OnceBonusOvertake : MonoBehaviour
{
    [HideInInspector]
    public List<int>  overtakedCarsQueue = new List<int>() ;
    [HideInInspector]
    public int  QueuedPoints ;
    private bool unqueueOvertakeIDs;
    /// <summary>
    /// Max matches the 1.4 in the closeness formula, so closeness runs from 0 at 1.4 m up to 1.3 at
    /// 0.1 m.
    /// </summary>
    Range  passHitRange = new Range(){ Min = 0.1f, Max = 1.4f}  ;
    private bool  DE ;
    /// <summary>
    /// The player's LuckyOvertake level, read once at start and used by criticalOvertake.
    /// </summary>
    private int skillPower ;

    GamePlayHandler gp ;
    Transform pRayFL ;
    Transform pRayFR  ;

    void Start()
    {
        // Searches the whole scene, so the handler need not sit on this object.
        gp = GameObject.FindObjectOfType<GamePlayHandler>().GetComponent<GamePlayHandler>() ;
        skillPower = gPlayer.Current.SkillLevel(SkillNames.LuckyOvertake) ;

		// Indices 2 and 3 of forcePoints serve as ray origins, so the array needs at least four
		// entries.
		pRayFL = gp.pGet.forcePoints[2] ;
		pRayFR = gp.pGet.forcePoints[3] ;
        DE = gSys.Info.SysLang == "German" ;
    }

    void FixedUpdate()
    {
        // An exception in either call is logged and swallowed; if the first call throws, the
        // second is skipped for that step.
        try {
            // The first ray points along -right and the second along +right, so the two rays look
            // out to opposite sides.
            bonusForPassing(pRayFL.position, -pRayFL.right);
            bonusForPassing(pRayFR.position, pRayFR.right);
        } catch { 
            Debug.LogWarning("[OnceBonusOvertake]: Reference exception was catched."); 
        }
    }

    void bonusForPassing(Vector3 origine, Vector3 dir)
    {
        RaycastHit  hit;
        // The ray reaches 5 m, but the range check then accepts only 0.1 to 1.4 m. The NpcDefault
        // must sit on the parent of the collider that was hit.
        if (QueuedPoints == 0 && gp.pKmh > 50 && !gp.pGet.immun && Physics.Raycast(origine, dir, out hit, 5)
        && passHitRange.InsideIncl(hit.distance) && hit.collider
        && hit.collider.transform.parent
        && hit.collider.transform.parent.GetComponent<NpcDefault>()
        && !overtakedCarsQueue.Contains(hit.collider.transform.parent.GetComponent<NpcDefault>().uid))
        {

            // Cache overtaken npc
            overtakedCarsQueue.Add ( hit.collider.transform.parent.GetComponent<NpcDefault>().uid );

            // Calculations ...
            float closeness = 1.4f - hit.distance ;

            // Tiers by km/h: below 70 ×0.2, below 120 ×0.25, below 180 ×0.5, below 200 ×0.75, else
            // ×1.5. Example: at 100 km/h with a 0.4 m hit, closeness is 1.0, base is 25 and points
            // are 50; a critical raises this to 100.
            if (gp.pKmh < 70)
            {
                float basePoints = gp.pKmh * 0.20f;
                float points = basePoints + basePoints * closeness;
                float criticalPoints = criticalOvertake(points);
                QueuedPoints = Mathf.RoundToInt(points + criticalPoints) ;
                // The third argument marks the message as a critical.
                gp.throwOutMessage("+" + Mathf.Round(points + criticalPoints) + (DE? " Überholbonus" : " Overtake"), true, criticalPoints > 0);
            }
            else if (gp.pKmh < 120)
            {
                float basePoints = gp.pKmh * 0.25f;
                float points = basePoints + basePoints * closeness;
                float criticalPoints = criticalOvertake(points);
                QueuedPoints = Mathf.RoundToInt (points + criticalPoints) ;
                gp.throwOutMessage("+" + Mathf.Round(points + criticalPoints) + (DE? " Überholbonus" : " Overtake"), true, criticalPoints > 0);
            }
            else if (gp.pKmh < 180)
            {
                float basePoints = gp.pKmh * 0.5f;
                float points = basePoints + basePoints * closeness;
                float criticalPoints = criticalOvertake(points);
                QueuedPoints = Mathf.RoundToInt (points + criticalPoints) ;
                gp.throwOutMessage("+" + Mathf.Round(points + criticalPoints) + (DE? " Überholbonus" : " Overtake"), true, criticalPoints > 0);
            }
            else if (gp.pKmh < 200)
            {
                float basePoints = gp.pKmh * 0.75f;
                float points = basePoints + basePoints * closeness;
                float criticalPoints = criticalOvertake(points);
                QueuedPoints = Mathf.RoundToInt (points + criticalPoints) ;
                gp.throwOutMessage("+" + Mathf.Round(points + criticalPoints) + (DE? " Überholbonus" : " Overtake"), true, criticalPoints > 0);
            }
            else
            {
                float basePoints = gp.pKmh * 1.5f;
                float points = basePoints + basePoints * closeness;
                float criticalPoints = criticalOvertake(points);
                QueuedPoints = Mathf.RoundToInt (points + criticalPoints) ;
                gp.throwOutMessage("+" + Mathf.Round(points + criticalPoints) + (DE? " Überholbonus" : " Overtake"), true, criticalPoints > 0);
            }
        }

        //Unqueue Handler
        if (!unqueueOvertakeIDs){
          // The flag is set once and nothing here clears it, so only one trimming coroutine ever
          // runs.
          unqueueOvertakeIDs = true;
          StartCoroutine(unqueueNpcUID());
        }
    }

    IEnumerator unqueueNpcUID(){
        while(unqueueOvertakeIDs) {
          yield return new WaitForSeconds(12f);
          // Every 12 s, more than 20 entries lose the oldest 10; 1 to 20 entries lose only the
          // oldest one.
          int length = overtakedCarsQueue.Count;
          if(length > 0) {
            if(length > 20) {
              overtakedCarsQueue.RemoveRange(0, 10);
            }else {
              overtakedCarsQueue.RemoveAt(0);
            }
          }
        }
    }

    //Critical Passing
    float criticalOvertake(float value)
    {
        // The chance in percent is Factor × skillPower; calcref scales it to 0–100000. Example:
        // Factor 2 and power 5 give 10%, so calcref is 10000.
        float skillvalue = gSkillReg.Skills[SkillNames.LuckyOvertake].Factor;
        float calclucky = skillvalue * skillPower; // Value * Power%
        float calcref = 100000f * (calclucky / 100f) ;

        if (UnityEngine.Random.Range (0F, 100000F) < calcref){ 
            // A critical returns the same value, doubling the overtake's points; at 100% or more
            // every pass is critical.
            return value;
        }else{
            return 0;
        }
    }
}
