/*
 * Shows one caption/value row of the statistics list, with the caption on the left and the value
 * on the right of its own texture. Positions are set one frame after Start, scaled by the screen
 * size class.
 */
using UnityEngine;
using System.Collections;

public class StatisticField : MonoBehaviour
{
    public GUIText Caption;
    public GUIText Value;

    public float CustomVertical;
    public float CustomPosCap = 12f;
    public float CustomPosVal = 12f;

	void Start ()
    {    StartCoroutine(delay());
	}

    IEnumerator delay()
    {
        yield return new WaitForEndOfFrame();
        // Horizontal margins are scaled by 1, 1.6 or 2.15 for the LD, MD and HD size modes. A 500
        // px row with CustomPosCap 12 in HD mode puts the caption at x = −(500 − 25.8) / 2 =
        // −237.1.
        float ratio = 0f;
        switch (gSys.Info.SizeMode)
        {   case ScreenSizes.LD:    ratio = 1.00f; break;
            case ScreenSizes.MD:    ratio = 1.60f; break;
            case ScreenSizes.HD:    ratio = 2.15f; break;
            default:                ratio = 1.00f; break;
        }

        Caption.pixelOffset = new Vector2(-((guiTexture.pixelInset.width - CustomPosCap*ratio) * 0.5f), 0);
        Value.pixelOffset   = new Vector2(+((guiTexture.pixelInset.width - CustomPosVal*ratio) * 0.5f), 0);

        // A CustomVertical of zero leaves both texts on the row's centre line.
        if (CustomVertical != 0)
        {   Caption.pixelOffset = new Vector2(Caption.pixelOffset.x, CustomVertical * ratio);
            Value.pixelOffset   = new Vector2(Value.pixelOffset.x, CustomVertical * ratio);
        }
    }

    public void setInfo(string caption, string values)
    {
        // Captions are always shown upper-case; the value text is kept as given.
        Caption.text = caption.ToUpper();
        Value.text   = values;
    }

    public void updateValue(string newValue)
    {
        Value.text = newValue;
    }
}
