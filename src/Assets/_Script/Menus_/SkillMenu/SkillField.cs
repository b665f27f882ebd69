/*
 * Draws one skill entry in the skill menu and animates its level display. SetupField has to run
 * first: it copies the skill's data from gSkillReg, instantiates the background through loadField,
 * lays out the textures, and keeps either the circle set or the passive circle. It ends by calling
 * UpdateField, which stores the level and refreshes the price or bonus text. For non-passive
 * skills UpdateField also restarts animToLevel, which starts a fade coroutine per circle and, at
 * level 5 or the maximum, a pulse coroutine. After the first UpdateField, Update hides the
 * graphics while the object sits outside the vertical screen band.
 */
using UnityEngine;
using System.Collections;

public class SkillField : MonoBehaviour
{
    public SkillNames SkillName;
    public bool Passive;
    /// <summary>
    /// Palette for circle fades and sell-text colours. The nested class is marked Serializable, so
    /// its values can be edited in the Inspector.
    /// </summary>
    public CircleColorLib CircleColors;
    public GUITexture CircleBlank;
    public GUITexture CirclePassive;
    /// <summary>
    /// Non-passive fields need at least five entries here and in CirclesGlow, because animToLevel
    /// indexes elements 0 to 4.
    /// </summary>
    public GUITexture[] CirclesSolid;
    public GUITexture[] CirclesGlow;
    public GUIText SkillLevel;
    public GUIText CurrentBonus;
    public GUIText SellInfo;

    /// <summary>
    /// Set by the first UpdateField call. Until then Update treats the field as on screen and keeps
    /// every graphic shown.
    /// </summary>
    private bool alive;

    #region COLOR LIBRARY

    [System.Serializable]
    public class CircleColorLib
    {    public Color Invisible     = Color.clear;
         public Color TurnOneBase   = Color.grey;
         public Color TurnOneGlow   = Color.grey;
         public Color TurnOnePulse  = Color.grey;
         public Color TurnTwoBase   = Color.grey;
         public Color TurnTwoGlow   = Color.grey;
         public Color TurnTwoPulse  = Color.grey;
         public Color SellText      = Color.white;
         public Color SellTextExpansive = Color.yellow;
         public Color SellTextMax   = Color.red;
    }

    #endregion

    #region DATA
    
    [HideInInspector]
    public bool SkillIsPercentage = true;

    [HideInInspector]
    public int maxLevel = 10;

    [HideInInspector]
    public int currentLevel;

    [HideInInspector]
    public GUITexture Field;

    string CaptionCurrent;
    string CaptionSell;
    string CaptionMax;

    bool graphicsVisible = true;
    float factorPerLevel = 1f;

    /// <summary>
    /// Bounds on transform.position.y, which for GUITexture objects is in viewport units. The 0.05
    /// margin beyond each edge keeps a field drawn while it is only partly off screen.
    /// </summary>
    Range offTheScreenRange = new Range { Min = -0.05f, Max = 1.05f };
    
    #endregion


    void Awake()
    {
        // Only the exact value "German" selects the German captions; any other language falls back
        // to English.
        if (gSys.Info.SysLang == "German")
        {
            CaptionCurrent = "Derzeit: ";
            CaptionSell    = "Nächstes Level: ";
            CaptionMax     = "Maximales Level erreicht.";
        }
        else
        {
            CaptionCurrent = "Current: ";
            CaptionSell    = "Next Level: ";
            CaptionMax     = "Maximum level reached.";
        }
    }

    void Update()
    {
        // Visibility is only toggled when the state changes, so the texture loops in setVisibility
        // do not run every frame.
        if (alive && !offTheScreenRange.InsideIncl(transform.position.y))
        { if (graphicsVisible) setVisibility(false); }
        else
        { if (!graphicsVisible) setVisibility(true); }
    }

    void setVisibility(bool visible)
    {
        // For passive fields CircleBlank already points at the passive circle, and both circle
        // arrays have been emptied by SetupField.
        Field.enabled       = CircleBlank.enabled = visible;

        if (!Passive)
        {
            foreach (var circleSolid in CirclesSolid)
            { circleSolid.enabled = visible; }

            foreach (var circleGlow  in CirclesGlow)
            { circleGlow.enabled  = visible; }
        }

        graphicsVisible = visible;
    }

