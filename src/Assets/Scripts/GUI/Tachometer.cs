/*
 * Lays out and updates a speedometer built from GUITexture and GUIText elements. Start puts the
 * root near the top-right corner, EdgeDistPx pixels in, and places each text at a fraction of the
 * base texture's pixel size converted to viewport units. The Set methods write formatted values;
 * low life or fuel raises a warning flag and starts one shared blink coroutine.
 */
using UnityEngine;
using System.Collections;

public class Tachometer : MonoBehaviour {
	public Vector2 EdgeDistPx;
	public GUITexture TachoBase;
	public GUITexture WarningLife;
	public GUITexture WarningFuel;
	public GUIText Speed;
	public GUIText Distance;
	public GUIText Life;
    public GUIText Fuel;

	private bool blink = false;
	private bool wLife = false;
	private bool wFuel = false;
    [HideInInspector]
    public Vector2 temp;

	void Start () {
		// Viewport coordinates, e.g. width 1920 with EdgeDistPx.x 192 gives x 0.9.
		transform.position = new Vector3((Screen.width - EdgeDistPx.x) / Screen.width, (Screen.height - EdgeDistPx.y) / Screen.height, 0);

		WarningLife.enabled = WarningFuel.enabled = false;

		Speed.transform.localPosition = new Vector3(TachoBase.pixelInset.width * -0.61f / Screen.width, TachoBase.pixelInset.height * -0.53f / Screen.height, 1.0f);
		Speed.text = "0";
		Distance.transform.localPosition = new Vector3(TachoBase.pixelInset.width * -0.55f / Screen.width, TachoBase.pixelInset.height * -0.86f / Screen.height, 1.0f);
		Distance.text = "0.00";
		Life.transform.localPosition = new Vector3(TachoBase.pixelInset.width * -0.04f / Screen.width, TachoBase.pixelInset.height * -0.32f / Screen.height, 1.0f);
		Life.text = "100";
        Fuel.transform.localPosition = new Vector3(TachoBase.pixelInset.width * -0.04f / Screen.width, TachoBase.pixelInset.height * -0.71f / Screen.height, 1.0f);
        Fuel.text = "100";
	}

	public void SetSpeed(float factor)
	{
		Speed.text = string.Empty + Mathf.RoundToInt(factor);
	}

	public void SetDistance(float factor)
	{
		Distance.text = factor.ToString ("N2");
	}

	public void SetLife(int factor)
	{
		Life.text = string.Empty + factor;

		// Once set, the flag stays set, so the warning keeps blinking.
		if (factor <= 14) {
			wLife = true;

			if(!blink)
			{
				blink = true;
				StartCoroutine(warningBlinkFx());
			}
		}
	}
    
    public void SetFuel(float factor)
    {
        Fuel.text = factor.ToString("N1");

        if (factor <= 5)
        {
            wFuel = true;

            // The blink guard keeps a single coroutine serving both life and fuel warnings.
            if (!blink)
            {
                blink = true;
                StartCoroutine(warningBlinkFx());
            }
        }
    }

	/// <summary>
	/// Shows each flagged warning for 1 s, then hides it for 0.8 s.
	/// </summary>
	IEnumerator warningBlinkFx()
	{
		while(wLife || wFuel)
		{
			if(wLife)
				WarningLife.enabled = true;

			if(wFuel)
				WarningFuel.enabled = true;

			yield return new WaitForSeconds(1);

			if(wLife)
				WarningLife.enabled = false;
			
			if(wFuel)
				WarningFuel.enabled = false;

			yield return new WaitForSeconds(0.8f);
		}
	}

    void findPosition(Transform element)
    {
        // Same formula as Start's offsets, e.g. temp (-0.61, -0.53) reproduces the Speed
        // placement.
        element.localPosition = new Vector3(TachoBase.pixelInset.width * temp.x / Screen.width, TachoBase.pixelInset.height * temp.y / Screen.height, 1.0f);
    }
}
