/*
 * Lays out a column of car stat fields (name, speed, life, fuel, and price or owned badge) stacked
 * downward in screen-normalized units. The fields slide in with staggered delays and are filled
 * from the car registry. GarageController calls UpdateInfos on each car load and show when
 * presentation mode toggles. Both rely on the UiFade references that Start fetches. shwubbleBlend
 * does the sliding, moving only x between 0.28 and 0 over 0.4 seconds.
 */
using UnityEngine;

public class GarageInfoField : MonoBehaviour
{
  [System.Serializable]
  public class FieldComponents
  {
    /// <summary>
    /// Background texture of one stat row; Out holds its text, and fade is taken from Out's object
    /// in Start.
    /// </summary>
    public GUITexture Field;

    public GUIText Out;

    [HideInInspector]
    public UiFade fade;
  }

  public FieldComponents Name, Speed, Life, Fuel, Price;

  public GUITexture OwnedField;

  // initial set
  void Start()
  {
    // just valid for one resolution :D
    Name.Field.transform.localPosition = new Vector3(.28f, 0f, 0f);

    // The name text is shifted left by half the field width and down 68.5% of its height, both
    // converted from pixels to screen fractions.
    Name.Out.transform.localPosition = new Vector3(
      -(Name.Field.pixelInset.width * .5f / Screen.width),
        -(Name.Field.pixelInset.height * .685f) / Screen.height, 1f);

    // Each row sits one pixel below the previous one: a 40-pixel field on an 800-pixel screen
    // gives initY = -41/800 ≈ -0.051.
    float
      initY = -(Name.Field.pixelInset.height + 1f) / Screen.height,
      calcY = initY;

    Speed.Field.transform.localPosition = new Vector3(.28f, calcY, 0f);

    // Value text sits slightly left and 75% of the field height down from the row top.
    Speed.Out.transform.localPosition = new Vector3(-.005f, calcY -
      Speed.Field.pixelInset.height * .75f / Screen.height, 1f);

    calcY = calcY - ( Speed.Field.pixelInset.height + 1f ) / Screen.height;

    Life.Field.transform.localPosition = new Vector3(.28f, calcY, 0f);

    Life.Out.transform.localPosition = new Vector3(-.005f, calcY -
      Life.Field.pixelInset.height * .75f / Screen.height, 1f);

    calcY = calcY - ( Life.Field.pixelInset.height + 1f ) / Screen.height;

    Fuel.Field.transform.localPosition = new Vector3(.28f, calcY, 0f);

    Fuel.Out.transform.localPosition = new Vector3(-.005f, calcY -
      Fuel.Field.pixelInset.height * .75f / Screen.height, 1f);

    calcY = calcY - ( Fuel.Field.pixelInset.height + 1f ) / Screen.height;

    // price and ownership pixelInsets are identical
    OwnedField.transform.localPosition = Price.Field.transform.localPosition =
      new Vector3(.28f, calcY, 0f);

    Price.Out.transform.localPosition = new Vector3(-.005f, calcY -
      Price.Field.pixelInset.height * .75f / Screen.height, 1f);

    // shwubble in
    StartCoroutine(shwubbleBlend(Name.Field.transform, true, 1f));

    // Rows slide in 0.1 seconds apart from 1.0 to 1.4 seconds, with the owned badge moving
    // together with the price row.
    StartCoroutine(shwubbleBlend(Speed.Field.transform, true, 1.1f));

    StartCoroutine(shwubbleBlend(Life.Field.transform, true, 1.2f));

    StartCoroutine(shwubbleBlend(Fuel.Field.transform, true, 1.3f));

    StartCoroutine(shwubbleBlend(Price.Field.transform, true, 1.4f));

    StartCoroutine(shwubbleBlend(OwnedField.transform, true, 1.4f));

    // fetch the fades
    Name.fade = Name.Out.gameObject.GetComponent<UiFade>();

    Speed.fade = Speed.Out.gameObject.GetComponent<UiFade>();

    Life.fade = Life.Out.gameObject.GetComponent<UiFade>();

    Fuel.fade = Fuel.Out.gameObject.GetComponent<UiFade>();

    Price.fade = Price.Out.gameObject.GetComponent<UiFade>();
  }