    /// <summary>
    /// Can be called again after a purchase. Each call starts a new animToLevel that replays the
    /// circles from level 0.
    /// </summary>
    public void UpdateField(int level)
    {    
        currentLevel = level;

        if (!Passive)
        {
            // At the maximum level there is no further entry in Costs to read, so the cap message
            // is shown instead.
            if (currentLevel < maxLevel)
            {   int costs    = gSkillReg.Skills[SkillName].Costs[currentLevel];
                int credits  = gPlayer.Current.Credits;
                // With a culture that groups digits by commas, 12500 becomes "12,500" and then
                // "12.500". The colour shows whether the player's current credits cover the price.
                SellInfo.text = CaptionSell + costs.ToString("N0").Replace(",", ".") + " Credits";
                SellInfo.color = (costs <= credits) ? CircleColors.SellText : CircleColors.SellTextExpansive;
            }
            else
            {
                SellInfo.text  = CaptionMax;
                SellInfo.color = CircleColors.SellTextMax;
            }
            // Passive skills have no circles, so only their bonus text changes. For example,
            // Factor 2 at level 3 gives "Current: 6%" for a percentage skill, or "Current: +6"
            // otherwise.
            StartCoroutine(animToLevel(currentLevel));
        }
        else
        {   CurrentBonus.text = CaptionCurrent + ((!SkillIsPercentage)?"+":string.Empty) + (factorPerLevel * currentLevel) + ((SkillIsPercentage)?"%":string.Empty);
        }

        alive = true;
    }

    public void SetPassiveText(string msg)
    {
        if (Passive) SellInfo.text = msg;
    }


    IEnumerator animToLevel(int level)
    {    
        // Runs one step per level, 0.2 s apart, so level 7 takes 1.4 s. Steps 0 to 4 fade circles
        // 0 to 4 in from invisible to the first-turn colour. Steps 5 and up recolour the same
        // circles to the second-turn colour: at level 7, steps 5 and 6 hit circles 0 and 1. The
        // element index stays within 0 to 4 only while the level is at most 10.
        for (int i = 0, l = level; i < l; i++)
        {   int         elementId = i < 5 ? i : i - 5;
            Color startingColorBase = i < 5 ? CircleColors.Invisible : CircleColors.TurnOneBase;
            Color   targetColorBase = i < 5 ? CircleColors.TurnOneBase : CircleColors.TurnTwoBase;
            Color startingColorGlow = i < 5 ? CircleColors.Invisible : CircleColors.TurnOneGlow;
            Color   targetColorGlow = i < 5 ? CircleColors.TurnOneGlow : CircleColors.TurnTwoGlow;

            SkillLevel.text = "Lv." + (i + 1);
            CurrentBonus.text = CaptionCurrent + ((!SkillIsPercentage)?"+":string.Empty) + (factorPerLevel * (i+1)) + ((SkillIsPercentage)?"%":string.Empty);

            StartCoroutine(solidElementFade(CirclesSolid[elementId], startingColorBase, targetColorBase));
            StartCoroutine(glowElementFade(CirclesGlow[elementId], startingColorGlow, targetColorGlow));
            yield return new WaitForSeconds(0.2f);
        }

        // Level 0 skips the loop, so the texts are set to zero here. A full first turn (5) or the
        // maximum level starts a pulse in the matching colour.
        if (level == 0)
        {   SkillLevel.text = "Lv.0";
            CurrentBonus.text = CaptionCurrent + ((!SkillIsPercentage)?"0":string.Empty) + ((SkillIsPercentage)?"0%":string.Empty);
        }
        else
        if (level == 5)
        {   StartCoroutine(glowElementPulse(CircleColors.TurnOnePulse));
        }
        else
        if (level == maxLevel)
        {   StartCoroutine(glowElementPulse(CircleColors.TurnTwoPulse));
        }
    }

    /// <summary>
    /// Fades over 0.4 s. The final assignment sets the exact target colour after the last frame
    /// step.
    /// </summary>
    IEnumerator solidElementFade(GUITexture element, Color from, Color to)
    {
        float timeStamp = Time.time;
        float lerp = 0;

        while (lerp < 1)
        {   lerp = (Time.time - timeStamp) / 0.4f;
            element.color = Color.Lerp(from, to, lerp);
            yield return new WaitForEndOfFrame();
        }
        element.color = to;
    }

    IEnumerator glowElementFade(GUITexture element, Color from, Color to)
    {   
        float timeStamp = Time.time;
        float lerp = 0;

        while (lerp < 1)
        {   lerp = (Time.time - timeStamp) / 0.4f;
            element.color = Color.Lerp(from, to, lerp);
            yield return new WaitForEndOfFrame();
        }
        element.color = to;
        // After reaching its target, the glow fades back to invisible over 0.2 s, so each new
        // level shows as a short flash.
        StartCoroutine(glowElementFadeOut(element, to, CircleColors.Invisible));
    }

    IEnumerator glowElementFadeOut(GUITexture element, Color from, Color to)
    {
        float timeStamp = Time.time;
        float lerp = 0;

        while (lerp < 1)
        {   lerp = (Time.time - timeStamp) / 0.2f;
            element.color = Color.Lerp(from, to, lerp);
            yield return new WaitForEndOfFrame();
        }
        element.color = to;
    }

