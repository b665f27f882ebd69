/*
 * Pays six one-time distance bonuses. Each frame, Update compares the GamePlayHandler's raw
 * distance against rising thresholds from 750 to 6000. The first time a threshold is passed,
 * Update sets its flag, writes the bonus into QueuedPoints and shows a German or English message.
 */
using UnityEngine;

[RequireComponent (typeof(GamePlayHandler))]
public class OnceBonusDistance : MonoBehaviour
{

    [HideInInspector]
    public int  QueuedPoints ;
    /// <summary>
    /// These flags start false and nothing here resets them, so each bonus fires at most once for
    /// the life of this component.
    /// </summary>
    private bool  dbOne ;
    private bool  dbTwo ;
    private bool  dbThree ;
    private bool  dbFour ;
    private bool  dbFive ;
    private bool  dbSix ;

    GamePlayHandler gp ;

    void Start()
    {
        // This works because RequireComponent guarantees a GamePlayHandler on the same object.
        gp = GetComponent<GamePlayHandler>() ;
    
    }

    void Update()
    {
        // FirstCheck
        if (!dbOne && gp.RawDistanceCovered > 750) {
            dbOne = true ;
            QueuedPoints = 500 ;
            // The word is German only when SysLang is exactly "German"; any other language gets
            // the English text.
            gp.throwOutMessage("+500" + (gSys.Info.SysLang == "German"? " Distanz" : " Distance") + " Bonus", true);
        }

        // SecondCheck
        if (!dbTwo && gp.RawDistanceCovered > 1500) {
            dbTwo = true ;
            QueuedPoints = 1500 ;
            gp.throwOutMessage("+1.500" + (gSys.Info.SysLang == "German"? " Distanz" : " Distance") + " Bonus", true);
        }

        // ThirdCheck
        if (!dbThree && gp.RawDistanceCovered > 2500) {
            dbThree = true ;
            QueuedPoints = 4000 ;
            gp.throwOutMessage("+4.000" + (gSys.Info.SysLang == "German"? " Distanz" : " Distance") + " Bonus", true);
        }
    
        // ForthCheck
        if (!dbFour && gp.RawDistanceCovered > 3500) {
            dbFour = true ;
            QueuedPoints = 6000 ;
            gp.throwOutMessage("+6.000" + (gSys.Info.SysLang == "German"? " Distanz" : " Distance") + " Bonus", true);
        }

        // FifthCheck
        if (!dbFive && gp.RawDistanceCovered > 4750) {
            dbFive = true ;
            QueuedPoints = 9000 ;
            gp.throwOutMessage("+9.000" + (gSys.Info.SysLang == "German"? " Distanz" : " Distance") + " Bonus", true);
        }
	
		// SixthCheck
		if (!dbSix && gp.RawDistanceCovered > 6000) {
			dbSix = true ;
			QueuedPoints = 12000 ;
			gp.throwOutMessage("+12.000" + (gSys.Info.SysLang == "German"? " Distanz" : " Distance") + " Bonus", true);
		}
    }


}
