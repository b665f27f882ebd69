/*
 * Shows the results screen after a drive, counting each result row down to zero while an earnings
 * total counts up, then paying the earnings into the player's money. CountEndlessController
 * handles endless runs. It reads encrypted cached points, time and distance, updates the player's
 * statistics and adds a skill bonus. After counting it may roll a chance to double the earnings
 * and offer a rewarded video ad for a bonus. It pays out only when Retry or Menu is clicked.
 * CountMissionController counts the main reward, the completed optionals, a car bonus and a skill
 * bonus. It pays out, marks the mission done and clears the cached mission data as soon as
 * counting ends.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Start fetches UiClickManager with GetComponent and Update hit-tests its releasePixel every
/// frame, so the component must be on the same object.
/// </summary>
[RequireComponent(typeof(UiClickManager))]
public class CountEndlessController : MonoBehaviour
{
public GUITexture ButtonMenu;
public GUITexture ButtonRetry;
public GUITexture ButtonVAd;
public GUIText digPoints;
public GUIText digTime;
public GUIText digDistance;
public GUIText digSkills;
public GUIText digEarnings;
public GUIText vaInfo;
public GUITexture countingFx;
public GUITexture ProccIcon;
public GUITexture ProccStreaks;
public AudioSource countAudio;
public AudioSource ProccAudio;
public List<GUITexture> PosFields;
public List<GUIText> PosTexts;
private bool offsetForPoints;
private bool offsetForTime;
private bool offsetForDistance;
private bool offsetForSkills;
private bool countNow;
private bool finishCounting;
private bool chanceChecked;
private bool allowPulse;
private bool vaInit;
private bool vaGet;
/// <summary>
/// currentEarnings is the displayed total and grows toward targetEarnings; every counting phase
/// raises targetEarnings by that phase's earnings.
/// </summary>
private int currentEarnings;
private int targetEarnings;
/// <summary>
/// These hold the values still left to count down; a phase runs while its value is above zero.
/// </summary>
private int cachedPoints;
private int cachedTime;
private int cachedDistance;
private int cachedSkill;
private int precalculatedSkillEarnings;
/// <summary>
/// Taken before any payout so the live balance can show startCredits plus the earnings counted so
/// far.
/// </summary>
private int startCredits;
/// <summary>
/// Shared start time for whichever phase is running; each phase resets it, so every phase has its
/// own one-second lerp.
/// </summary>
private float offsetTime;
private Rect storeFxRect;
private Rect rotRect;
private Texture2D rotTex;
private UiClickManager cm;
/// <summary>
/// Set by the ad's result callback and polled in Update.
/// </summary>
private ShowResult vaRespond;
private StatisticField newBalance;
public float x;
public float y;

		/// <summary>
		/// Runs in Awake so the ads service can finish initializing while the results count; the
		/// false argument turns test mode off.
		/// </summary>
		void Awake()
		{
			Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);
		}
	
		void Start()
		{
			// Click-Manager wird geholt
			cm = GetComponent<UiClickManager>();
			// The original inset is saved before wait() zeroes it, because countFx scales this
			// stored rect every frame.
			storeFxRect = countingFx.pixelInset;
			ProccIcon.enabled = ProccStreaks.enabled = false;
			startCredits = gPlayer.Current.Credits;
			// Puts the ad info text left of and slightly above the ad button, converting the
			// button's pixel size into a screen fraction.
			vaInfo.transform.position = new Vector3(ButtonVAd.transform.position.x - ButtonVAd.pixelInset.width * 0.97f / Screen.width, ButtonVAd.transform.position.y + ButtonVAd.pixelInset.height * 0.44f / Screen.height, 3f);
			vaInfo.text = gSys.Info.SysLang == "German" ? "Einnahmen: +" : "Earnings: +";
			cachedPoints = gEncrypt.DecryptINT(gSys.Cached.Points);
			// Where commas group thousands, "N0" turns 12345 into "12,345" and the Replace makes
			// it "12.345".
			digPoints.text = cachedPoints.ToString("N0").Replace(",", ".");
			// Totals and bests are updated once here, before counting starts, because counting
			// drives cachedPoints to zero.
			gPlayer.Statistics.TotalScore += cachedPoints;
			
			if (cachedPoints > gPlayer.Statistics.BestScore)
				gPlayer.Statistics.BestScore = cachedPoints;
			cachedTime = gEncrypt.DecryptINT(gSys.Cached.Time);
			digTime.text = cachedTime.ToString("N0").Replace(",", ".");
			gPlayer.Statistics.TotalTimeDriven += cachedTime;
			
			if (cachedTime > gPlayer.Statistics.BestTime)
				gPlayer.Statistics.BestTime = cachedTime;
			cachedDistance = gEncrypt.DecryptINT(gSys.Cached.Distance);
			digDistance.text = cachedDistance.ToString("N0").Replace(",", ".");
			gPlayer.Statistics.TotalDistanceDriven += cachedDistance;
			
			if (cachedDistance > gPlayer.Statistics.BestDistance)
				gPlayer.Statistics.BestDistance = cachedDistance;
			// Must run after all three cached values are read, because the bonus is taken from
			// their summed earnings.
			cachedSkill = precalculateSkills();
			digSkills.text = cachedSkill.ToString("N0").Replace(",", ".");
			digEarnings.text = currentEarnings.ToString();
			// Placement needs PosFields and PosTexts, so it runs after the texts are filled and
			// before any effect starts.
			arrange();
			StartCoroutine(wait());
		}
		
		/// <summary>
		/// Bonus = (points + time + distance earnings) × (OwnersBenefit% + WorkBenefit%). For
		/// example, earnings of 200 with 5% and 3% give RoundToInt(200 × 0.08) = 16.
		/// </summary>
		private int precalculateSkills()
		{
			float earnings = earningFromPoints() + earningsFromTime() + earningsFromDistance();
			float ownerSkillPts = gSkillReg.Skills[SkillNames.OwnersBenefit].Factor * gSkillReg.GetPassiveSkillLevel(SkillNames.OwnersBenefit) / 100f;
			float workSkillPts = gSkillReg.Skills[SkillNames.WorkBenefit].Factor * gSkillReg.GetPassiveSkillLevel(SkillNames.WorkBenefit) / 100f;
		
			return Mathf.RoundToInt(earnings * (ownerSkillPts + workSkillPts));
		}
		
		IEnumerator wait()
		{
			// Collapses the counting effect so nothing shows during the two-second pause before
			// counting begins.
			countingFx.pixelInset = new Rect();
			yield return new WaitForSeconds(2f);
			countNow = true;
		}
		
		void Update()
		{
			// Wenn Wiederholen-Knopf angeklickt
			if (ButtonRetry.HitTest(cm.releasePixel))
			{
				// Pays whatever currentEarnings holds when clicked, so leaving mid-count pays only
				// the part counted so far.
				finish();
				
				// gSys.LoadInfo receives the caption, picture index and target scene before the
				// Loader scene is loaded.
				gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "CENTRAL CITY - ENDLOS" : "CENTRAL CITY - ENDLESS";
				gSys.LoadInfo.Picture = 4;
				gSys.LoadInfo.Scene = "CC_Endless";
		
				Application.LoadLevel("Loader");
				
			}
			
			// Wenn Hauptmenü-Knopf angeklickt
			if (ButtonMenu.HitTest(cm.releasePixel))
			{
				finish();
				
				gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
				gSys.LoadInfo.Picture = 0;
				gSys.LoadInfo.Scene = "Menu_Main";
		
				Application.LoadLevel("Loader");
				
			}
			
			// After the reward, the button's GameObject is destroyed, so this check is false from
			// then on and the ad logic stops.
			if (ButtonVAd)
			{
				// Knopf + Info faden ein, sobald gezählt ist
				if (!vaInit && finishCounting && Advertisement.isInitialized)
				{
					// Appends the bonus computed from the earnings at this moment, e.g. 400 × 28%
					// gives "+112".
					vaInfo.text += Mathf.RoundToInt(currentEarnings * (vaRewFactor() / 100f)).ToString();
					
					UiFade fadeButton = ButtonVAd.GetComponent<UiFade>();
					fadeButton.FadeIn();
					
					UiFade fadeInfo = vaInfo.GetComponent<UiFade>();
					fadeInfo.FadeIn();
						
					vaInit = true;
				}
				
				// Wenn Knopf geklickt, Video on Demand
				if (ButtonVAd.HitTest(cm.releasePixel) && vaInit && Advertisement.IsReady(null))
				{
					// Show returns at once. The result arrives later through the callback, which
					// only stores it for Update to check.
					Advertisement.Show(string.Empty, new ShowOptions() { resultCallback = result =>
					{
						vaRespond = result;
					}});
				}
				
				// Wenn Clip erfolgreich gesehen
				if (!vaGet && vaRespond == ShowResult.Finished)
				{
					// vaGet makes sure the reward is granted once, even though vaRespond stays
					// Finished.
					vaRewarding();
					
					vaGet = true;
					
					Destroy(ButtonVAd.gameObject);
					Destroy(vaInfo.gameObject);
				}
				
			}
			
			// Zählvorgang jeweils für Punkte, Zeit, Distanz und Fähigkeiten
			if (countNow && !finishCounting)
			{
				// Punkte-Zählung
				if (cachedPoints > 0f)
				{
					if (!offsetForPoints)
					{
						// On the first frame of a phase, the start time is set and the target is
						// raised while cachedPoints still holds its full value.
						offsetForPoints = true;
						
						offsetTime = Time.time;
						targetEarnings = currentEarnings + earningFromPoints();
					}
					
					// Lerp runs from the current value with a factor of the elapsed time. Because
					// Lerp clamps at 1, the value reaches 0 within one second. For example, 1000
					// at 0.5 s becomes 500.
					cachedPoints = Mathf.RoundToInt(Mathf.Lerp(cachedPoints, 0f, Time.time - offsetTime));
					digPoints.text = cachedPoints.ToString("N0").Replace(",", ".");
				}
				// Zeit-Zählung
				else if (cachedTime > 0f)
				{
					if (!offsetForTime)
					{
						offsetForTime = true;
						
						offsetTime = Time.time;
						targetEarnings = currentEarnings + earningsFromTime();
					}
					
					cachedTime = Mathf.RoundToInt(Mathf.Lerp(cachedTime, 0f, Time.time - offsetTime));
					digTime.text = cachedTime.ToString("N0").Replace(",", ".");
				}
				// Distance-Zählung
				else if (cachedDistance > 0f)
				{
					if (!offsetForDistance)
					{
						offsetForDistance = true;
						
						offsetTime = Time.time;
						targetEarnings = currentEarnings + earningsFromDistance();
					}
					
					cachedDistance = Mathf.RoundToInt(Mathf.Lerp(cachedDistance, 0f, Time.time - offsetTime));
					digDistance.text = cachedDistance.ToString("N0").Replace(",", ".");
				}
				// Fähigkeiten-Zählung
				else if (cachedSkill > 0f)
				{
					if (!offsetForSkills)
					{
						offsetForSkills = true;
						
						offsetTime = Time.time;
						targetEarnings = currentEarnings + cachedSkill;
					}
					
					cachedSkill = Mathf.RoundToInt(Mathf.Lerp(cachedSkill, 0f, Time.time - offsetTime));
					digSkills.text = cachedSkill.ToString("N0").Replace(",", ".");
				}
				
				if (currentEarnings != targetEarnings)
				{
					// CeilToInt rounds toward the higher target, so the total never falls short of
					// it and lands on targetEarnings once a second has passed.
					currentEarnings = Mathf.CeilToInt(Mathf.Lerp(currentEarnings, targetEarnings, Time.time - offsetTime));
					digEarnings.text = currentEarnings.ToString("N0").Replace(",", ".");
		
					// The balance field exists only after the first cleanUp, so this live update
					// shows only during later counts from the double proc or the ad bonus.
					if (newBalance)
						newBalance.updateValue((startCredits + currentEarnings).ToString("n0").Replace(",", "."));
				}

				// All four rows must be empty and the total must have reached its target; the
				// block above is then skipped until something sets finishCounting back to false.
				finishCounting = cachedPoints <= 0 && cachedTime <= 0 && cachedDistance <= 0 && cachedSkill <= 0 && currentEarnings == targetEarnings;
				
				if (finishCounting)
				{
					// doppelt: Chance prüfen
					if (!chanceChecked && gPlayer.Current.SkillLevel(SkillNames.ccDouble) > 0)
					{
						// The flag allows only one roll. When the doubled count ends, the else
						// branch runs cleanUp.
						chanceChecked = true;
						
						// The roll of 0–100 is tested against a Range whose Max is the ccDouble
						// factor times the skill level.
						float chanceFactor = gSkillReg.Skills[SkillNames.ccDouble].Factor * gPlayer.Current.SkillLevel(SkillNames.ccDouble);
						
						Range chances = new Range();
						chances.Max = chanceFactor;
		
						float chance = Random.Range(0f, 100f);
		
						// wenn Chance getroffen
						if (chances.InsideIncl(chance))
						{
							// The coroutine later clears finishCounting, so counting resumes with
							// only the earnings row changing.
							StartCoroutine(proccDoubleFx());
						}
						else
						{
							cleanUp();
						}
					}
					// wenn normal
					else
					{
						// Also reached after a resumed count for the double or the ad bonus, so
						// cleanUp can run more than once.
						cleanUp();
					}
				}
			
			}

			countFx();
			}
		
		/// <summary>
		/// For example, 1000 points give a = CeilToInt(70) = 70. With a 10% bargainer value this is
		/// CeilToInt(77) = 77. It reads cachedPoints, so it must be called before points count
		/// down.
		/// </summary>
		private int earningFromPoints()
		{
			float bargainer = gSkillReg.Skills[SkillNames.Bargainer].Factor * gPlayer.Current.SkillLevel(SkillNames.Bargainer) / 100f;
			float a = Mathf.CeilToInt(cachedPoints * 0.07f);
		
			return Mathf.CeilToInt(a + a * bargainer);
		}
		
		private int earningsFromTime()
		{
			return Mathf.CeilToInt(cachedTime * 1.6f);
		}
		
		private int earningsFromDistance()
		{
			return Mathf.CeilToInt(cachedDistance * 0.16f);
		}
		
		/// <summary>
		/// A percentage of 25 plus one per car owned, e.g. 3 cars give 28%.
		/// </summary>
		private int vaRewFactor()
		{
			return Mathf.CeilToInt(25f + gPlayer.TotalCarsOwned);
		}
		
		/// <summary>
		/// Runs every frame, but does nothing until wait() sets countNow.
		/// </summary>
		private void countFx()
		{
			if (countNow)
			{
				if (!finishCounting)
				{
					// Zählton abspielen, falls er nicht läuft
					if (!countAudio.isPlaying)
						countAudio.Play();
				
					// PingPong at 18× speed swings between 0 and 1 about nine times a second and
					// scales the stored rect; gShort.RMS adds to the height and alpha.
					float cFX = Mathf.PingPong(Time.time * 18f, 1f);
					
					countingFx.pixelInset = new Rect(storeFxRect.x * (cFX * 6), storeFxRect.y * (cFX * 2 + gShort.RMS), storeFxRect.width * (cFX * 6), storeFxRect.height * (cFX * 2 + gShort.RMS));
					countingFx.color = new Color(0.5f, 0.5f, 0.5f, 0.25f + gShort.RMS);
				}
				
				// Effekte löschen, sobald gezählt wurde
				if (finishCounting && countAudio.isPlaying)
				{
					// Turning off looping lets the current clip play to its end instead of
					// stopping it abruptly.
					countAudio.loop = false;
				
					countingFx.pixelInset = new Rect();
				}
			
			}
		
		}
		/// <summary>
		/// Runs while finishCounting is true, so Update neither counts nor runs cleanUp during the
		/// animation.
		/// </summary>
		private IEnumerator proccDoubleFx()
		{
			Rect storeIcon = ProccIcon.pixelInset;
			Rect storeStreak = ProccStreaks.pixelInset;

			ProccIcon.enabled = true;
			ProccAudio.Play();
			
			// langsam einfaden
			float t1 = 0f;
			float t1off = Time.time;
			while (t1 <= 1f)
			{
				// The factor of 5 makes the icon shrink from 8× to 1× its size within 0.2 s while
				// fading from black to half grey.
				t1 = (Time.time - t1off) * 5f;
				
				float val = 8f - t1 * 7f;
				
				ProccIcon.pixelInset = new Rect( storeIcon.x * val, storeIcon.y * val, storeIcon.width * val, storeIcon.height * val);
				ProccIcon.color = Color.Lerp( Color.black, new Color(0.5f, 0.5f, 0.5f, 0.5f), t1);
		
				yield return new WaitForEndOfFrame();
			}
			
			ProccIcon.pixelInset = storeIcon;	
			
			ProccStreaks.enabled = true;
			
			// langsam einfaden
			float t2 = 0f;
			float t2off = Time.time;
			while (t2 <= 1f)
			{
				// The streaks grow from zero to full size in 0.25 s.
				t2 = (Time.time - t2off) * 4f;
				
				float val = t2;
				
				ProccStreaks.pixelInset = new Rect( storeStreak.x * val, storeStreak.y * val, storeStreak.width * val, storeStreak.height * val);
				ProccStreaks.color = Color.Lerp( Color.black, new Color(0.5f, 0.5f, 0.5f, 0.5f), t2);
		
				yield return new WaitForEndOfFrame();
			}
			
			// The pulse runs as long as allowPulse stays true, and nothing here resets it.
			allowPulse = true;
			StartCoroutine(pulse(ProccStreaks, 0.9f, 1.4f));
			
			yield return new WaitForSeconds(0.5f);
		
			// weiterzählen
			finishCounting = false;
			offsetTime = Time.time;
			// Doubles the total. Update then lerps currentEarnings from its value to twice that
			// over one second.
			targetEarnings = currentEarnings * 2;
		}
		
		/// <summary>
		/// Reopens counting with the ad bonus added to the target; the bonus uses currentEarnings
		/// at the time of the reward.
		/// </summary>
		private void vaRewarding()
		{	
			// weiterzählen
			finishCounting = false;
			offsetTime = Time.time;
			targetEarnings = currentEarnings + Mathf.RoundToInt(currentEarnings * (vaRewFactor() / 100f));
		}
	
	/// <summary>
	/// Swings the element's colour and alpha between half of min and half of max once per second,
	/// e.g. 0.45 to 0.7 for 0.9 and 1.4.
	/// </summary>
	IEnumerator pulse(GUITexture element, float min, float max)
	{
		float pA = 0f;

		while (allowPulse)
		{
			pA = Mathf.PingPong(Time.time, 1f);
			
			float fac = 0.5f * Mathf.Lerp(min, max, pA);
		
			element.color = new Color(fac, fac, fac, fac);
		
			yield return new WaitForEndOfFrame();
		}

	}
	
	/// <summary>
	/// Zeroing the encrypted cache keeps these results from being read again. The balance field is
	/// created only on the first call.
	/// </summary>
	private void cleanUp()
	{
		gSys.Cached.Points = gEncrypt.EncryptINT(0);
		gSys.Cached.Time = gEncrypt.EncryptINT(0);
		gSys.Cached.Distance = gEncrypt.EncryptINT(0);
		
		if (newBalance == null)
			callBalanceInfo();
		
		ButtonMenu.GetComponent<UiShwubble>().shwubbleIn();
		ButtonRetry.GetComponent<UiShwubble>().shwubbleIn();
	}
	
	/// <summary>
	/// Adds currentEarnings to the earnings statistics and the player's money; it is called from
	/// the Retry and Menu handlers.
	/// </summary>
	private void finish()
	{	
		gPlayer.Statistics.TotalEarnings += currentEarnings;
		
		if (currentEarnings > gPlayer.Statistics.BestEarnings)
			gPlayer.Statistics.BestEarnings = currentEarnings;
			
		gPlayer.MoneyAdd(currentEarnings);
	}
	
	/// <summary>
	/// Stacks the rows downward from viewport y 0.75, one row height plus a pixel apart. For
	/// example, a 59-pixel field on a 600-pixel screen gives a step of 0.1, so rows sit at 0.75,
	/// 0.65 and 0.55.
	/// </summary>
	private void arrange()
	{
		float SWid = Screen.width;
		float SHei = Screen.height;
		float SPosX = PosFields[0].pixelInset.width * 0.42f / SWid;
		// Pixel height is turned into a viewport fraction, so the spacing follows screen size;
		// PosTexts needs at least as many entries as PosFields.
		float SPosY = (PosFields[0].pixelInset.height + 1) / SHei;
		float cRun = 0.75f;
		int c = PosFields.Count;
		
		for (int i = 0, j = c; i < j; i++)
		{
			if (i > 0)
				cRun -= SPosY;
				
			PosFields[i].transform.position = new Vector3(0.5f, cRun, 0f);
			PosTexts[i].transform.position = new 	Vector3(0.5f + SPosX, cRun + SPosY * 0.1f, 1f);
		}
		
		// The effect goes just behind and left of the last row's text; a larger z draws in front.
		Vector3 cPos = PosTexts[c - 1].transform.position;
		countingFx.transform.position = new Vector3(cPos.x - SPosX * 0.1f, cPos.y - SPosY * 0.1f, cPos.z + 1f);
	}
	
	/// <summary>
	/// Places the balance one row step past the last field, using the gap between the last two
	/// rows, so at least two PosFields are needed.
	/// </summary>
	private void callBalanceInfo()
	{	
		bool ger = gSys.Info.SysLang == "German";
			
		newBalance = Instantiate(Resources.Load<StatisticField>("UI/CountEndless/tip_balance")) as StatisticField;
		newBalance.setInfo(ger ? "NEUES GUTHABEN:" : "ACTUAL BALANCE:", (startCredits + currentEarnings).ToString("n0").Replace(",", "."));
		
		// With the last two rows at 0.55 and 0.45, this gives 0.45 + (0.45 − 0.55) = 0.35.
		newBalance.transform.position = new Vector3(0.5f, PosFields[PosFields.Count - 1].transform.position.y + (PosFields[PosFields.Count - 1].transform.position.y - PosFields[PosFields.Count - 2].transform.position.y), 4f);
	
	}
	
}



/// <summary>
/// Counting works as in the endless screen, but finish() runs by itself when counting ends, with no
/// double chance or ad.
/// </summary>
[RequireComponent(typeof(UiClickManager))]
public class CountMissionController : MonoBehaviour
{
public GUITexture ButtonMenu;
public GUITexture ButtonBrowser;
public GUITexture TagEffect;
public GUIText digReward;
public GUIText digOptionals;
public GUIText digCarBonus;
public GUIText digSkills;
public GUIText digEarnings;
public GUITexture countingFx;
public AudioSource countAudio;
public List<GUITexture> PosFields;
public List<GUIText> PosTexts;
private bool offsetForReward;
private bool offsetForOptionals;
private bool offsetForCarBonus;
private bool offsetForSkills;
private bool countNow;
private bool finishCounting;
private bool chanceChecked;
private int currentEarnings;
private int targetEarnings;
private int cachedRewards;
private int cachedOptionals;
private int cachedCarBonus;
private int cachedSkill;
private int precalculatedSkillEarnings;
private float offsetTime;
private Rect storeFxRect;
private StatisticField newBalance;
private UiClickManager cm;
	
	void Start()
	{
		// Click-Manager wird geholt
		cm = GetComponent<UiClickManager>();
		storeFxRect = countingFx.pixelInset;
		// The main reward is read as a plain int, unlike the encrypted endless values.
		cachedRewards = gSys.Cached.MainReward;
		digReward.text = cachedRewards.ToString("N0").Replace(",", ".");
		cachedOptionals = 0;
		
		// Only flagged optionals add their reward; OptionalRewards needs at least as many entries
		// as OptionalsDone.
		for (int i = 0, j = gSys.Cached.OptionalsDone.Length; i < j; i++)
		{
			if (gSys.Cached.OptionalsDone[i])
				cachedOptionals += gSys.Cached.OptionalRewards[i];
		}
		
		digOptionals.text = cachedOptionals.ToString("N0").Replace(",", ".");
		// Driving the mission's bonus car adds twice the main reward, e.g. 500 gives 1000.
		cachedCarBonus = gSys.Cached.BonusCarsName == gPlayer.Current.Car ? Mathf.CeilToInt(cachedRewards * 2f) : 0;
		digCarBonus.text = cachedCarBonus.ToString("N0").Replace(",", ".");
		cachedSkill = precalculateSkills();
		digSkills.text = cachedSkill.ToString("N0").Replace(",", ".");
		digEarnings.text = currentEarnings.ToString();
		arrange();
		StartCoroutine(wait());
	}
	
	/// <summary>
	/// Bonus = (reward + optionals + car bonus) × (OwnersBenefit passive % + the related skill's
	/// %).
	/// </summary>
	private int precalculateSkills()
	{
		float earnings = cachedRewards + cachedOptionals + cachedCarBonus;
		float typeSkillPts = gSkillReg.Skills[SkillNames.OwnersBenefit].Factor * gSkillReg.GetPassiveSkillLevel(SkillNames.OwnersBenefit) / 100f;
		float relSkillPts = 0;
		
		// If reading the related skill throws, only that share stays 0 and a warning is logged.
		try
		{
			relSkillPts = gSkillReg.Skills[gSys.Cached.RelatedSkill].Factor * gPlayer.Current.SkillLevel(gSys.Cached.RelatedSkill) / 100f;
		}
		catch
		{
			Debug.LogWarning("[CountMission]: Invalid/Unable to read 'SkillNames' from 'gSys.Cached.RelatedSkill'.");
		}
	
		return Mathf.RoundToInt(earnings *(typeSkillPts + relSkillPts));
	}
	
	/// <summary>
	/// Plays the tag animation after 0.4 s, then starts counting 2 s after Start.
	/// </summary>
	IEnumerator wait()
	{
		yield return new WaitForSeconds(0.4f);

		TagEffect.animation.Play();
		
		yield return new WaitForSeconds(1.6f);
		
		countNow = true;
	}
		
	void Update()
	{
		// Wenn Knopf geklickt
		if (ButtonBrowser.HitTest(cm.releasePixel))
		{
			gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "MISSIONSMENÜ" : "MISSION BROWSER";
			gSys.LoadInfo.Picture = 3;
			gSys.LoadInfo.Scene = "Menu_Missions";
		
			Application.LoadLevel("Loader");
		}
		
		// Wenn Knopf geklickt
		if (ButtonMenu.HitTest(cm.releasePixel))
		{
			gSys.LoadInfo.Caption = gSys.Info.SysLang == "German" ? "HAUPTMENÜ" : "MAIN MENU";
			gSys.LoadInfo.Picture = 0;
			gSys.LoadInfo.Scene = "Menu_Main";
		
			Application.LoadLevel("Loader");
		}
		
	
		// Zählvorgang
		if (countNow && !finishCounting)
		{
			// Belohnung-Zählung
			if (cachedRewards > 0f)
			{
				if (!offsetForReward)
				{
					offsetForReward = true;
						
					offsetTime = Time.time;
					targetEarnings = currentEarnings + cachedRewards;
				}
				
				cachedRewards = Mathf.RoundToInt(Mathf.Lerp(cachedRewards, 0f, Time.time - offsetTime));
				digReward.text = cachedRewards.ToString("N0").Replace(",", ".");
			}
			// Optionales-Zählung
			else if (cachedOptionals > 0f)
			{
				if (!offsetForOptionals)
				{
					offsetForOptionals = true;
						
					offsetTime = Time.time;
					targetEarnings = currentEarnings + cachedOptionals;
				}
				
				cachedOptionals = Mathf.RoundToInt(Mathf.Lerp(cachedOptionals, 0f, Time.time - offsetTime));
				digOptionals.text = cachedOptionals.ToString("N0").Replace(",", ".");
			}
			// Auto-Bonus-Zählung
			else if (cachedCarBonus > 0f)
			{
				if (!offsetForCarBonus)
				{
					offsetForCarBonus = true;
						
					offsetTime = Time.time;
					targetEarnings = currentEarnings + cachedCarBonus;
				}
				
				cachedCarBonus = Mathf.RoundToInt(Mathf.Lerp(cachedCarBonus, 0f, Time.time - offsetTime));
				digCarBonus.text = cachedCarBonus.ToString("N0").Replace(",", ".");
			}
			// Fähigkeiten-Zählung
			else if (cachedSkill > 0f)
			{
				if (!offsetForSkills)
				{
					offsetForSkills = true;
					
					offsetTime = Time.time;
					targetEarnings = currentEarnings + cachedSkill;
				}
				
				cachedSkill = Mathf.RoundToInt(Mathf.Lerp(cachedSkill, 0f, Time.time - offsetTime));
				digSkills.text = cachedSkill.ToString("N0").Replace(",", ".");
			}
			
			if (currentEarnings != targetEarnings)
			{
				currentEarnings = Mathf.CeilToInt(Mathf.Lerp(currentEarnings, targetEarnings, Time.time - offsetTime));
				digEarnings.text = currentEarnings.ToString("N0").Replace(",", ".");
			}
			
			finishCounting = cachedRewards <= 0 && cachedOptionals <= 0 && cachedCarBonus <= 0 && cachedSkill <= 0 && currentEarnings == targetEarnings;
				
			if (finishCounting)
			{
				// Runs once, because finishCounting stays true afterwards and the counting block
				// is skipped.
				finish();
			}
		}
		
		countFx();
		}
	
	private void countFx()
	{
		if (countNow)
		{
			if (!finishCounting)
			{
				// Zählton abspielen, falls er nicht läuft
				if (!countAudio.isPlaying)
					countAudio.Play();
			
				float cFX = Mathf.PingPong(Time.time * 18f, 1f);
					
				countingFx.pixelInset = new Rect(storeFxRect.x * (cFX * 6), storeFxRect.y * (cFX * 2 + gShort.RMS), storeFxRect.width * (cFX * 6), storeFxRect.height * (cFX * 2 + gShort.RMS));
				countingFx.color = new Color(0.5f, 0.5f, 0.5f, 0.25f + gShort.RMS);
			}
			
			// Effekte löschen, sobald gezählt wurde
			if (finishCounting && countAudio.isPlaying)
			{
				countAudio.loop = false;
				
				countingFx.pixelInset = new Rect();
			}
			
		}
		
	}
	
	private void finish()
	{
		// Runs before MoneyAdd, so the displayed balance is the credits before payout plus the
		// earnings.
		callBalanceInfo();
		
		gPlayer.Statistics.TotalMissionsDone++;
		gPlayer.Statistics.TotalMissionEarnings += currentEarnings;
		
		gPlayer.MoneyAdd(currentEarnings);
		// The slot is saved as done before the cache is cleared, because the clear sets Slot to 0.
		gMissionReg.SaveMissionAtSlotAsDone(gSys.Cached.Slot, true);

		// Clears the cached mission so its rewards can't be counted again.
		gSys.Cached.MainReward = gSys.Cached.Slot = 0;
		gSys.Cached.OptionalRewards = new int[0];
		gSys.Cached.BonusCarsName = CarName.None;
		gSys.Cached.RelatedSkill = SkillNames.NONE;
		
		ButtonMenu.GetComponent<UiShwubble>().shwubbleIn();
		ButtonBrowser.GetComponent<UiShwubble>().shwubbleIn();
	}
	
	/// <summary>
	/// Same layout as the endless screen, but texts sit level with their fields and the effect has
	/// no vertical offset.
	/// </summary>
	private void arrange()
	{
		float SWid = Screen.width;
		float SHei = Screen.height;
		float SPosX = PosFields[0].pixelInset.width * 0.42f / SWid;
		float SPosY = (PosFields[0].pixelInset.height + 1) / SHei;
		float cRun = 0.75f;
		int c = PosFields.Count;
		
		for (int i = 0, j = c; i < j; i++)
		{
			if (i > 0)
				cRun -= SPosY;
				
			PosFields[i].transform.position = new Vector3(0.5f, cRun, 0f);
			PosTexts[i].transform.position = new 	Vector3(0.5f + SPosX, cRun, 1f);
		}
		
		Vector3 cPos = PosTexts[c - 1].transform.position;
		countingFx.transform.position = new Vector3(cPos.x - SPosX * 0.1f, cPos.y, cPos.z + 1f);
	}

	private void callBalanceInfo()
	{
		bool ger = gSys.Info.SysLang == "German";
			
		newBalance = Instantiate(Resources.Load<StatisticField>("UI/CountEndless/tip_balance")) as StatisticField;
		newBalance.setInfo(ger ? "NEUES GUTHABEN:" : "ACTUAL BALANCE:", (gPlayer.Current.Credits + currentEarnings).ToString("n0").Replace(",", "."));

		newBalance.transform.position = new Vector3(0.5f, PosFields[PosFields.Count - 1].transform.position.y + (PosFields[PosFields.Count - 1].transform.position.y - PosFields[PosFields.Count - 2].transform.position.y), 4f);
	
	}
	
}
