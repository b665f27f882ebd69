/*
 * Start fills three arrays with 50 random strings each, prints two batches of 1000 probability
 * rolls and seeds a driving-time statistic. Update derives throttle, rpm and torque from the up
 * arrow and drains Fuel from its starting value. An on-screen button prints that statistic, and
 * wRandomChance makes a percentage roll.
 */
using UnityEngine;

public class TestVars : MonoBehaviour 
{
    //useless shit, yeah lots of
    const string _chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz+/";

    float idleConsume = 0f, activeConsume = 0f, consumeRate = 0f;
    float fuelTotal, fuelTime;
    float rpmConsumOffset = 0f;


    public float Fuel = 1f;



    //temp
    public float throttle, rpm, torque;
    public AnimationCurve TorqueSim;



    //randomized tiny thingys
    public string[] CarPPKey = new string[50];
    public string[] CarKeyOwn = new string[50];
    public string[] CarKeyFalse = new string[50];



    void Start()
    {
        for (int i = 0, s = CarPPKey.Length; i < s; ++i)
            CarPPKey[i] = generatedRndChar(8);

        for (int i = 0, s = CarKeyOwn.Length; i < s; ++i)
            CarKeyOwn[i] = generatedRndChar(12);

        for (int i = 0, s = CarKeyFalse.Length; i < s; ++i)
            CarKeyFalse[i] = generatedRndChar(12);

        fuelTotal = Fuel;




        //random "tests"
        for (int i = 0; i < 1000; ++i)
        {
            // The integer overload of Random.Range excludes its maximum, so r runs from 0 to 1000.
            // The band from 100 to 300 holds 201 of those 1001 values, so about 20% of rolls print
            // Rar+; the loop below gives about 2% Epic+.
            float r = UnityEngine.Random.Range(0, 1001);
            if (r >= 100f && r <= 300f)
                print("Rar+");
            else
                print("Rar-");
        }

        for (int i = 0; i < 1000; ++i)
        {
            float r = UnityEngine.Random.Range(0, 10001);
            if (r >= 2400f && r <= 2600f)
                print("Epic+");
            else
                print("Epic-");
        }







        gPlayer.Statistics.TotalTimeDriven = 5;			//test ranking
    }

    void Update()
    {
        if (Fuel > 0f)
            fuelConsumption();


        //temp
        if (Input.GetKey(KeyCode.UpArrow))
        {
            // Holding the up arrow ramps throttle from 0 to 1 over one second, and releasing it
            // drops throttle to 0 at once.
            throttle = Mathf.Clamp01(throttle + Time.deltaTime);
            
        }
        else
        {
            throttle = 0f;
        }

        // Throttle 0.5 gives 3000 rpm, and the floor holds rpm at 1000 or more, so the curve is
        // read from about 0.17 to 1.
        rpm = Mathf.Max(6000f * throttle, 1000f);
        torque = TorqueSim.Evaluate(rpm / 6000f);
    }
        

    void OnGUI()
    {
        if (GUI.Button(new Rect(Screen.width - 120f, Screen.height -240f, 110f, 60f), "Print Stats"))
        {
            print("TotalTimeDriven: " + gPlayer.Statistics.TotalTimeDriven);
        }
    }


    /// <summary>
    /// Fuel falls with unscaled time since the game started. With Fuel 1, 1 - t*0.0033 reaches the
    /// 0 floor after about 303 s, and from then on Update stops calling this method.
    /// </summary>
    void fuelConsumption()
    {
        idleConsume = Time.unscaledTime * .0033f;
        consumeRate = rpm * .001f + torque * .01f;

        if (Time.time - rpmConsumOffset > .1f)
        {
            rpmConsumOffset = Time.time;
        }

        Fuel = Mathf.Max(fuelTotal - idleConsume - activeConsume, 0f);
        fuelTime = Time.unscaledTime;
    }

    string timeFormat(float seconds)
    {
        return seconds.ToString("n1") + "s";
    }



    //usless crap begins here

    string generatedRndChar(int size)
    {
        string sb = string.Empty;

        for (int i = 0, s = size; i < s; ++i)
            sb += _chars[UnityEngine.Random.Range(0, _chars.Length)];

        return sb;
    }

    bool wRandomChance(float chance)
    {
        float maxVal = 100000f;
        // The chance is a percentage, so 25 gives a window 25000 wide out of 100000. A window that
        // would pass the top is placed below its random start instead. For any chance up to 50 the
        // window stays within 0..100000, so the roll lands inside it about chance percent of the
        // time.
        float runRange = maxVal * (chance / 100f);
        float startSeg = UnityEngine.Random.Range(0f, maxVal);


        bool expands = (startSeg + runRange < maxVal);
        float lowrange = (expands ? startSeg : startSeg - runRange);
        float highrange = (expands ? startSeg + runRange : startSeg);
        Range rankRange = new Range() { Min = lowrange, Max = highrange };

        //roll
        float rndChance = UnityEngine.Random.Range(0f, maxVal);
        bool isRanking = rankRange.InsideIncl(rndChance);

        return isRanking;
    }
}
