/*
 * Runs the statistics menu. Start builds a fixed list of headers, record rows and general rows
 * from gPlayer.Statistics, then measures the row height two frames later to set spacing and scroll
 * limits. Each frame it counts the credit display toward the balance, returns to the main menu on
 * the back button or Escape, and repositions the list from the clamped scroll anchor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatisticsMenuController : MonoBehaviour
{
    #region FIELDS

    public  GUITexture ButtonBack;
    public  GUIText    MoneyField;
    public  GUIText    SeatingField;

    int targetMoney;
    int currentMoney;
    float moneyCountOffset;

    UiClickManager cm;

    float scrollListAnchor   = 0.75f;
    float scrollElementSpace = 0.225f;
    /// <summary>
    /// Placeholder values, used until lateStart replaces the spacing and range.
    /// </summary>
    Range scrollListRange = new Range { Min = 0.75f, Max = 1.38f };

    List<Transform> ScrollList = new List<Transform>();

    #endregion


    void Start()
    {
        cm = GetComponent<UiClickManager>();

        // show current statistics
        targetMoney = gPlayer.Current.Credits;
        // The counter interpolates from zero toward the balance, measured from this moment.
        moneyCountOffset = Time.time;

        SeatingField.text = gSys.Info.formattedSeatInfo(Mathf.RoundToInt(SeatingField.fontSize*0.85f));

        buildList();
        StartCoroutine(lateStart());
    }

    IEnumerator lateStart()
    {
        // Waits two frames before reading the row size, so the rows' own layout has run. buildList
        // always adds 14 elements, which makes the maximum 14 spacings.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        scrollElementSpace = (ScrollList[0].gameObject.GetComponentInChildren<GUITexture>().pixelInset.height + 2) / Screen.height;
        scrollListRange = new Range { Min = 0.8f, Max = scrollElementSpace * 4f + scrollElementSpace * Mathf.Max(0, ScrollList.Count-4) };
    }

    void Update()
    {
        // update the money meter some frames after
        if (currentMoney != targetMoney)
        {   currentMoney = Mathf.RoundToInt(Mathf.Lerp(currentMoney, targetMoney, Time.time - moneyCountOffset));
            // Lerp's factor reaches 1 one second after moneyCountOffset, after which the shown
            // value equals the balance.
            MoneyField.text = currentMoney.ToString("N0").Replace(",", ".");
        }

        // check exit by pressing the back button or key input
        if (cm.Clicked && ButtonBack.HitTest(cm.releasePixel))
        {   gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
            gSys.LoadInfo.Picture = 0;
            gSys.LoadInfo.Scene = "Menu_Main";
            Application.LoadLevel("Loader");
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {   gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
            gSys.LoadInfo.Picture = 0;
            gSys.LoadInfo.Scene = "Menu_Main";
            Application.LoadLevel("Loader");
        }

        // scroll the statistics list
        scrollListAnchor = Mathf.Clamp(scrollListAnchor + Mathf.Clamp(cm.accSmV, -0.05f, 0.05f), scrollListRange.Min, scrollListRange.Max);
        // Per-frame scroll input is capped at ±0.05 before the anchor is clamped. The starting
        // anchor of 0.75 is below lateStart's minimum of 0.8, so the next clamp lifts it.
        scrollingList();
    }

    void buildList()
    {
        // The German texts are used only when the system language is exactly "German".
        bool de = gSys.Info.SysLang == "German";

        // Records Caption
        ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/Statistics/caption_records")) as Transform);

        // Records
        var cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_record")) as StatisticField;
        cur.setInfo(de ? "höchster Punktestand"   : "best score", gPlayer.Statistics.BestScore.ToString());
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_record")) as StatisticField;
        // Stored times are in seconds and turned into a TimeSpan for formattedHMS.
        System.TimeSpan ts = System.TimeSpan.FromSeconds(gPlayer.Statistics.BestTime);
        cur.setInfo(de ? "längster Versuch"       : "longest run", formattedHMS(ts));
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_record")) as StatisticField;
        cur.setInfo(de ? "längste Strecke"        : "longest distance", formattedDist(gPlayer.Statistics.BestDistance));
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_record")) as StatisticField;
        cur.setInfo(de ? "höchste Einnahmen"      : "highest earnings", gPlayer.Statistics.BestEarnings + " Credits");
        ScrollList.Add(cur.transform);

        // General Statistics Caption
        ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/Statistics/caption_general")) as Transform);

        // General Statistics
        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        ts = System.TimeSpan.FromSeconds(gPlayer.Statistics.TotalTimeDriven);
        cur.setInfo(de ? "gesamte Fahrzeit" : "total driving time", formattedHMS(ts));
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        cur.setInfo(de ? "insgesamt zurückgelegt" : "total distance covered", formattedDist(gPlayer.Statistics.TotalDistanceDriven));
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        cur.setInfo(de ? "Endlos-Modus gespielt" : "Endless mode played", gPlayer.Statistics.TotalTries.ToString() + "x");
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        cur.setInfo(de ? "absolvierte Missionen" : "missions completed", gPlayer.Statistics.TotalMissionsDone.ToString());
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        cur.setInfo(de ? "gesammelte Punkte" : "total score", gPlayer.Statistics.TotalScore.ToString("n0").Replace(",", "."));
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        cur.setInfo(de ? "verdient (Endlos-Modus)" : "earnings (endless mode)", gPlayer.Statistics.TotalEarnings.ToString("n0").Replace(",", ".") + " Credits");
        ScrollList.Add(cur.transform);

        cur = Instantiate(Resources.Load<StatisticField>("UI/Statistics/field_general")) as StatisticField;
        cur.setInfo(de ? "verdient (Missionen)" : "earnings (missions)", gPlayer.Statistics.TotalMissionEarnings.ToString("n0").Replace(",", ".") + " Credits");
        ScrollList.Add(cur.transform);

        // Empty filler element
        ScrollList.Add(Instantiate(Resources.Load<Transform>("UI/Statistics/field_empty")) as Transform);
    }

    string formattedHMS(System.TimeSpan span)
    {
        // Hours come from TotalHours, so whole days are folded into hours. Zero parts are left
        // blank but keep their spaces: 3725 s gives "1h 2m 5s", and 65 s gives " 1m 5s". If
        // formatting throws, TimeSpan's own text is returned.
        try 
        {   int hr  = (int)span.TotalHours;
            int min = span.Minutes;
            int sec = span.Seconds;

            return (hr  > 0 ? hr   + "h" : string.Empty) + " " +
                   (min > 0 ? min  + "m" : string.Empty) + " " +
                   (sec > 0 ? sec  + "s" : string.Empty);
        }
        catch
        {   return span.ToString();
        }
    }

    string formattedDist(int dist)
    {
        // Values up to 9997 are shown in metres. Larger ones are shown in kilometres with two
        // decimals: 12345 gives 12.35 km, and 9998 rounds to 10.00 km.
        if (dist < 9998)
        {   return dist+"m";
        }
        else
        {   return (dist/1000f).ToString("N2")+"km";
        }
    }

    string formattedDist(long dist)
    {
        // Same rule as the int overload, for long totals.
        if (dist < 9998)
        {   return dist+"m";
        }
        else
        {   return (dist/1000f).ToString("N2")+"km";
        }
    }

    void scrollingList()
    {
        var index = 0;
        foreach (var el in ScrollList)
        {   el.position = new Vector3(0.5f, scrollListAnchor - scrollElementSpace * index, 0);
            index++;
        }
    }
}