  // animated show and hide
  public void show(bool show)
  {
    // The name row is never moved here, so it stays visible in presentation mode. Hiding runs in
    // reverse order, from price at .5 seconds to speed at .8 seconds.
    if ( show )
    {
      // shwubble in
      StartCoroutine(shwubbleBlend(Speed.Field.transform, true, .1f));

      StartCoroutine(shwubbleBlend(Life.Field.transform, true, .2f));

      StartCoroutine(shwubbleBlend(Fuel.Field.transform, true, .3f));

      StartCoroutine(shwubbleBlend(Price.Field.transform, true, .4f));

      StartCoroutine(shwubbleBlend(OwnedField.transform, true, .4f));

      Speed.fade.FadeIn();

      Life.fade.FadeIn();

      Fuel.fade.FadeIn();

      Price.fade.FadeIn();
    }

    else
    {
      // shwubble out
      StartCoroutine(shwubbleBlend(Speed.Field.transform, false, .8f));

      StartCoroutine(shwubbleBlend(Life.Field.transform, false, .7f));

      StartCoroutine(shwubbleBlend(Fuel.Field.transform, false, .6f));

      StartCoroutine(shwubbleBlend(Price.Field.transform, false, .5f));

      StartCoroutine(shwubbleBlend(OwnedField.transform, false, .5f));

      Speed.fade.FadeOut();

      Life.fade.FadeOut();

      Fuel.fade.FadeOut();

      Price.fade.FadeOut();
    }
  }

  // refreshes the info display
  public void UpdateInfos(CarName car)
  {
    Name.fade.FadeIn();

    Name.Out.text = gCarReg.CarsByName[car].Name.ToUpper();

    Speed.fade.FadeIn();

    // Speed shows KmhLimit plus 7 with a tilde, so a 143 limit reads "~150".
    Speed.Out.text = "~" + ( gCarReg.CarsByName[car].KmhLimit + 7f );

    Life.fade.FadeIn();

    Life.Out.text = gCarReg.CarsByName[car].LifePool.ToString();

    Fuel.fade.FadeIn();

    Fuel.Out.text = gCarReg.CarsByName[car].FuelCapacity.ToString();

    // An owned car hides the price row and fades in the owned badge; an unowned car does the
    // reverse and shows the price with period separators.
    if ( gPlayer.IsCarOwned(car) )
    {
      Price.fade.FadeOut();

      Price.Out.text = string.Empty;

      Price.Field.enabled = false;

      OwnedField.enabled = true;

      OwnedField.GetComponent<UiFade>().FadeIn();
    }

    else
    {
      Price.Field.enabled = true;

      Price.fade.FadeIn();

      Price.Out.text = gCarReg.CarsByName[car].PurchasePrice
       .ToString("N0").Replace(",", ".");

      OwnedField.enabled = false;

      OwnedField.GetComponent<UiFade>().FadeOut();
    }
  }

  // sliding out and in
  System.Collections.IEnumerator shwubbleBlend(Transform element,
    bool show, float offset)
  {
    // Waits out the stagger delay before starting the slide.
    if ( offset > 0 ) yield return new WaitForSeconds(offset);

    // Showing slides x from .28 to 0; hiding slides from 0 back to .28.
    float
      timeStamp = Time.time,
      lerp = 0,
      from = show ? .28f : 0f,
      to = !show ? .28f : 0f;

    while ( lerp < 1f )
    {
      // The slide takes 0.4 seconds. The factor can pass 1 on the last frame, where Mathf.Lerp
      // clamps it.
      lerp = (Time.time - timeStamp) / 0.4f;

      element.localPosition = new Vector3(Mathf.Lerp(from, to, lerp),
        element.localPosition.y, element.localPosition.z);

      yield return new WaitForEndOfFrame();
    }

    // Snaps to the end position so the row lands exactly on it.
    element.localPosition = new Vector3(to, element.localPosition.y,
      element.localPosition.z);
  }
}
