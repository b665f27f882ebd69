/*
 * Drives a car's engine, turbo, brake, skid, rolling and collision sounds from drivetrain, wheel
 * and collision data. Start checks each audio slot with setupAudioNode, mutes and stops everything
 * in allSources, attaches a scrape particle effect and launches startingDelay, which plays the
 * startup clip before unmuting and starting the looping sounds. FixedUpdate caches velocity,
 * throttle and two RPM factors into fields that the CalculateAudio methods then read, while Update
 * sets brake volume and arms the brake split effect. Collision callbacks derive crash and scrape
 * volumes from impact speed and angle.
 */
using UnityEngine;
using System.Collections;

public class CarSoundController : MonoBehaviour {

    //Sounds
    #region Fields And Properties

    [HideInInspector] public CarController carController;             //CarController helper

    private Drivetrain drivetrain;      //Drivetrain helper
    private Axles axles;
    private CarBehavior carBehavior;    //CarBehavior helper
    private Range volumeExhaustRange;
	/// <summary>
	/// rpm divided by maxRPM, e.g. 3000 of 6000 gives 0.5; used for volumes.
	/// </summary>
	private float factorRpm;				//Cache factor value for current engine RPM
	private float gas;						//Cache gas pedal input
	private float velo;					//Cache current velocity
	private float volumeFactor;			//Cache current volume factor to calculate collision sound volume

    public bool blinkerAudioIsUsable = true;
    /// <summary>
    /// RPM normalised between minRPM and maxRPM, e.g. min 1000, max 6000, rpm 3500 gives 0.5; goes
    /// negative below minRPM; used mostly for pitch.
    /// </summary>
    [HideInInspector] public float factorRpmAbs;
    /// <summary>
    /// Evaluated at factorRpm to set exhaust volume, in place of Exhaust.Volume.
    /// </summary>
    public Range ExhaustVolume = new Range() { Min = 0.8f, Max = 1.0f };
    /// <summary>
    /// Fraction of the startup clip cut from the wait before the loops start, so they overlap its
    /// tail.
    /// </summary>
    public float StartBlendFactor = 0.2f;

    public CarAudioRanged On;
    public IdleTypes IdleType;
    public CarAudioRanged Idle;
    public BlendTypes BlendingType;
    public CarAudioRanged Blend;
    public BlendTypeTurboCharge TurboCharge;
    public CarAudioRanged Exhaust;
    public CarAudioSimple StartEngine;
    public CarAudioSimple Brake;
    public CarAudioSimple BrakeSplitFx;
    public CarAudioSimple Skid;
    public CarAudioSimple CrashFast;
    public CarAudioSimple CrashSlow;
    public CarAudioSimple Scrape;
    public CarAudioCurved Rolling;
    public BlinkAudio blinker;

    /// <summary>
    /// Set in Update once velocity reaches 4.5 and cleared while the split effect fades, so the
    /// effect needs a fresh speed-up before it can fire again.
    /// </summary>
    private bool brakeSplitCharged;

    /// <summary>
    /// Muted and stopped in Start, unmuted when the startup delay ends.
    /// </summary>
    public AudioSource[] allSources;

    #endregion
    #region Start

    void Start()
    {
        drivetrain = GetComponent<Drivetrain>();
        axles = GetComponent<Axles>();
        carBehavior = GetComponent<CarBehavior>();
        // Requires a CarBehavior component on the same object whose carControl is already
        // assigned.
        carController = carBehavior.carControl;

        //Setup all sound effects
        setupAudioNode(null, On, null, true);               //On
        setupAudioNode(null, Idle, null, true);             //Idle
        setupAudioNode(null, Blend, null, true);            //Blend
        // The pop-off goes through the ranged path, so its source starts at the low end of its
        // pitch range.
        setupAudioNode(null, TurboCharge.PopOff, null, true);      //Turbo Pop-Off
        setupAudioNode(null, Exhaust, null, true);          //Exhaust
        setupAudioNode(StartEngine, null, null, true);      //Startup
        setupAudioNode(Brake, null, null, true);            //Brake
        setupAudioNode(BrakeSplitFx, null, null, true);     //Brake Split Fx
        setupAudioNode(Skid, null, null, true);             //Skid
        setupAudioNode(CrashFast, null, null, true);        //Fast Crash
        setupAudioNode(CrashSlow, null, null, true);        //Slow Crash
        setupAudioNode(Scrape, null, null, true);           //Scrape
        setupAudioNode(null, null, Rolling, true);             //Rolling

        // Silences every source so that nothing is heard before startingDelay unmutes them.
        for (int i = 0; i < allSources.Length; i++)
		{
			allSources[i].mute = true;
			allSources[i].Stop ();
		}

        // The loaded prefab is parented at the car's origin and its particle system replaces
        // whatever Scrape.Pfx held.
        GameObject lFx = Instantiate(Resources.Load<GameObject>("Effects/scrapeFx")) as GameObject;
        lFx.transform.parent = transform;
        lFx.transform.localPosition = Vector3.zero;
        Scrape.Pfx = lFx.particleSystem;

        StartCoroutine(startingDelay());
    }

