/*
 * Runs the skill menu. On start it builds a vertical list of SkillField entries, one for each
 * registry skill, with an empty filler at each end. Each frame it either polls an open purchase
 * dialog or scrolls the list and checks clicks. A click on an affordable or unaffordable
 * non-passive skill opens the matching dialog. On confirmation the stored price is deducted, the
 * skill level is raised, and every field is refreshed. The credit display counts toward the new
 * balance, and both the back button and Escape return to the main menu through the loader scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillMenuController : MonoBehaviour
{   
    // VISIBLE ELEMENTS

    public GUIText       MoneyField;
    public GUIText       SeatingField;
    public GUITexture    ButtonBack;
    public List<SkillField> ClickableList;
    public List<Transform>  ScrollListElements;

    // INTERNAL VARIABLES
    
    bool dialogActive;
    /// <summary>
    /// Set at the end of loadSkills. Until then, Update only runs the money counter.
    /// </summary>
    bool loadingDone;

    int targetMoney;
    int currentMoney;
    /// <summary>
    /// Time.time at the last purchase, used as the start of the money counter's interpolation.
    /// </summary>
    float moneyCountOffset;

    SkillField selectedField;
    UniversalDialog dialog;
    
    float scrollElementSpace = 0.21f;
    float ScrollListAnchor  = 0.70f;

    Range ScrollListRange;
    UiClickManager cm;


    // INNER CODE

    void Start()
    {
        cm = GetComponent<UiClickManager>();

        targetMoney = gPlayer.Current.Credits;

        loadSkills();

        // Spacing comes from the first list entry's height as a fraction of screen height; when
        // the list starts empty, that entry is the filler added by loadSkills. The anchor may
        // range from 4.5 spacings up by one spacing per element beyond five. At 108 px on a 720 px
        // screen, with 12 elements, that is 0.675 to 1.725.
        scrollElementSpace = ScrollListElements[0].guiTexture.pixelInset.height / Screen.height;
        ScrollListRange = new Range { Min = scrollElementSpace * 4.5f, Max = scrollElementSpace * 4.5f + scrollElementSpace * Mathf.Max(0, ScrollListElements.Count-5) };

        SeatingField.text = gSys.Info.formattedSeatInfo(Mathf.RoundToInt(SeatingField.fontSize*0.85f));
    }

    void Update()
    {
        // listen to dialog menu, kill it, if closed
        if (dialogActive) 
        {   handleDialogRespond();
        }
        else if (loadingDone) {

        // scroll the building block lists
        ScrollListAnchor = Mathf.Clamp(ScrollListAnchor + Mathf.Clamp(cm.accSmV, -0.05f, 0.05f), ScrollListRange.Min, ScrollListRange.Max);
        // Scroll input is capped at 0.05 viewport units per frame, and the anchor is clamped to
        // the range set in Start.
        ScrollList();

        // handle clickable elements
        foreach (var skillField in ClickableList)
        {   if (cm.Clicked &&
                !skillField.Passive &&
                !dialogActive &&
                skillField.Field.HitTest(cm.releasePixel) &&
                skillField.currentLevel < skillField.maxLevel
                )
            {   // assign new dialog                                        
                // Reached only for a released click on a non-passive field below its maximum level
                // while no dialog is open. An affordable price shows the full cost. Otherwise the
                // shortfall is shown: a cost of 5000 with 3200 credits shows 1800. storeValue
                // always holds the full cost, which handleDialogRespond deducts.
                int costs   = gSkillReg.Skills[skillField.SkillName].Costs[skillField.currentLevel];
                int credits = gPlayer.Current.Credits;
                bool valid  = (costs <= credits);
                string skillName = gSys.Info.SysLang == "German" ? gSkillReg.Skills[skillField.SkillName].shownNameDE : gSkillReg.Skills[skillField.SkillName].shownNameEN; 
                string dialPath = valid ? "UI/Dialogs/Credits_Purchase" : "UI/Dialogs/Credits_PurchaseInvalid";

                string[] strings = new string[3] {"'"+skillName+"'", (valid ? costs : costs-credits).ToString("N0").Replace(",",".") + " Credits", string.Empty};
                dialog = Instantiate(Resources.Load<UniversalDialog>(dialPath), new Vector3(0.5f, 0.5f, 0), Quaternion.identity) as UniversalDialog;
                dialog.setInfos(strings);
                dialog.storeValue = costs;             // store value shown in this dialog
                
                selectedField = skillField;
                dialogActive = true;

                callSound("popup");
            }
        }

        // handle back button
        if (cm.Clicked && ButtonBack.HitTest(cm.releasePixel))
        {   callSound("button");
            // The back button and Escape both set the loader's caption, picture and target scene,
            // then load the loader scene, which leads to Menu_Main.
            gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
            gSys.LoadInfo.Picture = 0;
            gSys.LoadInfo.Scene = "Menu_Main";
            Application.LoadLevel("Loader");
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {   callSound("button");
            gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
            gSys.LoadInfo.Picture = 0;
            gSys.LoadInfo.Scene = "Menu_Main";
            Application.LoadLevel("Loader");
        }

        }
            
        // update the money meter some frames after
        if (currentMoney != targetMoney)
        {   currentMoney = Mathf.RoundToInt(Mathf.Lerp(currentMoney, targetMoney, Time.time - moneyCountOffset));
            // This block sits outside the dialog check, so it also runs while a dialog is open.
            // Lerp's factor is the time since moneyCountOffset; once that reaches 1, Lerp returns
            // the target exactly, and the counter stops.
            MoneyField.text = currentMoney.ToString("N0").Replace(",",".");
        }
    }

    void handleDialogRespond()
    {
        // Only responses 1 and 6 are handled; any other value leaves the dialog open, and it is
        // polled again next frame.
        var result = dialog.respond;
        if (result == 1)
        {   callSound("button");
            dialog.allowDestroy = true;
            dialog = null;
            selectedField = null;
            dialogActive = false;
        }
        else
        if (result == 6)
        {   gPlayer.MoneySub(dialog.storeValue);
            targetMoney = gPlayer.Current.Credits;
            moneyCountOffset = Time.time;

            // now upgrade skill
            gSkillReg.SetSkillLevel(selectedField.SkillName, gPlayer.Current.SkillLevel(selectedField.SkillName) + 1);
            updateAllSkills();

            // destroy dialog and release menu
            dialog.allowDestroy = true;
            dialog = null;
            selectedField = null;
            dialogActive = false;
        }
    }

    void loadSkills()
    {
        // One filler goes at each end, so the first and last skills can scroll clear of the list
        // edges.
        ScrollListElements.Add(Instantiate(Resources.Load<Transform>("UI/Skill/field_empty")) as Transform);

        for (int i = 0, l = gSkillReg.Skills.Count; i < l; i++)
        {   SkillField skillField = Instantiate(Resources.Load<SkillField>("UI/Skill/SkillBrowserField")) as SkillField;
            // Assumes the registry is keyed by SkillNames values 0 to Count−1, in enum order.
            // PrAgent alone shows a "+" bonus instead of a percentage.
            SkillNames skill = (SkillNames)i;
            skillField.SkillIsPercentage = skill != SkillNames.PrAgent;

            skillField.SetupField(skill, gPlayer.Current.SkillLevel(skill));

            skillField.name = (i+1) + "_" + gSkillReg.Skills[skill].shownNameEN;
            ClickableList.Add(skillField);          
            ScrollListElements.Add(skillField.transform);
        }

        ScrollListElements.Add(Instantiate(Resources.Load<Transform>("UI/Skill/field_empty")) as Transform);
        loadingDone = true;
    }

    void updateAllSkills()
    {
        foreach (var ic in ClickableList)
        {
            // Passive levels come from the registry, the others from the player's stored skill
            // levels.
            if (ic.Passive) ic.UpdateField(gSkillReg.GetPassiveSkillLevel(ic.SkillName));
            else            ic.UpdateField(gPlayer.Current.SkillLevel(ic.SkillName));
        }
    }

    void ScrollList()
    {
        var index = 0;
        foreach (var el in ScrollListElements)
        {   el.position = new Vector3(0.5f, ScrollListAnchor - scrollElementSpace * index, 0);
            index++;
        }
    }

    void callSound(string type)
    {
        MenuAudioControl call = null;

        // With no MenuAudioControl in the scene, nothing plays. Type strings other than "button"
        // and "popup" are ignored.
        if (FindObjectOfType<MenuAudioControl>())
        {
            call = FindObjectOfType<MenuAudioControl>().GetComponent<MenuAudioControl>();
        }

        if (call)
        {
            if (type == "button") call.sfxButton();
            if (type == "popup")  call.sfxPopup();
        }
    }
}
