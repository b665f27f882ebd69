/*
 * Shows a task message box in one of two frame sizes, with text, a value, and a colour that
 * follows progress until the task ends. Start keeps the frame for the chosen Type, destroys the
 * other, and places the labels from the frame's size. Update eases a displayed fraction toward the
 * value from SetPercentage and tints the frame through three colours. SetAsSuccess or SetAsFail
 * freezes the field, and only the first of these calls has any effect.
 */
using UnityEngine;
using System.Collections;

public class TaskDescriptionField : MonoBehaviour 
{
    public enum FieldTypes
    {
        Small = 0,
        Extended = 1
    }

    public FieldTypes               Type;
    public GUITexture               SmallFrame;
    public GUITexture               ExtFrame;

    public GUIText                  Description;
    public GUIText                  Value;


    [HideInInspector]
    public GUITexture               Frame;

    // Percentage Filler
    [HideInInspector]
    public bool                     useColorize;
    public Color                    ColorZero = new Color(0f, 0f, 0f, 0f);
    public Color                    ColorHalf = Color.yellow;
    public Color                    ColorFull = new Color(1f, 0f, 0f, 1f);
    [HideInInspector]
    public bool                     Frozen;
    /// <summary>
    /// percent is the requested fraction, target eases toward it, and current is the value used for
    /// the colour.
    /// </summary>
    private float                   percent, target, current;


    // Valid Colors: 0.3334f, 0.5f, 0, 0.5f --> 0.5882f, 0.8823f, 0f, 0.5f
    Color                           ColorSuccessA = new Color(0.3334f, 0.5f, 0f, 0.5f);
    Color                           ColorSuccessB = new Color(0.5882f, 0.8823f, 0f, 0.5f);

    // Valid Colors: 0.5f, 0.1058f, 0.0705f, 0.5f --> 0.5882f, 0.196f, 0.098f, 0.5f
    public Color                    ColorFailA = new Color(0.5f, 0.1058f, 0.0705f, 0.5f);
    public Color                    ColorFailB = new Color(0.5882f, 0.196f, 0.098f, 0.5f);



    void Start()
    {
        switch (Type)
        {
            case FieldTypes.Small:
                Frame = SmallFrame;
                Destroy(ExtFrame.gameObject);
                // Both frame fields are nulled after the choice, so only Frame refers to the kept
                // texture.
                SmallFrame = null;
                ExtFrame = null;

                Description.transform.localPosition = new Vector3((Frame.pixelInset.width / Screen.width) * 0.5f, -((Frame.pixelInset.height / Screen.height) * 0.225f), 2f);
                // The value label sits near the lower right corner, at 98 percent of the frame's
                // width and height.
                Value.transform.localPosition = new Vector3((Frame.pixelInset.width / Screen.width) * 0.98f, -((Frame.pixelInset.height / Screen.height) * 0.98f), 2f);
                break;

            case FieldTypes.Extended:
                Frame = ExtFrame;
                Destroy(SmallFrame.gameObject);
                SmallFrame = null;
                ExtFrame = null;

                Description.transform.localPosition = new Vector3((Frame.pixelInset.width / Screen.width) * 0.5f, -((Frame.pixelInset.height / Screen.height) * 0.2f), 2f);
                Value.transform.localPosition = new Vector3((Frame.pixelInset.width / Screen.width) * 0.98f, -((Frame.pixelInset.height / Screen.height) * 0.98f), 2f);
                break;
        }
    }

    void Update()
    {
        if(useColorize && !Frozen)
        {
            if (percent != current)
            {
                // Equip
                target = Mathf.Clamp01(Mathf.Lerp(target, percent, Time.deltaTime * 2.5f));
                
                // Anything under 0.01 counts as empty, so the frame settles on ColorZero.
                if (target < 0.01f)
                    current = 0f;
                else
                    current = target;
                
                // Colorize
                if (current <= 0.5f)
                {
                    // The lower half blends ColorZero into ColorHalf. For example, 0.25 gives the
                    // midpoint of the two.
                    Frame.color = Color.Lerp(ColorZero, ColorHalf, current * 2f);
                    return;
                }
                else
                {
                    // The upper half blends ColorHalf into ColorFull. For example, 0.75 gives
                    // (0.75 - 0.5) * 2 = 0.5 between them.
                    Frame.color = Color.Lerp(ColorHalf, ColorFull, (current - 0.5f) * 2f);
                }
            }
        }
    }
   
    public void SetMessageDescription(string msg, bool autoFormat)
    {
        Description.text = (autoFormat) ? checkStringLength(msg) : msg;
    }
    public void SetMessageValue(string msg)
    {
        Value.text = msg;
    }
    public void SetPercentage(float percentValue)
    {
        percent = percentValue;  
    }

    public void SetAsSuccess()
    {
        // Frozen stops Update's tinting, and any later success or fail call is ignored.
        if (!Frozen)
        {
            Frozen = true;
            StartCoroutine(changeColorSmooth(ColorSuccessA));
            // The value text turns green at once while the frame fades.
            Value.color = new Color(152f / 255f, 230f / 255f, 0f / 255f, 1f);
        }
    }
    public void SetAsFail()
    {
        if (!Frozen)
        {
            Frozen = true;
            Frame.color = ColorFailA;
            Value.color = Color.red;
        }
    }

    /// <summary>
    /// Fades from the current frame colour to the given one over about one second of scaled time,
    /// then stops.
    /// </summary>
    private IEnumerator changeColorSmooth(Color color)
    {
        Color cache = Frame.color;
        float t = 0f;
        float tOff = Time.time;

        while (t < 1f)
        {
            t = Time.time - tOff;
            Frame.color = Color.Lerp(cache, color, t);
            yield return new WaitForEndOfFrame();
        }
    }
    private IEnumerator pulseColor(Color colorA, Color ColorB)
    {
        while (Frozen)
        {
            Frame.color = Color.Lerp(colorA, ColorB, Mathf.PingPong(Time.time, 0.5f));
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Inserts a hyphen and line break every 27 positions of the growing string. A 30-character
    /// message becomes 27 characters, "-\n", then 3 characters. In longer messages, later lines
    /// hold 25 characters because each insert adds two.
    /// </summary>
    private string checkStringLength(string msg)
    {
        // Autoformatting - Add linebreak after each 27 chars
        if (msg.Length > 27) // 27 by trial an error the best size (Arial)
        {
            // Add linebreaks after n chars
            for (int i = 0; i < msg.Length; i += 27)
            {
                if (i > 0)
                    msg = msg.Insert(i, "-\n");
            }
        }

        return msg;
    }
}