    #endregion
    #region Loader

    IEnumerator startingDelay()
    {
        if (StartEngine.enabled && !StartEngine.Source.isPlaying)
        {
            StartEngine.Source.mute = false;
            StartEngine.Source.Play();
        }

        // Waits clip length times (1 - StartBlendFactor), e.g. a 3 s clip with 0.2 waits 2.4 s;
        // waits zero seconds without a startup clip.
        yield return new WaitForSeconds(StartEngine.enabled ? StartEngine.Source.clip.length - (StartEngine.Source.clip.length * StartBlendFactor) : 0);

        // Null check needed because setupAudioNode destroys the sources of slots lacking a clip.
        for (int i = 0; i < allSources.Length; i++)
            if (allSources[i])
                allSources[i].mute = false;

        if (On.enabled)
            On.Source.Play();
        if (Idle.enabled)
            Idle.Source.Play();
        if (Brake.enabled)
            Brake.Source.Play();
        if (Skid.enabled)
            Skid.Source.Play();
        if(Rolling.enabled)
            Rolling.Source.Play();

        if (Blend.enabled)
            Blend.Source.Play();

        if (Exhaust.enabled)
            Exhaust.Source.Play();

        // The split effect is not started here; CalculateAudioSplitFx plays it on demand, and zero
        // volume keeps its fade branch idle.
        if (BrakeSplitFx.enabled)
            BrakeSplitFx.Source.volume = 0;

        // Polls each frame until the startup clip has finished.
        while (StartEngine.enabled && StartEngine.Source.isPlaying)
            yield return new WaitForEndOfFrame();

        // Removes the AudioSource component itself and clears both references once startup is
        // over.
        Destroy(StartEngine.Source);
        StartEngine.Source = null;
        StartEngine.Clip = null;
    }

    #endregion
    #region Loop

	void Update()
	{
        // Volume is brake times mean wheel speed times 0.1, clamped then scaled, e.g. full brake
        // at mean speed 5 gives half of Brake.Volume; full at speed 10.
        if (Brake.enabled)
            Brake.Source.volume = Mathf.Clamp01(carController.brake * Mathf.Abs(AverageWheelVelo()) * 0.1f) * Brake.Volume;

        if (drivetrain.velo >= 4.5f)
            brakeSplitCharged = true;
    }

    /// <summary>
    /// Mean of wheelTireVelo over all wheels; with no wheels the float division 0/0 yields NaN.
    /// </summary>
    float AverageWheelVelo() {
        float lAvg = 0;
        foreach(Wheel w in axles.allWheels) {
            lAvg += w.wheelTireVelo;
        }
        return lAvg / axles.allWheels.Length;
    }

	void FixedUpdate()
	{
		// These caches must be filled before the calculations below, which read them instead of
		// the drivetrain.
		velo = drivetrain.velo;
		gas = drivetrain.throttle;
        factorRpm = drivetrain.rpm / drivetrain.maxRPM;
        factorRpmAbs = (drivetrain.rpm - drivetrain.minRPM) / (drivetrain.maxRPM - drivetrain.minRPM);

        if (On.enabled)
            CalculateAudioOn();
        if (Idle.enabled)
            CalculateAudioIdle();
        CalculateAudioBlend();

        if (Exhaust.enabled)
            CalculateAudioExhaust();

        if (BrakeSplitFx.enabled)
            CalculateAudioSplitFx();

        if (Skid.enabled)
            CalculateAudioSkid();

        if (Rolling.enabled)
            CalculateAudioRolling();
    }

