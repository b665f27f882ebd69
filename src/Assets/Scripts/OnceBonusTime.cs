/*
 * Pays six one-time time bonuses. Each frame, Update compares the GamePlayHandler's raw time
 * driven against 60, 90, 120, 180, 240 and 300. On a match, Update sets that check's flag, writes
 * the bonus into QueuedPoints and shows a German or English message.
 */
using UnityEngine;

[RequireComponent (typeof(GamePlayHandler))]
public class OnceBonusTime : MonoBehaviour
{
    [HideInInspector]
    public int  QueuedPoints;
    /// <summary>
    /// These flags are never reset here, so each time bonus pays at most once per instance.
    /// </summary>
    private bool  tbOne ;
    private bool  tbTwo ;
    private bool  tbThree ;
    private bool  tbFour ;
    private bool  tbFive ;
    private bool  tbSix ;
    GamePlayHandler gp ;

    void Start()
    {
        gp = GetComponent<GamePlayHandler>() ;
    }

    void Update()
    {
        // FirstCheck
        if (!tbOne && gp.RawTimeDriven == 60) {
            tbOne = true ;
            // QueuedPoints is assigned, not added to.
            QueuedPoints = 1000 ;
            gp.throwOutMessage("+1.000" + (gSys.Info.SysLang == "German"? " Zeit" : " Time") + " Bonus", true);
        }
        
        // SecondCheck
        if (!tbTwo && gp.RawTimeDriven == 90) {
            tbTwo = true ;
            QueuedPoints = 3000 ;
            gp.throwOutMessage("+2.000" + (gSys.Info.SysLang == "German"? " Zeit" : " Time") + " Bonus", true);
        }
        
        // ThirdCheck
        if (!tbThree && gp.RawTimeDriven == 120) {
            tbThree = true ;
            QueuedPoints = 6000 ;
            gp.throwOutMessage("+4.000" + (gSys.Info.SysLang == "German"? " Zeit" : " Time") + " Bonus", true);
        }

        // ForthCheck
        if (!tbFour && gp.RawTimeDriven == 180) {
            tbFour = true ;
            QueuedPoints = 9500 ;
            gp.throwOutMessage("+9.500" + (gSys.Info.SysLang == "German"? " Zeit" : " Time") + " Bonus", true);
        }

        // FifthCheck
        if (!tbFive && gp.RawTimeDriven == 240) {
            tbFive = true ;
            QueuedPoints = 12000 ;
            gp.throwOutMessage("+20.000" + (gSys.Info.SysLang == "German"? " Zeit" : " Time") + " Bonus", true);
        }
        
        // SixthCheck
        if (!tbSix && gp.RawTimeDriven == 300) {
            tbSix = true ;
            QueuedPoints = 18000 ;
            gp.throwOutMessage("+45.000" + (gSys.Info.SysLang == "German"? " Zeit" : " Time") + " Bonus", true);
        }
    }
}
