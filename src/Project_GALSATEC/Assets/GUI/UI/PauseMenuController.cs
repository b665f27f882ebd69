/*
 * Shows an animated pause or mission-failed menu, freezes the game while it is open, and carries
 * out the player's choice of resume, restart or exit. Start picks a layout from Type: it destroys
 * the button and captions that layout does not use, sets the on- and off-screen position of each
 * element, and starts a coroutine that mutes audio and then stops game time. Every OnGUI call
 * first handles clicks through functionallity, then moves elements through positioner. Clicks only
 * count once the slide-in has finished. Resume plays the slide-out in reverse and ends in Unpause,
 * which destroys the menu. For missions, exit opens a quit dialog whose answer is checked on later
 * OnGUI calls.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UiClickManager))]
public class PauseMenuController : MonoBehaviour
{
    public enum MenuTypes
    {
        EndlessPause = 0,
        MissionPause = 1,
        MissionFail = 2
    }
    /// <summary>
    /// Picks the layout and caption in Start, and what the exit button does in functionallity.
    /// </summary>
    public MenuTypes                        Type;
    public GUITexture                       Headline;
    public GUITexture                       Overlay;
    public GUITexture[]                     Captions;
    public GUITexture                       ButtonResume;
    public GUITexture                       ButtonRestart;
    public GUITexture                       ButtonExit;

    /// <summary>
    /// The only caption left after Start; the others are destroyed and the Captions array is
    /// emptied.
    /// </summary>
    private GUITexture                      caption;
    private int                             shwubbles;
    /// <summary>
    /// False until positioner has stored the start time of the current slide; resume sets it back
    /// to false so the slide-out gets its own start time.
    /// </summary>
    private bool                            timeOffsetted;

    /// <summary>
    /// True once the current slide has finished; functionallity ignores clicks until then, and
    /// positioner stops moving things.
    /// </summary>
    private bool                            interfaceDone;
    /// <summary>
    /// True while sliding in and false while sliding out; resume switches it to false.
    /// </summary>
    private bool                            sendIn = true;
    private float                           currentTimeOffset;
    /// <summary>
    /// Viewport positions: x 0.5 is the screen centre, and 1.5 or -0.5 puts an element off the
    /// right or left edge.
    /// </summary>
    private Vector3                         posHeadlineIn = new Vector3(0.5f, 0.85f, 6f);
    private Vector3                         posHeadlineOut = new Vector3(1.5f, 0.85f, 6f);
    private Vector3                         posCaptionIn = new Vector3(0.5f, 0.85f, 7f);
    private Vector3                         posCaptionOut = new Vector3(1.5f, 0.85f, 7f);    
    private Vector3                         posResumeIn, posResumeOut;
    private Vector3                         posRestartIn, posRestartOut;
    private Vector3                         posExitIn, posExitOut;

    // References
    private GamePlayHandler                 gp;
    private MissionQuitDialog               dialog;
    private UiClickManager                  cm;

    void Start() 
    {
        gp = GameObject.Find("Supervisor").GetComponent<GamePlayHandler>();
        cm = GetComponent<UiClickManager>();

        switch (Type)
        {
            case MenuTypes.EndlessPause:
                caption = Captions[0];
                clearCaptions(0);

                // The endless layout has no restart, so the button is destroyed and nulled; later
                // code checks ButtonRestart before using it.
                Destroy(ButtonRestart.gameObject);
                ButtonRestart = null;

                // Positioner
                posResumeIn  = new Vector3(0.5f, 0.5625f, 7f);
                posResumeOut = new Vector3(-0.5f, 0.5625f, 7f);
                posExitIn    = new Vector3(0.5f, 0.4375f, 7f);
                posExitOut   = new Vector3(1.5f, 0.4375f, 7f);
                break;

            case MenuTypes.MissionPause:
                caption = Captions[0];
                clearCaptions(0);

                // Positioner
                posResumeIn  = new Vector3(0.5f, 0.625f, 7f);
                // Off-screen positions alternate sides here: resume and exit sit to the left,
                // restart to the right. The buttons are placed there right away.
                ButtonResume.transform.position  = 
                    posResumeOut = new Vector3(-0.5f, 0.625f, 7f);
                
                posRestartIn  = new Vector3(0.5f, 0.5f, 7f);
                ButtonRestart.transform.position = 
                    posRestartOut = new Vector3(1.5f, 0.5f, 7f);

                posExitIn     = new Vector3(0.5f, 0.375f, 7f);
                ButtonExit.transform.position = 
                    posExitOut = new Vector3(-0.5f, 0.375f, 7f);
                break;

            case MenuTypes.MissionFail:
                caption = Captions[1];
                clearCaptions(1);

                // A failed mission cannot be resumed, so the resume button is removed and its
                // checks in functionallity and positioner are skipped.
                Destroy(ButtonResume.gameObject);
                ButtonResume = null;

                // Positioner
                posRestartIn  = new Vector3(0.5f, 0.5625f, 7f);
                posRestartOut = new Vector3(-0.5f, 0.5625f, 7f);

                posExitIn  = new Vector3(0.5f, 0.4375f, 7f);
                posExitOut = new Vector3(1.5f, 0.4375f, 7f);
                break;
        }

        // The headline and caption begin off to the right so the first positioner call slides them
        // in.
        Headline.transform.position = posHeadlineOut;
        caption.transform.position = posCaptionOut;

        // Game time is stopped by the coroutine, not here, so audio is muted first and the freeze
        // follows a short wait.
        StartCoroutine(pauseNextFrame());
    }

    /// <summary>
    /// Destroys every caption object except the one at index exclude, then replaces Captions with
    /// an empty array. The kept texture is still reached through caption.
    /// </summary>
    private void clearCaptions(int exclude)
    {
        for (int i = 0, maxi = Captions.Length; i < maxi; i++)
        {
            if (i != exclude)
                Destroy(Captions[i].gameObject);
        }

        Captions = new GUITexture[0];
    }

    private IEnumerator pauseNextFrame()
    {
        AudioListener.volume = 0f;
        // Time is still running at this point, so the wait ends normally before timeScale is set
        // to 0.
        yield return new WaitForSeconds(0.15f);
        Time.timeScale = 0f;
    }

    void OnGUI() 
    {
        // Functions and positions
        functionallity();
        // Runs after the click handling, so a resume click starts the slide-out in the same call.
        positioner(sendIn);

        // Handle inside Dialog
        if(dialog)
        {
            // Answer 1 lets the dialog remove itself and leaves the menu open.
            if (dialog.respond == 1)
            {
                dialog.allowDestroy = true;
                return;
            }
            else if (dialog.respond == 2)
            {
                // Answer 2 restores time and audio, saves the mission slot with false, and loads
                // the main menu through the Loader scene with a caption that depends on the system
                // language.
                Time.timeScale = 1f;
                AudioListener.volume = 1f;
                gMissionReg.SaveMissionAtSlotAsDone(gSys.Cached.Slot, false);
                gSys.LoadInfo.Scene = "Menu_Main";
                gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
                gSys.LoadInfo.Picture = 0;
                Application.LoadLevel("Loader");
                return;
            }
        }
    }

    private void functionallity()
    {
        if(interfaceDone)
        {
            if (cm.Clicked && ButtonResume && ButtonResume.HitTest(cm.releasePixel))
            {
                // Clearing these three flags starts the slide-out: positioner takes a new start
                // time, and Unpause runs when it finishes.
                interfaceDone = sendIn = timeOffsetted = false;
            }

            if (cm.Clicked && ButtonRestart && ButtonRestart.HitTest(cm.releasePixel))
            {
                // Time and audio must be restored before the scene changes. The Loader scene then
                // reloads the current scene, named in LoadInfo.Scene.
                Time.timeScale = 1f;
                AudioListener.volume = 1f;

                gSys.LoadInfo.Scene = Application.loadedLevelName;
                gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "WIEDERHOLEN" : "RESTART";
                gSys.LoadInfo.Picture = 4;
                Application.LoadLevel("Loader");
            }

            if (cm.Clicked && ButtonExit && ButtonExit.HitTest(cm.releasePixel))
            {
                switch (Type)
                {
                    case MenuTypes.EndlessPause:
                        Time.timeScale = 1f;
                        AudioListener.volume = 1f;

                        gp.quitGameEndlessImmediate();
                        break;

                    case MenuTypes.MissionPause:
                    case MenuTypes.MissionFail:

                        // Is already dialog active?
                        if (!dialog)
                        {
                            // Instantiate a dialog, which overlays evething
                            dialog = Instantiate(Resources.Load<MissionQuitDialog>("UI/Dialogs/MissionQuitDialog")) as MissionQuitDialog;
                        }
                        break;
                }
            }
        }
    }

    private void positioner(bool shootIn)
    {
        if(!interfaceDone)
        {
            if(!timeOffsetted)
            {
                currentTimeOffset = getTimeOffset();
                timeOffsetted = true;
            }

            // Uses unscaled time because timeScale is 0 while the menu is open, so scaled time
            // would not advance.
            float preTime = Time.unscaledTime - currentTimeOffset;

            if(shootIn)
            {
                // Each element has its own delay and speed. For example, the headline finishes at
                // preTime 0.25, the caption runs from 0.15 to about 0.48, and the exit button from
                // 0.45 to about 0.78.
                Headline.transform.position = Vector3.Lerp(posHeadlineOut, posHeadlineIn, preTime * 4f);
                caption.transform.position = Vector3.Lerp(posCaptionOut, posCaptionIn, (preTime - 0.15f) * 3f);

                Overlay.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 0f), new Color(0.5f, 0.5f, 0.5f, 0.5f), preTime * 2f);

                if (ButtonResume)
                    ButtonResume.transform.position = Vector3.Lerp(posResumeOut, posResumeIn, (preTime - 0.25f) * 3f);

                if (ButtonRestart)
                    ButtonRestart.transform.position = Vector3.Lerp(posRestartOut, posRestartIn, (preTime - 0.35f) * 3f);

                ButtonExit.transform.position = Vector3.Lerp(posExitOut, posExitIn, (preTime - 0.45f) * 3f);

                // Lerp clamps its factor at 1, so the exit button, which starts last, lands
                // exactly on posExitIn and ends the slide-in.
                interfaceDone = ButtonExit.transform.position == posExitIn;
            }
            else
            {
                Headline.transform.position = Vector3.Lerp(posHeadlineIn, posHeadlineOut, preTime * 4f);
                caption.transform.position = Vector3.Lerp(posCaptionIn, posCaptionOut, (preTime - 0.15f) * 3f);

                // On the way out the overlay begins fading at 0.4 seconds, so it stays dark while
                // the buttons leave.
                Overlay.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(0.5f, 0.5f, 0.5f, 0f), (preTime - 0.4f) * 3f);

                if (ButtonResume)
                    ButtonResume.transform.position = Vector3.Lerp(posResumeIn, posResumeOut, (preTime - 0.25f) * 3f);

                if (ButtonRestart)
                    ButtonRestart.transform.position = Vector3.Lerp(posRestartIn, posRestartOut, (preTime - 0.35f) * 3f);

                ButtonExit.transform.position = Vector3.Lerp(posExitIn, posExitOut, (preTime - 0.45f) * 3f);

                interfaceDone = ButtonExit.transform.position == posExitOut;

                if (interfaceDone)
                    Unpause();
            }
        }
    }

    private float getTimeOffset()
    {
        return Time.unscaledTime;
    }

    /// <summary>
    /// Undoes the freeze and mute from the coroutine, clears the game's paused flag, and destroys
    /// the menu object with this component.
    /// </summary>
    private void Unpause()
    {
        Time.timeScale = 1f;
        AudioListener.volume = 1f;
        gp.Paused = false;

        Destroy(this.gameObject);
    }
}