    #endregion
    #region Calculations

    void CalculateAudioOn()
    {
        // Equals factorRpm times On.Volume times (gas + 0.2), e.g. gas 0.5, factorRpm 0.5, Volume
        // 1 gives 0.35.
        On.Source.volume = Mathf.Clamp01(gas * On.Volume * factorRpm + On.Volume * 0.2f * factorRpm);
        On.Source.pitch = Mathf.Clamp(On.Pitch.Evaluate01(factorRpmAbs), 0, 5);
    }

    void CalculateAudioIdle()
    {
        switch (IdleType)
        {
            case IdleTypes.Classic:
                // Fades out with throttle: gas 0 gives full idle level, gas 1 silence.
                Idle.Source.volume = Mathf.Clamp01((1.0f - gas) * Idle.Volume * factorRpm);
                Idle.Source.pitch = Mathf.Clamp(Idle.Pitch.Evaluate01(factorRpmAbs), 0, 5);
                break;

            case IdleTypes.Muscle:
                // Subtracts RPM and caps at 0.5, e.g. gas 0, Volume 1, factorRpmAbs 0.3 gives 0.7,
                // capped to 0.5.
                Idle.Source.volume = Mathf.Clamp((1.0f - gas) * Idle.Volume - factorRpmAbs, 0.0f, 0.5f);
                Idle.Source.pitch = Mathf.Clamp(Idle.Pitch.Evaluate01(factorRpmAbs), Idle.Pitch.Min, Idle.Pitch.Max);
                break;

            case IdleTypes.Balanced:
                // Throttle only halves the idle level here.
                Idle.Source.volume = Mathf.Clamp01((1.0f - (gas * 0.5f)) * Idle.Volume * factorRpm);
                Idle.Source.pitch = Mathf.Clamp(Idle.Pitch.Evaluate01(factorRpmAbs), 0, 5);
                break;
        }
    }

    void CalculateAudioBlend()
    {
        switch (BlendingType)
        {
            case BlendTypes.TransmissionReverseOnly:
                // Heard only in gear 0; any other gear sets volume and pitch to zero.
                Blend.Source.volume = (drivetrain.gear == 0) ? Mathf.Clamp01(gas * Blend.Volume * factorRpm + Blend.Volume * 0.2f * factorRpm) : 0.0f;
                Blend.Source.pitch = (drivetrain.gear == 0) ? Blend.Pitch.Evaluate01(factorRpm) : 0.0f;
                break;

            case BlendTypes.Transmission:
                Blend.Source.volume = Mathf.Clamp01(gas * Blend.Volume * factorRpm + Blend.Volume * 0.2f * factorRpm);
                Blend.Source.pitch = Mathf.Clamp(Blend.Pitch.Evaluate01(factorRpm), 0, 5);
                break;

            // Pressure builds at PreasureLoadTime per second, so at 1 it takes about a second to
            // fill, and drains at 4 per second once the pedal is eased. In FixedUpdate,
            // Time.deltaTime returns the fixed step.
            case BlendTypes.TurboInjection:
                if (carController.accelKey && drivetrain.gear > 1 && gas > 0.5f && TurboCharge.preasure < 1.0f)
                    TurboCharge.preasure += Time.deltaTime * TurboCharge.PreasureLoadTime;
                else if (!carController.accelKey || gas < 0.5f)
                    if (TurboCharge.preasure > 0)
                        TurboCharge.preasure -= Time.deltaTime * 4;

                Blend.Source.volume = Mathf.Clamp01(Blend.Volume * TurboCharge.preasure);
                Blend.Source.pitch = Blend.Pitch.Evaluate01(factorRpmAbs);
                break;

            case BlendTypes.TurboCharged:
                // Charging also needs rpm above EngageRpm, and canPop is set only once pressure
                // passes 0.9.
                if (carController.accelKey && drivetrain.gear > 1 && gas > 0.5f && drivetrain.rpm > TurboCharge.EngageRpm && TurboCharge.preasure < 1.0f)
                {
                    TurboCharge.preasure += Time.deltaTime * TurboCharge.PreasureLoadTime;
                    TurboCharge.canPop = (TurboCharge.preasure > 0.9f);
                }
                else if (!carController.accelKey || gas < 0.5f)
                {
                    if (TurboCharge.preasure > 0)
                    {
                        // On release, a charged turbo that drains below 0.3 plays the pop-off once
                        // at a random pitch inside the pop-off range, then resets pressure and
                        // canPop.
                        if (TurboCharge.canPop && TurboCharge.preasure < 0.3f && TurboCharge.PopOff.Source)
                        {
                            TurboCharge.PopOff.Source.pitch = Random.Range(TurboCharge.PopOff.Pitch.Min, TurboCharge.PopOff.Pitch.Max);
                            TurboCharge.PopOff.Source.Play();
                            TurboCharge.preasure = 0;
                            TurboCharge.canPop = false;
                        }
                        TurboCharge.preasure -= Time.deltaTime * 4;
                    }
                }

                // Volume and pitch come from the turbo's own ranges at the current pressure, not
                // from the Blend slot settings.
                Blend.Source.volume = TurboCharge.Volume.Evaluate01(TurboCharge.preasure);
                Blend.Source.pitch = TurboCharge.Pitch.Evaluate01(TurboCharge.preasure);
                break;
        }
    }

