/*
 * Lists the player skills in three groups (progress, special and mission skills), numbered from 0
 * upward, with NONE set apart at 100.
 */
using UnityEngine;

public enum SkillNames
{ 
    //progress skills
    OwnersBenefit,
    WorkBenefit,
    ReinforcedChassie,
    LargeTank,

    //special skills
    Bargainer,
    LuckyOvertake,
    ccDouble,
    PrAgent,

    //missions skills
    mTaxi,
    mPizza,
    mExpress,
    mChauffeur,
    mHeavy,
    mTraining,

    NONE = 100

}
