/*
 * Drives the garage menu scene: a platform spins one car model while the player pages through cars
 * in six categories and sees ownership, price and purchase controls for the car on display. Update
 * is the hub. Clicks change the selection and raise refreshCar, and a later pass calls LoadCar,
 * which swaps the model and starts UpdateMaterials. That coroutine keeps isLoading true until the
 * textures are in place, and clicks are ignored meanwhile. A credit purchase opens a dialog whose
 * answer handleDialogRespond polls every frame, while dialogActive blocks other input.
 * Presentation mode hides the HUD through blendAll and rotates the platform from the click
 * manager's smoothed input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarageController : MonoBehaviour
{
  public Transform Platform, CamTarget;

  public GameObject LoadingIndicator;

  public Material MatBody, MatWheel, MatLight, MatShadow;

  public Cubemap HighGloss, Gloss, Matte;

  public GUIText MoneyField, SeatField, IabInfoText;

  public GUITexture
    ButtonFwd,
    ButtonRvs,
    ButtonMenu,
    ButtonBuyCredits,
    ButtonBuyIab;

  public UiSwitchButton
    ButtonSeat,
    ButtonView,
    CatCommon,
    CatMuscle,
    CatWide,
    CatSport,
    CatLuxus,
    CatCargo;

  public GarageInfoField InfoField;

  public UiShwubble [ ] ButtonHidePresentation;

  public UiSwitchButton [ ] SwitchHidePresention;

  [ Serializable ]
  public class LightLeakData
  {
    public Material Mat;

    /// <summary>
    /// Range from which doFx draws each new brightness target for the light leak tint.
    /// </summary>
    public Range Transition = new Range( ) {Min = 0.03f, Max = 0.12f};

    [HideInInspector]
    public float current = 0.06f;

    [HideInInspector]
    public float target = 0.12f;

    [HideInInspector]
    public float last = 0.06f;

    /// <summary>
    /// Multiplies elapsed seconds in the doFx lerp, so at 0.1 one blend from last to target takes
    /// 10 seconds.
    /// </summary>
    public float Speed = 0.1f;

    [HideInInspector]
    public float offset;
  }

  public LightLeakData LightLeak;

  /// <summary>
  /// previousOwned is whether the car before the shown one in its category is owned, and is true
  /// for a category's first car. Together with !shownCarIsOwned it gates the buy controls.
  /// isLoading blocks clicks while textures stream in.
  /// </summary>
  bool refreshCar,
    shownCarIsOwned,
    previousOwned,
    presentationMode,
    dialogActive,
    refreshInteractions,
    isLoading,
    processReceipt;

  /// <summary>
  /// unloadTreshold counts loads since the last asset unload; currentMoney is animated toward
  /// targetMoney for the credit display.
  /// </summary>
  int selectedCatIndex,
    unloadTreshold,
    purchasePrice,
    targetMoney,
    currentMoney;

  /// <summary>
  /// Time.time when the credit counter starts moving; the lerp factor is the seconds elapsed since
  /// then.
  /// </summary>
  private float moneyCountOffset;

  string
    loadCarName,
    showCarName,
    showCarPrice,
    showCarFuel,
    showCarLife,
    showOnwed;

  Transform my;

  GameObject loadedCar;

  CarCategory curCat;

  GarageCar loadedGarageCar; // GarageCar object that has been loaded;

  UiClickManager cm;

  UiSwitchButton lastSwitch;

  UiShwubble buyButtonShwubble, iabButtonShwubble;

  UniversalDialog dialog;

  /// <summary>
  /// Per category slot (0 Common through 5 Cargo): the car index currently shown, and the last
  /// valid index, used for wraparound paging.
  /// </summary>
  int [ ] ccIndex = new int [ 6], ccLength = new int [ 6];

  // initialize
  void Start()
  {
    my = transform;

    cm = GetComponent<UiClickManager>();

    targetMoney = gPlayer.Current.Credits;

    lastSwitch = CatCommon;

    buyButtonShwubble = ButtonBuyCredits.GetComponent
      <UiShwubble>();

    iabButtonShwubble = ButtonBuyIab.GetComponent<UiShwubble>();

    // The info text offset is 4.25 pixels scaled by screen class, so on HD it sits 4.25 × 2.15 ≈
    // 9.14 pixels up.
    float yPixel = 4.25f,
      scale = 0;

    switch ( gSys.Info.SizeMode )
    {
      case ScreenSizes.LD:
        scale = 1f;
        break;

      case ScreenSizes.MD:
        scale = 1.6f;
        break;

      case ScreenSizes.HD:
        scale = 2.15f;
        break;

      default:
        scale = 1f;
        break;
    }

    IabInfoText.pixelOffset = new Vector2(0f, yPixel * scale);

    // Seat info is formatted at 85% of the field's font size, rounded to an int.
    SeatField.text = gSys.Info.formattedSeatInfo(
      Mathf.RoundToInt(SeatField.fontSize * .85f));

    for ( int i = 0, n = ccIndex.Length; i < n; i++ ) ccIndex[i] = 0;

    ccLength[0] = gCarReg.CarsByCategory[CarCategory.Common].Count - 1;

    ccLength[1] = gCarReg.CarsByCategory[CarCategory.Muscle].Count - 1;

    ccLength[2] = gCarReg.CarsByCategory[CarCategory.Wide].Count - 1;

    ccLength[3] = gCarReg.CarsByCategory[CarCategory.Sport].Count - 1;

    ccLength[4] = gCarReg.CarsByCategory[CarCategory.Luxury].Count - 1;

    ccLength[5] = gCarReg.CarsByCategory[CarCategory.Cargo].Count - 1;

    // Start on the Common tab at index 0; refreshCar makes the first Update load that car.
    selectedCatIndex = 0;

    curCat = CarCategory.Common;

    refreshCar = true;
  }

  // refresh carinfo and model when needed
  void Update()
  {
    // Outside presentation mode the platform turns 4 degrees per second and the camera keeps
    // facing the target.
    if ( !presentationMode )
    {
      Platform.Rotate(Vector3.up, Time.deltaTime * 4.0f, Space.Self);
      my.LookAt(CamTarget.position);
    }
    else presentationCam();

    // money counting
    if ( currentMoney != targetMoney )
    {
      // The lerp factor is seconds since moneyCountOffset, clamped to 1 by Mathf.Lerp, so the
      // counter reaches the new total one second after a purchase.
      currentMoney = Mathf.RoundToInt(Mathf.Lerp(currentMoney,
        targetMoney, Time.time - moneyCountOffset));

      // Group separators from "N0" are swapped for periods, so 12,500 shows as 12.500.
      MoneyField.text = currentMoney.ToString("N0").Replace(",", ".");
    }

    // While a dialog is open, only its response is polled and the view toggle is ignored.
    if ( dialogActive ) handleDialogRespond();

    else
    {
      #region blend button code
      // Turning the view on hides the HUD and hands platform rotation to presentationCam; turning
      // it off below restores both.
      if ( cm.Clicked && ButtonView.StateOff.enabled && ButtonView.StateOff.HitTest(
         cm.releasePixel))
      {
        callSound("button");
        ButtonView.SetState(true);
        blendAll(false);
        presentationMode = true;
      }

      if ( cm.Clicked && ButtonView.StateOn.enabled && ButtonView.StateOn.HitTest(
         cm.releasePixel))
      {
        callSound("button");
        ButtonView.SetState(false);
        blendAll(true);
        presentationMode = false;
      }
      #endregion
    }

    // Loading, purchase and navigation only run outside presentation mode and with no dialog open.
    if ( !presentationMode && !dialogActive )
    {
      if ( refreshCar )
      {
        // Loading from the category's stored index means each tab remembers the last car shown in
        // it.
        LoadCar(curCat, ccIndex[selectedCatIndex]);
        refreshCar = false;
      }

      #region iab/credit codes

      // Buy controls show only for an unowned car whose predecessor is owned, so cars must be
      // bought in category order.
      ButtonBuyCredits.enabled =
        ButtonBuyIab.enabled =
        IabInfoText.enabled =
          !shownCarIsOwned && previousOwned;

      if ( refreshInteractions )
      {
        if ( !shownCarIsOwned )
        {
          ButtonSeat.HideSmooth(false);
          buyButtonShwubble.shwubbleIn();
          iabButtonShwubble.shwubbleIn();
        }

        else
        {
          ButtonSeat.HideSmooth(true);
          buyButtonShwubble.shwubbleOut();
          iabButtonShwubble.shwubbleOut();
        }

        refreshInteractions = false;
      }
      #endregion

      // The seat button's on state mirrors whether the displayed model is the player's current
      // car, compared by loading name.
      if ( gCarReg.CarsByName[gPlayer.Current.Car].loadingName == loadCarName
         && !ButtonSeat.IsOn ) ButtonSeat.SetState(true);

      else if ( gCarReg.CarsByName[gPlayer.Current.Car].loadingName !=
        loadCarName && ButtonSeat.IsOn ) ButtonSeat.SetState(false);

      // No clicks are handled until UpdateMaterials clears isLoading, so a new load never starts
      // mid-stream.
      if ( !isLoading && cm.Clicked )
      {
        if ( ButtonMenu.HitTest(cm.releasePixel) )
        {
          #region back to main
          callSound("button");
          gSys.LoadInfo.Scene = "Menu_Main";

          gSys.LoadInfo.Caption =
            gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";

          gSys.LoadInfo.Picture = 0;
          Application.LoadLevel("Loader");
          #endregion
        }

        if ( ButtonRvs.HitTest(cm.releasePixel) )
        {
          #region backward
          callSound("button");

          // Paging backward wraps: from index 0 it jumps to ccLength, so a category of 5 cars goes
          // 0 → 4.
          ccIndex[selectedCatIndex] = ccIndex[selectedCatIndex] - 1 >= 0 ?
            ccIndex[selectedCatIndex] - 1 : ccLength[selectedCatIndex];

          refreshCar = true;
          #endregion
        }

        if ( ButtonFwd.HitTest(cm.releasePixel) )
        {
          #region forward
          callSound("button");

          // Paging forward past the last index wraps back to 0.
          ccIndex[selectedCatIndex] = ccIndex[selectedCatIndex] + 1 <=
            ccLength[selectedCatIndex] ? ccIndex[selectedCatIndex] + 1 : 0;

          refreshCar = true;
          #endregion
        }

        if ( !shownCarIsOwned && previousOwned )
        {
          // buy car via credits
          if ( ButtonBuyCredits.HitTest(cm.releasePixel) )
          {
            callSound("popup");
            callDialogPayCredits();
          }

          if ( ButtonBuyIab.HitTest(cm.releasePixel) )
          {
            callSound("popup");

            // In-app purchase for the shown car's SKU with the "boughtVehicle" tag; its result is
            // not handled in this method.
            GoogleIAB.Instance().Purchase(gCarReg.CarsByName[loadedGarageCar
              .CarsName].Sku, GoogleIAB.PurchaseType.IN_APP, "boughtVehicle");
          }
        }

        // sidebar tabs clicking
        if ( !CatCommon.IsOn && CatCommon.StateOff.HitTest(cm.releasePixel) )
        {
          // show common category
          callSound("button");
          // Each tab sets the slot index and category together, requests a reload, and moves the
          // highlight with switchState.
          selectedCatIndex = 0;
          curCat = CarCategory.Common;
          refreshCar = true;
          switchState(CatCommon);
        }

        if ( !CatMuscle.IsOn &&
          CatMuscle.StateOff.HitTest(cm.releasePixel) )
        {
          // show muscle category
          callSound("button");
          selectedCatIndex = 1;
          curCat = CarCategory.Muscle;
          refreshCar = true;
          switchState(CatMuscle);
        }

        if ( !CatWide.IsOn && CatWide.StateOff.HitTest(cm.releasePixel) )
        {
          // show wide category
          callSound("button");
          selectedCatIndex = 2;
          curCat = CarCategory.Wide;
          refreshCar = true;
          switchState(CatWide);
        }

        if ( !CatSport.IsOn && CatSport.StateOff
          .HitTest(cm.releasePixel) )
        {
          // show sport category
          callSound("button");
          selectedCatIndex = 3;
          curCat = CarCategory.Sport;
          refreshCar = true;
          switchState(CatSport);
        }

        if ( !CatLuxus.IsOn && CatLuxus.StateOff.HitTest(cm.releasePixel) )
        {
          // show luxury category
          callSound("button");
          selectedCatIndex = 4;
          curCat = CarCategory.Luxury;
          refreshCar = true;
          switchState(CatLuxus);
        }

        if ( !CatCargo.IsOn && CatCargo.StateOff.HitTest(cm.releasePixel) )
        {
          // show cargo category
          callSound("button");
          selectedCatIndex = 5;
          curCat = CarCategory.Cargo;
          refreshCar = true;
          switchState(CatCargo);
        }

        /* = = = = = = = = = = = = = = = = = = = = = = = = = = =
         * if "use" is clicked
         * = = = = = = = = = = = = = = = = = = = = = = = = = = = */
        if ( ButtonSeat.StateOff.enabled && ButtonSeat.StateOff
          .HitTest(cm.releasePixel) )
        {
          callSound("button");

          // Making the shown car the player's seat also refreshes the seat text right away.
          gPlayer.SetCarSeat(loadedGarageCar.CarsName);

          SeatField.text = gSys.Info.formattedSeatInfo(
            Mathf.RoundToInt(SeatField.fontSize * .85f));
        }
      }

      // Escape returns to the main menu like the menu button, but without waiting for a click or
      // for loading to finish.
      if ( Input.GetKeyDown(KeyCode.Escape) )
      {
        callSound("button");
        gSys.LoadInfo.Scene = "Menu_Main";

        gSys.LoadInfo.Caption =
          gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";

        gSys.LoadInfo.Picture = 0;
        Application.LoadLevel("Loader");
      }
    }

    // The light leak effect runs every frame in every mode.
    doFx();
  }

  /// <summary>
  /// Polls the open dialog every frame. Response 1 lets the dialog destroy itself and clears the
  /// reference. Response 6 completes the credit purchase and then sets the response to 1, so the
  /// next frame closes the dialog through the first branch.
  /// </summary>
  void handleDialogRespond()
  {
    int respo = dialog.respond;

    // click on OK (credit purchase payment OK)
    if ( respo == 1 )
    {
      callSound("button");
      dialog.allowDestroy = true;
      dialog = null;
      dialogActive = false;
    }

    // click on YES (pay with credits)
    if ( respo == 6 )
    {
      callSound("button");

      // After the charge, refreshCar makes LoadCar re-evaluate ownership and the buy controls, and
      // moneyCountOffset restarts the counter animation.
      gPlayer.MoneySub(purchasePrice);
      gPlayer.setCarOwned(loadedGarageCar.CarsName);
      targetMoney = gPlayer.Current.Credits;
      moneyCountOffset = Time.time;
      refreshCar = true;
      gPlayer.SetCarSeat(loadedGarageCar.CarsName);

      SeatField.text = gSys.Info.formattedSeatInfo(
        Mathf.RoundToInt(SeatField.fontSize * .85f));

      dialog.respond = 1;
    }
  }

  void callDialogPayCredits()
  {
    // Picks the normal or the invalid purchase dialog by whether credits cover the price. The
    // invalid dialog shows the shortfall: a 20000 price with 15000 credits shows "5.000 Credits".
    int moneyPossessed = gPlayer.Current.Credits;

    int valueToBePaid = purchasePrice - moneyPossessed;

    bool possibleToPay = moneyPossessed >= purchasePrice;

    string diagPath = possibleToPay ? "UI/Dialogs/Credits_Purchase" :
      "UI/Dialogs/Credits_PurchaseInvalid";

    string carName = gCarReg.CarsByName[loadedGarageCar.CarsName].Name
     .ToUpper();

    string [ ] infos = new string[]
    {
      "'" + carName + "'", (possibleToPay ? purchasePrice : valueToBePaid)
       .ToString("N0").Replace(",", ".") + " Credits", string.Empty
    };

    dialog = Instantiate(Resources.Load<UniversalDialog>(diagPath),
        new Vector3(.5f, .5f, 0f), Quaternion.identity) as
      UniversalDialog;

    // dialogActive hands input over to handleDialogRespond until the dialog is closed.
    dialog.setInfos(infos);

    dialogActive = true;
  }

  /// <summary>
  /// Lets other components make the next eligible Update reload the shown car.
  /// </summary>
  public void forceRefresh()
  {
    refreshCar = true;
  }

  #region gui details handling

  // blends in and out all HUD details in presentation mode
  void blendAll(bool show)
  {
    // The view button's own shwubbles go out and come back in around the HUD change.
    ButtonView.StateOn.GetComponent<UiShwubble>().shwubbleOut();
    ButtonView.StateOff.GetComponent<UiShwubble>().shwubbleOut();

    if ( show )
    {
      InfoField.show(true);

      foreach ( UiShwubble component in ButtonHidePresentation )
        component.shwubbleIn();

      foreach ( UiSwitchButton component in SwitchHidePresention )
        component.HideSmooth(true);
    }

    else
    {
      InfoField.show(false);

      foreach ( UiShwubble component in ButtonHidePresentation )
        component.shwubbleOut();

      foreach ( UiSwitchButton component in SwitchHidePresention )
        component.HideSmooth(false);
    }

    ButtonView.StateOn.GetComponent<UiShwubble>().shwubbleIn();

    ButtonView.StateOff.GetComponent<UiShwubble>().shwubbleIn();

    // The seat button is only touched here for owned cars; for unowned ones its visibility follows
    // refreshInteractions.
    if ( show && shownCarIsOwned ) ButtonSeat.HideSmooth(true);
    else if ( !show && shownCarIsOwned ) ButtonSeat.HideSmooth(false);
  }

  /// <summary>
  /// Lights the new tab and turns off the previous one; lastSwitch starts as CatCommon.
  /// </summary>
  void switchState(UiSwitchButton element)
  {
    element.SetState(true);

    if ( lastSwitch ) lastSwitch.SetState(false);

    lastSwitch = element;
  }
  #endregion
  #region model handling

  // loads selected car
  void LoadCar(CarCategory Category, int Index)
  {
    // isLoading stays set until the end of UpdateMaterials.
    isLoading = true;

    loadCarName = gCarReg.CarsByName[gCarReg.CarsByCategory[Category][
      Index]].loadingName;

    // Textures on the shared materials are cleared so the new model does not show the previous
    // car's textures while its own stream in.
    Destroy(loadedCar);

    MatBody.mainTexture = MatWheel.mainTexture =
      MatLight.mainTexture = MatShadow.mainTexture = null;

    GameObject curCar = Instantiate(
      Resources.Load<GameObject>("PlayerMenu/" + loadCarName),
      Vector3.zero, Quaternion.identity) as GameObject;

    curCar.transform.parent = Platform;

    curCar.transform.localPosition = Vector3.zero;

    curCar.transform.localRotation = Quaternion.identity;

    curCar.name = loadCarName;

    loadedCar = curCar;

    // Resetting platform rotation makes every car start from the same facing.
    Platform.rotation = Quaternion.identity;

    unloadTreshold++;

    loadedGarageCar = curCar.GetComponent<GarageCar>();

    purchasePrice = gCarReg.CarsByName[gCarReg.CarsByCategory[Category][
      Index]].PurchasePrice;

    IabInfoText.text = gCarReg.CarsByName[gCarReg.CarsByCategory[Category][
      Index]].FormattedPrice;

    if ( string.IsNullOrEmpty(IabInfoText.text) )
      IabInfoText.text = gSys.Info.SysLang == "German" ? "In-App Kauf" :
        "In-App Billing";

    shownCarIsOwned = gPlayer.IsCarOwned(loadedGarageCar.CarsName);

    // previousOwned counts a category's first car as owned; otherwise it checks the car that
    // precedes it in the category list.
    previousOwned = notTheFirstElement(Category, loadedGarageCar.CarsName) ?
      gPlayer.IsCarOwned(( CarName ) previousIndex(Category,
        loadedGarageCar.CarsName)) :
      true;

    InfoField.UpdateInfos(loadedGarageCar.CarsName);

    refreshInteractions = true;

    // Textures load in a coroutine, so LoadCar returns before the materials are complete.
    StartCoroutine(UpdateMaterials(loadCarName, loadedGarageCar));
  }

  // loads the textures asynchronously so we don't face fps lags
  IEnumerator UpdateMaterials(string name, GarageCar car)
  {
    // A loading icon stays up while the body, wheel and alpha textures load one after another,
    // each polled once per frame until done.
    GameObject loadIcon = Instantiate(LoadingIndicator,
      new Vector3(.5f, .6f, 0f), Quaternion.identity) as GameObject;

    // Reflection cubemap chosen by shade; any shade other than HighGloss or Gloss gets Matte.
    MatBody.SetTexture("_Cube",
      car.Shade == GarageCar.ShadingTypes.HighGloss ? HighGloss :
      car.Shade == GarageCar.ShadingTypes.Gloss ? Gloss : Matte);

    ResourceRequest bodyMap = Resources.LoadAsync<Texture>("PlayerTex/" +
      name);

    while ( !bodyMap.isDone ) yield return null;

    MatBody.mainTexture = bodyMap.asset as Texture;

    ResourceRequest wheelMap = Resources.LoadAsync<Texture>("PlayerTex/" +
      name + "_wheel");

    while ( !wheelMap.isDone ) yield return null;

    MatWheel.mainTexture = wheelMap.asset as Texture;

    ResourceRequest alphaMap = Resources.LoadAsync<Texture>("PlayerTex/" +
      name + "_alpha");

    while ( !alphaMap.isDone ) yield return null;

    // One alpha texture serves both the light and the shadow material.
    MatLight.mainTexture = MatShadow.mainTexture = alphaMap.asset as Texture;

    // On the seventh load since the last reset, unused assets are unloaded and the counter
    // restarts.
    if ( unloadTreshold > 6 )
    {
      Resources.UnloadUnusedAssets();
      unloadTreshold = 0;
      print("UNLOAD");
    }

    Destroy(loadIcon);

    // The car is only woken once all its textures are assigned.
    car.AwakeNow();

    // isLoading clears one frame end later, so the loading click is not handled again in the same
    // frame.
    yield return new WaitForEndOfFrame();

    isLoading = false;
  }
  #endregion
  #region presentation, fx & category stuff

  void presentationCam()
  {
    // In presentation mode the platform turns by the click manager's smoothed horizontal input
    // times 10 each frame, in the opposite direction.
    Platform.Rotate(Vector3.up, -cm.accSmH * 10f, Space.Self);
    my.LookAt(CamTarget.position);
  }

  /// <summary>
  /// Reads the CarName value in hundreds per category: for Muscle, only values above 200 count as
  /// not first, so 201 returns true and 200 returns false.
  /// </summary>
  bool notTheFirstElement(CarCategory category, CarName car)
  {
    int val = ( int ) car;

    switch ( category )
    {
      case CarCategory.Common:
        return val > 100;

      case CarCategory.Muscle:
        return val > 200;

      case CarCategory.Wide:
        return val > 300;

      case CarCategory.Sport:
        return val > 400;

      case CarCategory.Luxury:
        return val > 500;

      case CarCategory.Cargo:
        return val > 600;

      default:
        Debug.Log("NotTheFirst() unable to find anything!");
        return false;
    }
  }

  /// <summary>
  /// Returns the enum value of the entry just before car in its category list, or 0 if car is
  /// absent; it is only called once notTheFirstElement is true.
  /// </summary>
  int previousIndex(CarCategory category, CarName car)
  {
    List<CarName> carList = gCarReg.CarsByCategory[category];

    for ( int i = 0, iC = carList.Count; i < iC; i++ )
      if ( carList[i] == car ) return ( int ) carList[i - 1];

    return 0;
  }

  void doFx()
  {
    // A new target is drawn only when current equals target exactly, which happens once the lerp
    // factor reaches 1. With last .06, target .12 and Speed .1, current is .09 after 5 seconds.
    if ( LightLeak.current == LightLeak.target )
    {
      LightLeak.last = LightLeak.current;

      LightLeak.target = UnityEngine.Random.Range(LightLeak.Transition.Min,
        LightLeak.Transition.Max);

      LightLeak.offset = Time.time;
    }

    else LightLeak.current = Mathf.Lerp(LightLeak.last, LightLeak.target,
          (Time.time - LightLeak.offset) * LightLeak.Speed);

    // The tint is grey at the current brightness with alpha fixed at .5.
    LightLeak.Mat.SetColor("_TintColor", new Color(LightLeak.current,
          LightLeak.current, LightLeak.current, .5f));
  }

  /// <summary>
  /// Plays a menu sound through a MenuAudioControl found in the scene; nothing plays if none exists
  /// or if the type is neither "button" nor "popup".
  /// </summary>
  void callSound(string type)
  {
    MenuAudioControl mac = null;

    if ( FindObjectOfType<MenuAudioControl>() )
      mac = FindObjectOfType<MenuAudioControl>().GetComponent
        <MenuAudioControl>();

    if ( mac )
    {
      if ( type == "button" )
        mac.sfxButton();

      if ( type == "popup" )
        mac.sfxPopup();
    }
  }
  #endregion
}