    void CalculateAudioExhaust()
    {
        Exhaust.Source.volume = ExhaustVolume.Evaluate01(factorRpm);
        Exhaust.Source.pitch = Exhaust.Pitch.Evaluate01(factorRpmAbs);
	}

	void CalculateAudioSplitFx()
	{
		// Fires only above 0.45 velocity, armed by Update and with the brake key held.
		if(velo > 0.45f && brakeSplitCharged && carController.brakeKey)
		{
			if(!BrakeSplitFx.Source.isPlaying)
				BrakeSplitFx.Source.Play();

			// Quieter with speed, e.g. velo 4 gives 0.25; pitch rises with speed, e.g. velo 4
			// gives 1.3, held between 1.25 and 2.5.
			BrakeSplitFx.Source.volume = Mathf.Clamp(0.5f - velo / 16, -1.0f, 0.5f);
			BrakeSplitFx.Source.pitch = Mathf.Clamp(0.5f + velo / 5, 1.25f, 2.5f);
		}
		else if(BrakeSplitFx.Source.volume > 0.0f)
		{
			// Fades at 0.5 per second and disarms until Update sees speed 4.5 again.
			BrakeSplitFx.Source.volume -= Time.deltaTime * 0.5f;
			brakeSplitCharged = false;
		}
	}

	void CalculateAudioSkid()
	{
		// Skid volume is left unchanged when gear is 0 or below.
		if (drivetrain.gear > 0) {
			float s = 0;
			foreach(Wheel w in axles.allWheels)
				s += w.slipVelo;

			// A quarter of the summed slip, which is the mean on a four-wheel car.
			s = s * 0.25f;

			// E.g. s = 10 gives 0.3775, capped at Skid.Volume; values at or below 0.01 snap to
			// silence.
			Skid.Source.volume = Mathf.Clamp (s * 0.03775f, 0.0f, Skid.Volume);
			Skid.Source.pitch = Skid.Pitch;

			if (Skid.Source.volume <= 0.01f)
				Skid.Source.volume = 0;
		}
	}

    void CalculateAudioRolling()
    {
        // Both curves are sampled at the car's speed in km/h.
        Rolling.Source.volume = Rolling.Volume.Evaluate(carBehavior.kmh);
        Rolling.Source.pitch = Rolling.Pitch.Evaluate(carBehavior.kmh);
    }