    /// <summary>
    /// Waits 1 s so the per-level flashes finish first. Every glow circle then ping-pongs between
    /// invisible and the target colour, with a 2 s cycle. The loop ends, clearing the glows, once
    /// UpdateField moves currentLevel off 5 and off the maximum.
    /// </summary>
    IEnumerator glowElementPulse(Color targetColor)
    {
        float   t = 0;
        float tStamp = Time.time;
        yield return new WaitForSeconds(1);

        while (currentLevel == 5 || currentLevel == maxLevel)
        {   t = Mathf.PingPong(Time.time - tStamp, 1f);
            foreach (var gt in CirclesGlow)
            {   gt.color = Color.Lerp(CircleColors.Invisible, targetColor, t);
            }
            yield return new WaitForEndOfFrame();
        }

        foreach (var gt in CirclesGlow)
        {   gt.color = CircleColors.Invisible;
        }
    }

    /// <summary>
    /// This functions setups all elements of the skill field. 
    /// Passives have their own layouts and have no circle elements.
    /// </summary>
    /// <param name="skill">The skill this field should represent.</param>
    /// <param name="level">The level the skill is on.</param>
    public void SetupField(SkillNames skill, int level)
    {
        // Everything about the skill is read from its gSkillReg entry. SkillIsPercentage is not
        // set here; the caller has to set it beforehand.
        SkillName = skill;
        Passive   = gSkillReg.Skills[skill].Passive;
        maxLevel  = gSkillReg.Skills[SkillName].LevelMax;
        factorPerLevel = gSkillReg.Skills[SkillName].Factor;

        loadField(gSkillReg.Skills[skill].FieldFileName);

        // apply position-coordination of textures
        float cbWidth2 = Field.pixelInset.width * 0.5f;
        // Half sizes are used because inset coordinates are relative to the object's position,
        // which is the field's centre.
        float cbHeight2 = Field.pixelInset.height * 0.5f;
        float width = CircleBlank.pixelInset.width;
        float height = CircleBlank.pixelInset.height;
        float height2 = height * 0.5f;
        
        // transfer common texture position and size to all elements
        CircleBlank.pixelInset = CirclePassive.pixelInset = new Rect(-cbWidth2, cbHeight2 - height, width, height);

        // handle some layout elements in different manners, depending on the skillField subtype
        if (!Passive)
        {   // reset standard elements to fit definition
            // Every circle layer shares the blank circle's rectangle and starts invisible, so
            // animToLevel fades them in from nothing.
            foreach (GUITexture tio in CirclesSolid) { tio.pixelInset = CircleBlank.pixelInset; tio.color = CircleColors.Invisible;}
            foreach (GUITexture tg  in CirclesGlow) {  tg.pixelInset = CircleBlank.pixelInset; tg.color  = CircleColors.Invisible;}
            
            Destroy(CirclePassive.gameObject);
            CirclePassive = null;

            // Centres the level label on the circle.
            SkillLevel    .pixelOffset = new Vector2(CircleBlank.pixelInset.x + width * 0.5f, CircleBlank.pixelInset.y + height2);
        }
        else
        {   // reset non-passive elements
            // Empty arrays replace the destroyed circles, so loops over them in setVisibility and
            // glowElementPulse run zero times.
            foreach (GUITexture tio in CirclesSolid) { Destroy(tio.gameObject); } CirclesSolid = new GUITexture[0];
            foreach (GUITexture tg  in CirclesGlow)  { Destroy( tg.gameObject); } CirclesGlow  = new GUITexture[0];
            
            Destroy(CircleBlank.gameObject);
            // From here on, CircleBlank refers to the passive circle, so later layout and
            // setVisibility work on it. The passive level comes from gSkillReg, not from the
            // caller's argument.
            CircleBlank = CirclePassive;

            level = gSkillReg.GetPassiveSkillLevel(skill);
        }

        // The bonus text sits under the circle, near the field's bottom. The sell text goes to the
        // bottom-right, offset by fractions of the font size.
        CurrentBonus.pixelOffset = new Vector2(CircleBlank.pixelInset.x + width * 0.5f, cbHeight2 - Field.pixelInset.height + CurrentBonus.font.fontSize * 0.25f);
        SellInfo    .pixelOffset = new Vector2(cbWidth2 - SellInfo.font.fontSize * 0.25f, -cbHeight2 - SellInfo.font.fontSize * 0.5f);
        SellInfo    .fontStyle = FontStyle.Bold;

        // Called last so the texts and the alive flag apply to the finished layout.
        UpdateField(level);
    }

    void loadField(string filename)
    {
        // Loads the background prefab named by the registry under UI/Skill. It is parented at
        // local zero, so it moves with this object when the list scrolls.
        Field = Instantiate(Resources.Load<GUITexture>("UI/Skill/" + filename)) as GUITexture;
        Field.transform.parent = transform;
        Field.transform.localPosition = Vector3.zero;
    }
}
