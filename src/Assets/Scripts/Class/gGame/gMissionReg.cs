/*
 * Keeps the game's fixed catalogue of missions and records in PlayerPrefs which mission each
 * numbered slot currently holds. The catalogue is built once, when the class is first used, and is
 * then read through the public list. A slot entry is one string: four encrypted fields separated
 * by "x0f", padded with random characters. A slot must be written with SaveMissionAtSlot before it
 * is read or marked done, because marking done replaces the entry's final 12 characters with a
 * flag from one of two flag tables. A stored file-time stamp decides whether slots should be
 * filled again on a later calendar day, and helper methods supply descriptions, reward scaling and
 * allowed car categories per mission type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public static class gMissionReg
{
    #region TOP

    /// <summary>
    /// Filled once during static initialisation and shared by every caller; the list is public and
    /// mutable, so changes made through it are seen everywhere.
    /// </summary>
    public static List<MissionProperties> Missions = buildMissionList();

    /// <summary>
    /// Fifteen fixed 12-character markers; writing any one of them into a slot entry marks that
    /// slot as succeeded. The length matches the 12 characters that SaveMissionAtSlotAsDone
    /// removes.
    /// </summary>
    static readonly string[] SuccessFlags = { "35bJU0jfHi0I", "UdpJ5yebZi2s", "dq3BXDXHGF0b", "1d9mOiovgPyL", "oVa521lYWE3L", "iQuT2IFHlp4X", "dDAlgMGkgkvh", "WUiIciOJx7wA", "CoTMkV5gtzTY", "nqoMjkAU5tFg", "GAXqoQLidgWp", "YDu50llxCflp", "yYEOXqPcA8IB", "IiVNOX00aOxv", "wX2H9hvS3LRf" };
    /// <summary>
    /// Fifteen fixed 12-character markers for failure, used the same way as SuccessFlags.
    /// ReadSlotDoneState tests the success table first.
    /// </summary>
    static readonly string[] FailFlags = { "jMvkFa8wUuNO", "VWP8swRKXdNI", "CHsaXpnWf8qj", "gA0d13y0FQ4F", "zgVnxiRwDnZn", "JjBqkXdG9aX2", "6ByPm2gmfARd", "h3732BdM52Yg", "FJ0WsVsKThZ1", "xlS2Y5wFZVPa", "3VZAr52nx2Nj", "n6LXXic30Iqv", "xJMsa9FE2Qrw", "E4Z4Me7nViSZ", "Bwlsw9qyhbZt" };

    public static int TotalMissionCount
    {
        get
        {
            // Six base slots plus one per PrAgent skill level, so skill level 2 gives 8.
            return 6 + gPlayer.Current.SkillLevel(SkillNames.PrAgent);
        }
    }

    #endregion

    #region SLOT HANDLING

    /// <summary>
    /// Writes the entry under "RAM_DAC_" followed by the slot number in plain decimal. Layout: 4
    /// random chars, encrypted missionIndex, "x0f", encrypted category, "x0f", encrypted car,
    /// "x0f", encrypted rarity, "x0f", 12 random chars, then 6 more random chars. Saving the same
    /// slot again overwrites the old entry, including any done flag.
    /// </summary>
    public static void SaveMissionAtSlot(int slot, int missionIndex, CarCategory category, CarName car, int rarity)
    {
        String Mask1 = gEncrypt.GetRndChars(4);
        String Mask2 = gEncrypt.GetRndChars(6);
        String encryptedSlotIndex = slot.ToString();
        // The enum values are stored as their integer values, and the Read methods cast them back.
        // Renumbering CarCategory or CarName would therefore change what already saved slots
        // decode to.
        String encryptedContent = gEncrypt.EncryptINT(missionIndex) + "x0f" + gEncrypt.EncryptINT((int)category) + "x0f" + gEncrypt.EncryptINT((int)car) + "x0f" + gEncrypt.EncryptINT(rarity) + "x0f" + gEncrypt.GetRndChars(12);
        PlayerPrefs.SetString("RAM_DAC_" + encryptedSlotIndex, Mask1 + encryptedContent + Mask2);
    }

    /// <summary>
    /// Precondition: the slot must already hold an entry. For an empty or missing entry,
    /// entry.Length - 12 is negative and Remove throws. A random member of the chosen table is
    /// used, so ReadSlotDoneState matches by searching for every member rather than by position.
    /// </summary>
    public static void SaveMissionAtSlotAsDone(int slot, bool successful)
    {
        String PrefsIdentifier = "RAM_DAC_" + slot.ToString();
        String entry = PlayerPrefs.GetString(PrefsIdentifier);
        // Cuts the final 12 characters, whatever they are, and appends one 12-character flag, so
        // the entry keeps its length. The first four "x0f"-separated fields stay intact, so the
        // Read methods still decode them afterwards.
        String modifiedEntry = entry.Remove(entry.Length - 12, 12) + (successful ? SuccessFlags[UnityEngine.Random.Range(0, SuccessFlags.Length)] : FailFlags[UnityEngine.Random.Range(0, FailFlags.Length)]);
        PlayerPrefs.SetString(PrefsIdentifier, modifiedEntry);
    }

    /// <summary>
    /// Field 0 is the mission index that SaveMissionAtSlot stored. Like every field reader, it
    /// throws on a slot that was never saved, because getSlotContent cannot strip its prefix from
    /// an empty string.
    /// </summary>
    public static int ReadSlotIndex(int slot)
    {
        return gEncrypt.DecryptINT(getSlotContent(slot)[0]);
    }

    public static CarCategory ReadSlotCategory(int slot)
    {
        // Field 1 is decrypted and cast back to the enum. No range check is made, so any integer
        // that decrypts is returned as a CarCategory value.
        CarCategory value = (CarCategory)gEncrypt.DecryptINT(getSlotContent(slot)[1]);
        return value;
    }

    public static CarName ReadSlotBonusCar(int slot)
    {
        // Field 2 holds the car stored for this slot, cast back from its integer.
        CarName value = (CarName)gEncrypt.DecryptINT(getSlotContent(slot)[2]);
        return value;
    }

    public static int ReadSlotRarity(int slot)
    {
        // Field 3 is the rarity. getAbsReward treats 1 and 2 as the boosted grades.
        return gEncrypt.DecryptINT(getSlotContent(slot)[3]);
    }

    /// <summary>
    /// Scans the whole entry for any success marker, then any failure marker. If both somehow
    /// appeared, success would win. A missing key reads as an empty string and gives 0, so an
    /// unsaved slot counts as running.
    /// </summary>
    public static int ReadSlotDoneState(int slot)  //0 = RUNNING || 1 = FAIL || 2 = SUCCESS
    {
        String PrefsIdentifier = "RAM_DAC_" + slot.ToString();
        String entry = PlayerPrefs.GetString(PrefsIdentifier);

        foreach(String s in SuccessFlags)
        {
            if(entry.Contains(s))
            {
                return 2;
            }
        }

        foreach(String s in FailFlags)
        {
            if (entry.Contains(s))
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Drops the first four characters written by SaveMissionAtSlot, then splits on "x0f". Elements
    /// 0 to 3 are the encrypted fields. Element 4 is the random tail, with its trailing mask or
    /// done flag, and none of the readers use it.
    /// </summary>
    private static String[] getSlotContent(int slot)
    {
        String PrefsIdentifier = "RAM_DAC_" + slot.ToString();
        String EncryptedString = PlayerPrefs.GetString(PrefsIdentifier);
        EncryptedString = EncryptedString.Remove(0, 4);
        // StringSplitOptions.None keeps empty pieces, so the field positions stay fixed even if an
        // encrypted value came back empty.
        String[] Elements = EncryptedString.Split(new String[] { "x0f" }, StringSplitOptions.None);

        return Elements;
    }

    /// <summary>
    /// Saves the current local time as a Windows file time: a count of 100-nanosecond ticks since
    /// 1601 UTC, as a decimal string. Both the key and the value pass through gEncrypt.ToDB, so
    /// ShouldReGenerate must read them back through the same pair of calls.
    /// </summary>
    public static void SetGenerateStamp()
    {
        long time = DateTime.Now.ToFileTime();
        PlayerPrefs.SetString(gEncrypt.ToDB("RSjQYwbd"), gEncrypt.ToDB(time.ToString()));
    }

    /// <summary>
    /// Returns true when no stamp exists or when the stamp is earlier than today's local midnight.
    /// A stamp from yesterday at 23:00 gives true; one from today at 08:00 gives false. If the
    /// stored text does not parse as a number, Int64.Parse throws.
    /// </summary>
    public static bool ShouldReGenerate()
    {
        if (PlayerPrefs.HasKey(gEncrypt.ToDB("RSjQYwbd")))
        {
            DateTime LastGenerate = DateTime.FromFileTime(Int64.Parse(gEncrypt.FromDB(PlayerPrefs.GetString(gEncrypt.ToDB("RSjQYwbd")))));
            // DateTime.Today is midnight, not the current time, so any stamp from the current day
            // counts as fresh however early it was taken.
            DateTime now = DateTime.Today;

            bool shouldGenerate = LastGenerate < now;

            return shouldGenerate;
        }
        else
        {
            return true;
        }
    }

    #endregion
    #region MissionLibrary

    /// <summary>
    /// Returns the generic text for a mission type, in German when the system language string is
    /// exactly "German" and in English otherwise. Both variants embed "\n" to split the text over
    /// two lines. A type without a case falls through to the placeholder default.
    /// </summary>
    public static string GetMainDescription(MissionDisplayTypes type)
    {
        bool sys_german = gSys.Info.SysLang == "German";

        string val_EN;
        string val_DE;

        switch (type)
        {
            case MissionDisplayTypes.Taxi:
                val_EN = "Go work for the local cab service. Pick up your passengers and drop\nthem off safely at their requested destination.";
                val_DE = "Arbeiten Sie für den lokalen Taxi-Service, indem Sie Fahrgäste ab-\nholen und sie sicher zu ihrem Zielort fahren.";
                break;

            case MissionDisplayTypes.Pizza:
                val_EN = "A pizza restaurant is looking for a delivery boy.\nDeliver the pizzas as long as they are still hot.";
                val_DE = "Eine Pizzeria sucht einen Fahrer. Springen Sie ein und liefern Sie\ndie Pizzen, solangen Sie noch warm sind, aus.";
                break;

            case MissionDisplayTypes.Express:
                val_EN = "You accepted to deliver an package for the local post. The express\nparcel needs to be delivered in time to the right address.";
                val_DE = "Erledigen Sie einen Auftrag der Post, indem Sie eine Express-\nSendung pünktlich an die Zieladresse zustellen.";
                break;

            case MissionDisplayTypes.Chauffeur:
                val_EN = "A chauffeur service is looking for a driver experienced with VIPs.\nEnter a limosine and carry out the contract.";
                val_DE = "Ein Chauffeur-Dienst sucht einen im Umgang mit VIPs erfahrenen\nFahrer. Steigen Sie in eine Limosine und erfüllen Sie den Auftrag.";
                break;

            case MissionDisplayTypes.Heavy:
                val_EN = "A local shipping company placed an order which you have to fulfill.\nGo ship the freight.";
                val_DE = "Ein lokales Speditionsunternehmen hat einen Lieferauftrag ausge-\nschrieben. Erledigen Sie ihn indem Sie die Fracht ausliefern.";
                break;

            case MissionDisplayTypes.Training:
                val_EN = "Use the opportunity and visit this training course to renew your\ndriving skills.";
                val_DE = "Besuchen Sie einen Fortbildungskurs. Nutzen Sie diese Gelegenheit\num Ihr fahrerisches Können aufzufrischen.";
                break;

            default:
                val_EN = "UNABLE TO FIND A VALID MISSION DESCRIPTION";
                val_DE = "UNABLE TO FIND A VALID MISSION DESCRIPTION";
                break;

        }
        return sys_german ? val_DE : val_EN;
    }

    /// <summary>
    /// Scales a base reward by rarity: 2 triples it, 1 multiplies it by 1.5, and any other value
    /// leaves it unchanged. For 1050 at rarity 1 the result is 1575. Mathf.RoundToInt rounds exact
    /// halves to the even integer, so 555 at rarity 1 gives 832.5 and then 832.
    /// </summary>
    public static int getAbsReward(int reward, int rarity)
    {
        return (Mathf.RoundToInt(rarity == 2 ? reward * 3 : rarity == 1 ? reward * 1.5f : reward));
    }

    /// <summary>
    /// Builds a new array on every call, so a caller may change the returned array without
    /// affecting later calls. Types without their own case, and the default, allow all six
    /// categories. Common is allowed only for Taxi, Pizza and the default.
    /// </summary>
    public static CarCategory[] GetAllowedCategories(MissionDisplayTypes MissionType)
    {
        CarCategory[] allowed;

        switch (MissionType)
        {
            case MissionDisplayTypes.Taxi:
                allowed = new CarCategory[] { CarCategory.Common, CarCategory.Wide };
                break;

            case MissionDisplayTypes.Pizza:
                allowed = new CarCategory[] { CarCategory.Common, CarCategory.Muscle, CarCategory.Sport };
                break;

            case MissionDisplayTypes.Express:
                allowed = new CarCategory[] { CarCategory.Sport, CarCategory.Muscle };
                break;

            case MissionDisplayTypes.Chauffeur:
                allowed = new CarCategory[] { CarCategory.Luxury };
                break;

            case MissionDisplayTypes.Heavy:
                allowed = new CarCategory[] { CarCategory.Wide, CarCategory.Cargo };
                break;

            case MissionDisplayTypes.Training:
                allowed = new CarCategory[] { CarCategory.Muscle, CarCategory.Wide, CarCategory.Sport, CarCategory.Luxury, CarCategory.Cargo };
                break;

            default:
                allowed = new CarCategory[] { CarCategory.Common, CarCategory.Muscle, CarCategory.Wide, CarCategory.Sport, CarCategory.Luxury, CarCategory.Cargo };
                break;
        }
        return allowed;
    }

    #endregion
    #region CREATION

    /// <summary>
    /// The Add order sets each mission's position in Missions: taxi at 0 to 7, pizza at 8 to 11,
    /// express at 12 to 15, chauffeur at 16 to 19, heavy at 20 to 23 and training at 24 to 29.
    /// Inserting or reordering shifts the position of every later entry.
    /// </summary>
    private static List<MissionProperties> buildMissionList()
    {
        List<MissionProperties> TempList = new List<MissionProperties>();

        #region TAXI
        // The taxi entries leave Type out and rely on the MissionProperties default of Taxi. Each
        // RewardOptional array in this list has five values, with unused places filled by zero.
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_01",
            InternalMissionName = "cc02_taxi_001",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 750, 500, 0, 0 },
            RarAble = true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_02",
            InternalMissionName = "cc02_taxi_002",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 750, 0, 0, 0 },
            RarAble = true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_03",
            InternalMissionName = "cc02_taxi_003",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 750, 0, 0, 0 },
            RarAble = true
        });
        // Entries that set DescriptionEN and DescriptionDE carry their own text in addition to the
        // per-type text from GetMainDescription. The others keep the empty-string defaults.
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_04",
            InternalMissionName = "cc02_taxi_004",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 1000, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "There are no orders for a cab right now. Go find a passenger\non your own.",
            DescriptionDE = "Derzeit gibt es keine Aufträge des Taxi-Service. Suchen Sie selbst\nnach einem Fahrgast."
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_05",
            InternalMissionName = "cc02_taxi_005",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 750, 0, 0, 0 },
            RarAble = true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_06",
            InternalMissionName = "cc02_taxi_006",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 750, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_07",
            InternalMissionName = "cc02_taxi_007",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 750, 500, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_taxi_08",
            InternalMissionName = "cc02_taxi_008",
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1050,
            RewardOptional = new int[] { 500, 750, 1250, 0, 0 },
            RarAble = true,
            DescriptionEN = "Help out a college of yours by driving his passengers to the\ntaxi station.",
            DescriptionDE = "Helfen Sie einem Taxi-Kollegen aus, indem Sie seine Fahrgäste zur\nSammelstelle bringen."
        });
        #endregion

        #region PIZZA
        // From here on every entry sets Type explicitly, because only Taxi is the default.
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_pizza_01",
            InternalMissionName = "cc02_pizza_001",
            Type = MissionDisplayTypes.Pizza,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1500,
            RewardOptional = new int[] { 750, 750, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "A pizza delivery boy lost some boxes on his way. Quickly collect\nand deliver them on his demand.",
            DescriptionDE = "Einem Pizzalieferanten sind einige Pizzen auf seinem Weg abhanden\ngekommen. Sammeln Sie diese schnell auf und liefern Sie sie ab."
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_pizza_02",
            InternalMissionName = "cc02_pizza_002",
            Type = MissionDisplayTypes.Pizza,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1500,
            RewardOptional = new int[] { 750, 750, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_pizza_03",
            InternalMissionName = "cc02_pizza_003",
            Type = MissionDisplayTypes.Pizza,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1500,
            RewardOptional = new int[] { 750, 950, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "A restaurant owner is worried about his competition.\nGather some intelligence for him.",
            DescriptionDE = "Sammeln Sie im Auftrag eines besorgten Restaurantbesitzers Infor-\nmation über seine Konkurrenz."
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_pizza_04",
            InternalMissionName = "cc02_pizza_004",
            Type = MissionDisplayTypes.Pizza,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1500,
            RewardOptional = new int[] { 800, 850, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "A recently opened pizzeria wants to do deliveries but forgot\nsome essentials. Go find the ingredients quickly.",
            DescriptionDE = "Eine neueröffnete Pizzeria möchte Pizzen ausliefern, jedoch fehlt\nes an allem. Helfen Sie, indem Sie die Zutaten besorgen."
        });
        #endregion

        #region EXPRESS
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_express_01",
            InternalMissionName = "cc02_express_001",
            Type = MissionDisplayTypes.Express,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1900,
            RewardOptional = new int[] { 550, 750, 750, 0, 0 },
            RarAble = true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_express_02",
            InternalMissionName = "cc02_express_002",
            Type = MissionDisplayTypes.Express,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1900,
            RewardOptional = new int[] { 550, 550, 750, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_express_03",
            InternalMissionName = "cc02_express_003",
            Type = MissionDisplayTypes.Express,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1900,
            RewardOptional = new int[] { 850, 550, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_express_04",
            InternalMissionName = "cc02_express_004",
            Type = MissionDisplayTypes.Express,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1900,
            RewardOptional = new int[] { 850, 1200, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "A delivery boy lost a few packages on his way. Help him with\ncollecting the items.",
            DescriptionDE = "Ein Zusteller hat auf seinem Weg einige Sendungen verloren. Helfen\nSie ihm und sammeln Sie die verlorenen Briefe wieder ein."
        });
        #endregion

        #region CHAUFFEUR
        // The chauffeur scene and mission names use the W01 and cc01 prefixes, unlike the W02 and
        // cc02 prefixes of the other city missions.
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W01_chauffeur_01",
            InternalMissionName = "cc01_chauffeur_001",
            Type = MissionDisplayTypes.Chauffeur,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 3500,
            RewardOptional = new int[] { 850, 1500, 1250, 0, 0 },
            RarAble = true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W01_chauffeur_02",
            InternalMissionName = "cc01_chauffeur_002",
            Type = MissionDisplayTypes.Chauffeur,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 3500,
            RewardOptional = new int[] { 1250, 1650, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "A chauffeur service wants to hire a driver for a business lunch\nmeeting. Pick up your passengers.",
            DescriptionDE = "Für ein geplantes Geschäftsessen sucht ein Chauffeur-Dienst einen\nFahrer. Nehmen Sie den Auftrag an und holen Sie die Gäste ab."
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W01_chauffeur_03",
            InternalMissionName = "cc01_chauffeur_003",
            Type = MissionDisplayTypes.Chauffeur,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 3500,
            RewardOptional = new int[] { 1200, 2050, 0, 0, 0 },
            RarAble= true,
            DescriptionEN = "Your reputation rose. A business man want to hire you for\ndriving him and his spouse to lunch.",
            DescriptionDE = "Ihre Chauffeursqualitäten haben sich herumgesprochen. Ein Manager\nbucht Sie für eine Fahrt zu seinem Abendtermin."
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W01_chauffeur_04",
            InternalMissionName = "cc01_chauffeur_004",
            Type = MissionDisplayTypes.Chauffeur,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 3500,
            RewardOptional = new int[] { 1050, 2500, 0, 0, 0 },
            RarAble= true,
            DescriptionEN = "A politician lost sensitive documents on his way to the hotel.\nHelp him to track and collect them.",
            DescriptionDE = "Ein Politiker hat auf der Fahrt vom Flughafen zum Hotel brisante\nDokumente verloren. Helfen Sie diese zu besorgen."
        });
        #endregion

        #region HEAVY
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_heavy_01",
            InternalMissionName = "cc02_heavy_001",
            Type = MissionDisplayTypes.Heavy,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 2250,
            RewardOptional = new int[] { 850, 1100, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_heavy_02",
            InternalMissionName = "cc02_heavy_002",
            Type = MissionDisplayTypes.Heavy,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 2250,
            RewardOptional = new int[] { 850, 1250, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_heavy_03",
            InternalMissionName = "cc02_heavy_003",
            Type = MissionDisplayTypes.Heavy,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 2250,
            RewardOptional = new int[] { 850, 1050, 0, 0, 0 },
            RarAble = true,
            DescriptionEN = "A courier delivered several packages to wrong addresses and\nneeds you to help him out to correct his mistakes.",
            DescriptionDE = "Ein Spediteur hat versehentlich einige Lieferungen an falsche\nAdressen geliefert und bittet Sie dies eilig zu korrigieren."
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W02_heavy_04",
            InternalMissionName = "cc02_heavy_004",
            Type = MissionDisplayTypes.Heavy,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 2250,
            RewardOptional = new int[] { 850, 1250, 0, 0, 0 },
            RarAble= true
        });


        #endregion

        #region TRAINING
        // Training entries pair CC_W03_training scene names with cc03_score mission names, so the
        // two names do not share a suffix.
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W03_training_01",
            InternalMissionName = "cc03_score_001",
            Type = MissionDisplayTypes.Training,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1750,
            RewardOptional = new int[] { 650, 850, 850, 0, 0 },
            RarAble = true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W03_training_02",
            InternalMissionName = "cc03_score_002",
            Type = MissionDisplayTypes.Training,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1750,
            RewardOptional = new int[] { 1250, 1250, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W03_training_03",
            InternalMissionName = "cc03_score_003",
            Type = MissionDisplayTypes.Training,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1750,
            RewardOptional = new int[] { 650, 1250, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W03_training_04",
            InternalMissionName = "cc03_score_004",
            Type = MissionDisplayTypes.Training,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1750,
            RewardOptional = new int[] { 650, 1050, 0, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W03_training_05",
            InternalMissionName = "cc03_score_005",
            Type = MissionDisplayTypes.Training,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1750,
            RewardOptional = new int[] { 650, 850, 1050, 0, 0 },
            RarAble= true
        });
        TempList.Add(new MissionProperties
        {
            InternalSceneName = "CC_W03_training_06",
            InternalMissionName = "cc03_score_006",
            Type = MissionDisplayTypes.Training,
            CarsExclude = new CarName[] { CarName.Civic86, CarName.Ocativa },
            RewardMain = 1750,
            RewardOptional = new int[] { 650, 1150, 0, 0, 0 },
            RarAble= true
        });

        #endregion

        // Returns the fresh list, which becomes the only instance held in Missions.
        return TempList;
    }

    #endregion MissionCreation

}

/// <summary>
/// Plain data holder for one catalogue entry, filled through object initialisers in
/// buildMissionList. It has no validation, and its array fields stay null unless an initialiser
/// assigns them.
/// </summary>
public class MissionProperties
{
    public string InternalSceneName;
    public string InternalMissionName;

    /// <summary>
    /// Taxi is the default, so entries that omit Type are taxi missions.
    /// </summary>
    public MissionDisplayTypes Type = MissionDisplayTypes.Taxi;

    public CarName[] CarsExclude;

    public int RewardMain;
    public int[] RewardOptional;
    /// <summary>
    /// Defaults to false, although every entry in the catalogue sets it to true.
    /// </summary>
    public bool RarAble = false;
    /// <summary>
    /// Empty by default. Code reading these fields gets "" rather than null for entries without
    /// their own text.
    /// </summary>
    public string DescriptionEN = "";
    public string DescriptionDE = "";
}