	void OnCollisionEnter(Collision collInfo)
	{
		// Ignores hits whose first contact belongs to a collider on the Wheel layer.
		if(collInfo.contacts.Length > 0 && collInfo.contacts[0].thisCollider.gameObject.layer != LayerMask.NameToLayer("Wheel"))
		{
			//Set impact based on velocity difference to hit surface
			volumeFactor = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.1f);

			//Make crashing sound louder if the angle was lower
			volumeFactor *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));

			//Play fast crash
			if(volumeFactor > 0.9f && !CrashFast.Source.isPlaying)
			{
				// Hard hits above 0.9 also fall through to the slow crash below, so both can play
				// together, e.g. speed 10 head-on gives 1.0.
				CrashFast.Source.volume = Mathf.Clamp01(volumeFactor * CrashFast.Volume);
                CrashFast.Source.Play();

                if (CrashFast.Pfx != null && !CrashFast.Pfx.isPlaying)
                {
                    // The particle effect sits at the contact point and faces along the contact
                    // normal.
                    CrashFast.Pfx.transform.position = collInfo.contacts[0].point;
                    CrashFast.Pfx.transform.rotation = Quaternion.LookRotation(collInfo.contacts[0].normal);
                    CrashFast.Pfx.Play();
                }
			}

			//Play slow crash
			if(!CrashSlow.Source.isPlaying)
			{
				CrashSlow.Source.volume = Mathf.Clamp01(volumeFactor * CrashSlow.Volume);
                CrashSlow.Source.Play();

                if (CrashSlow.Pfx != null && !CrashSlow.Pfx.isPlaying)
                {
                    CrashSlow.Pfx.transform.position = collInfo.contacts[0].point;
                    CrashSlow.Pfx.transform.rotation = Quaternion.LookRotation(collInfo.contacts[0].normal);
                    CrashSlow.Pfx.Play();
                }
			}

            if (!Scrape.Source.isPlaying)
            {
                // Scrape uses factor 1 on entry, louder than the factor 10 used while contact
                // lasts.
                Scrape.Source.volume = SetScrapeVolume(collInfo, 1);
                Scrape.Source.loop = false;
                Scrape.Source.Play();

                // Scrape particles only appear above 10 km/h.
                if (Scrape.Pfx != null && !Scrape.Pfx.isPlaying && carBehavior.kmh > 10)
                {
                    Scrape.Pfx.transform.position = collInfo.contacts[0].point;
                    Scrape.Pfx.Play(true);
                }
            }
		}
	}

    void OnCollisionExit()
    {
        // Silenced rather than stopped; with loop off the clip simply runs out.
        Scrape.Source.volume = 0;
        Scrape.Source.loop = false;

        if (Scrape.Pfx != null && Scrape.Pfx.isPlaying)
            Scrape.Pfx.Stop();
    }

	void OnCollisionStay(Collision collInfo)
	{
        // Ongoing contact switches scrape to a quieter looping sound.
        Scrape.Source.volume = SetScrapeVolume(collInfo, 10);
        Scrape.Source.loop = true;

        if (!Scrape.Source.isPlaying)
            Scrape.Source.Play();
	}

    float SetScrapeVolume(Collision collInfo, float factor)
    {
        // Result is speed over factor times (1 - |dot|) times Scrape.Volume, so glancing contacts
        // sound loudest, e.g. speed 20, factor 10, dot 0.5 gives 1 before scaling; without
        // contacts it is 0.
        float lFac = collInfo.relativeVelocity.magnitude / factor;
        float lDot = 0;

        if (collInfo.contacts.Length > 0)
            lDot = 1 - Mathf.Abs(Vector3.Dot(collInfo.contacts[0].normal, collInfo.relativeVelocity.normalized));

        return Mathf.Clamp01(lFac * lDot * Scrape.Volume);
    }

    #endregion
    #region Loader

    /// <summary>
    /// Fixed-volume, fixed-pitch slot; enabled is set only by setupAudioNode.
    /// </summary>
    [System.Serializable]
    public class CarAudioSimple
    {
        [HideInInspector]
        public bool enabled = false;
        public AudioSource Source;
        public AudioClip Clip;
        public ParticleSystem Pfx;
        public float Volume = 1.0f;
        public float Pitch = 1.0f;
    }

    /// <summary>
    /// Pitch is a range; setup starts the source at its Min.
    /// </summary>
    [System.Serializable]
    public class CarAudioRanged
    {
        [HideInInspector]
        public bool enabled = false;
        public AudioSource Source;
        public AudioClip Clip;
        public float Volume = 1.0f;
        public Range Pitch = new Range() { Min = 0.8f, Max = 1.2f };
    }

    /// <summary>
    /// Volume and pitch curves take km/h; setup samples them at 0.
    /// </summary>
    [System.Serializable]
    public class CarAudioCurved
    {
        [HideInInspector]
        public bool enabled = false;
        public AudioSource Source;
        public AudioClip Clip;
        public AnimationCurve Volume;
        public AnimationCurve Pitch;
    }

    /// <summary>
    /// preasure and canPop are runtime state changed every FixedUpdate in the turbo blend modes.
    /// </summary>
    [System.Serializable]
    public class BlendTypeTurboCharge
    {
        public Range Volume;
        public Range Pitch;
        [HideInInspector]
        public float preasure = 0;
        [HideInInspector]
        public bool canPop = false;
        public CarAudioRanged PopOff;
        public float EngageRpm = 4000;
        public float PreasureLoadTime = 1;
    }

    [System.Serializable]
    public class BlinkAudio
    {
        public AudioSource On;
        public AudioSource Off;
        public AudioSource Loop;
    }

	/// <summary>
	/// Picks the idle volume formula in CalculateAudioIdle.
	/// </summary>
	public enum IdleTypes
	{
	    Classic,
	    Muscle,
	    Balanced
	}

    /// <summary>
    /// None has no case in CalculateAudioBlend, so the blend source keeps its setup values.
    /// </summary>
    public enum BlendTypes
    {
        None,
        Transmission,
        TransmissionReverseOnly,
        TurboInjection,
        TurboCharged,
    }

    /// <summary>
    /// Handles only the first non-null slot. A slot is enabled only with both Source and Clip;
    /// otherwise its AudioSource component is destroyed and its clip cleared.
    /// </summary>
    void setupAudioNode(CarAudioSimple simple, CarAudioRanged ranged, CarAudioCurved curved, bool mute)
    {
        if (simple != null)
        {
            simple.enabled = (simple.Source != null) && (simple.Clip != null);

            if (simple.enabled)
            {
                simple.Source.clip = simple.Clip;
                simple.Source.volume = simple.Volume;
                simple.Source.pitch = simple.Pitch;
                simple.Source.mute = mute;
            }
            else
            {
                if (simple.Source)
                    Destroy(simple.Source);

                if (simple.Clip)
                    simple.Clip = null;
            }
        }
        else if (ranged != null)
        {
            ranged.enabled = (ranged.Source != null) && (ranged.Clip != null);

            if (ranged.enabled)
            {
                ranged.Source.clip = ranged.Clip;
                ranged.Source.volume = ranged.Volume;
                ranged.Source.pitch = ranged.Pitch.Min;
                ranged.Source.mute = mute;
            }
            else
            {
                if (ranged.Source)
                    Destroy(ranged.Source);

                if (ranged.Clip)
                    ranged.Clip = null;
            }
        }
        else if (curved != null)
        {
            curved.enabled = (curved.Source != null) && (curved.Clip != null);

            if (curved.enabled)
            {
                curved.Source.clip = curved.Clip;
                curved.Source.volume = curved.Volume.Evaluate(0);
                curved.Source.pitch = curved.Pitch.Evaluate(0);
                curved.Source.mute = mute;
            }
            else
            {
                if (curved.Source)
                    Destroy(curved.Source);

                if (curved.Clip)
                    curved.Clip = null;
            }
        }
    }

    /// <summary>
    /// Logs the RPM factors and the On, Idle and Blend levels, rounded to two decimals.
    /// </summary>
    void printStats(float fac, float facAbs)
    {
        print("Factor(Abs): " + Mathf.Round(fac * 100) / 100 + "(" + Mathf.Round(facAbs * 100) / 100 + ") " +
              "On: [V: " + Mathf.Round(On.Source.volume * 100) / 100 + " / P: " + Mathf.Round(On.Source.pitch * 100) / 100 + "] " +
              "Idle: [V: " + Mathf.Round(Idle.Source.volume * 100) / 100 + " / P: " + Mathf.Round(Idle.Source.pitch * 100) / 100 + "] " +
              "Blend: [V: " + Mathf.Round(Blend.Source.volume * 100) / 100 + " / P: " + Mathf.Round(Blend.Source.pitch * 100) / 100 + "]");
    }

    #endregion
}
