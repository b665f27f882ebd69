/*
 * Builds two static lookup tables of car data the first time the gCarReg type is touched.
 * CarsByName maps each CarName to a CarClass holding its display name, store SKU, price and
 * driving stats. CarsByCategory groups those same CarName keys by each car's Category. MakeCars
 * fills the first table from hard-coded entries, and MakeCategories then derives the second by
 * reading CarsByName. The grouping is built once, so later changes to CarsByName do not show up in
 * CarsByCategory.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Plain data holder for one car. Every field is public and settable, and the initializer values
/// below are the fallbacks an entry in MakeCars gets when it leaves a field out.
/// </summary>
public class CarClass {

	public string Name;
	public string loadingName;
	/// <summary>
	/// The first eight entries in MakeCars leave this unset, so MakeCategories groups them under
	/// the enum's default (zero) value.
	/// </summary>
	public CarCategory Category;
	/// <summary>
	/// The two entries that omit this keep 0; the others range from 0.05 to 1.0.
	/// </summary>
	public float RatingPoints = 0.0f;
	public float FuelConsumptionRate;

	/// <summary>
	/// PPKey, OwnedKey and OwnedKeySum are opaque strings stored per car; this class only holds
	/// them, and nothing in this file reads or checks them.
	/// </summary>
	public string PPKey;
	public string OwnedKey;
	public string OwnedKeySum;

	/// <summary>
	/// Starts empty, but every entry in MakeCars supplies its own value.
	/// </summary>
	public string Sku = string.Empty;
	/// <summary>
	/// No entry in MakeCars sets this, so it stays empty unless other code assigns it.
	/// </summary>
	public string FormattedPrice = string.Empty;
	/// <summary>
	/// The 500000 fallback applies only when an entry omits the price; each entry in MakeCars sets
	/// its own, from 400 up to 195000.
	/// </summary>
	public int PurchasePrice = 500000;

	/// <summary>
	/// Entries use values from 0.7243 to 1.0419, so the 1.0 fallback sits near the top of that
	/// range.
	/// </summary>
	public float RatingTime = 1.0f;
	public int LifePool = 30;
	/// <summary>
	/// Entries set capacities from 6 to 45, above and below this 40 fallback.
	/// </summary>
	public int FuelCapacity = 40;
	/// <summary>
	/// Entries set limits from 85 to 194, all above this 80 fallback.
	/// </summary>
	public float KmhLimit = 80f;
}

public static class gCarReg {

	/// <summary>
	/// C# runs static field initializers in textual order, so this field is filled before
	/// CarsByCategory. MakeCategories reads this field, so swapping the two declarations would hand
	/// it a null dictionary and fail during type initialization.
	/// </summary>
	public static Dictionary<CarName, CarClass> CarsByName = MakeCars();
	/// <summary>
	/// Only categories used by at least one car have a key. An indexer lookup for any other
	/// category throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<CarCategory, List<CarName>> CarsByCategory = MakeCategories();

	/// <summary>
	/// Each Add needs a distinct CarName key. Dictionary.Add throws on a duplicate, so a repeated
	/// key here fails the whole static initialization and leaves gCarReg unusable.
	/// </summary>
	static Dictionary<CarName, CarClass> MakeCars () {
		Dictionary<CarName, CarClass> dt = new Dictionary<CarName, CarClass>();

		// FuelCapacity = 06 is the decimal literal 6, because C# has no octal literals. This entry
		// also omits Category and RatingPoints, so it takes the enum default and 0.
		dt.Add (CarName.Civic86, new CarClass {
			Name = "Kiwi '87",
			Sku = "kiwi_87",
			loadingName = "Civic86",
			PurchasePrice = 400,

			RatingTime = 1.0419f,
			LifePool = 20,
			FuelCapacity = 06,
			FuelConsumptionRate = 1f,
			KmhLimit = 85f,

			PPKey = "538BYirR",
			OwnedKey = "Yyf7T9I4Z7uf",
			OwnedKeySum = "EQ5j1Tj9lia7"
		});
		dt.Add (CarName.GMK2, new CarClass {
			Name = "Tennis Mark 2",
			Sku = "car_tennis_mark_2",
			loadingName = "GMK2",
			PurchasePrice = 2200,

			RatingTime = 0.9790f,
			RatingPoints = 0.05f,
			LifePool = 25,
			FuelCapacity = 08,
			FuelConsumptionRate = 1f,
			KmhLimit = 103f,

			PPKey = "vMqnW7+t",
			OwnedKey = "68LpbxzKtx9v",
			OwnedKeySum = "4sG+0z/drZ1q"
		});
		dt.Add (CarName.Ocativa, new CarClass {
			Name = "Septima",
			Sku = "car_septima",
			loadingName = "Octavia",
			PurchasePrice = 5400,

			RatingTime = 0.8942f,
			RatingPoints = 0.10f,
			LifePool = 25,
			FuelCapacity = 08,
			FuelConsumptionRate = 1f,
			KmhLimit = 123f,

			PPKey = "vhu/VMV3",
			OwnedKey = "pEB255EUWX7O",
			OwnedKeySum = "96hGYWQ6UnT7"
		});
		dt.Add (CarName.Mazda626, new CarClass {
			Name = "Campell 616",
			Sku = "car_campell_616",
			loadingName = "M626",
			PurchasePrice = 8900,

			RatingTime = 0.8721f,
			RatingPoints = 0.125f,
			LifePool = 30,
			FuelCapacity = 10,
			FuelConsumptionRate = 1f,
			KmhLimit = 125f,

			PPKey = "Drlh6tTw",
			OwnedKey = "4Af9WkitR0nI",
			OwnedKeySum = "t8mwWM5jY77M"
		});
		dt.Add (CarName.Crown, new CarClass {
			Name = "Deputy",
			Sku = "car_deputy",
			loadingName = "Crown",
			PurchasePrice = 14150,

			RatingTime = 0.8477f,
			RatingPoints = 0.140f,
			LifePool = 30,
			FuelCapacity = 10,
			FuelConsumptionRate = 2.2f,
			KmhLimit = 134f,

			PPKey = "yMC9BurI",
			OwnedKey = "SsqDmcNJdMBw",
			OwnedKeySum = "UXJ+gXlDkSnH"
		});

		dt.Add (CarName.AR159Ti, new CarClass {
			Name = "Omega Juliette",
			Sku = "car_omega_juliette",
			loadingName = "AR159Ti",
			PurchasePrice = 21500,

			RatingTime = 0.8771f,
			RatingPoints = 0.2f,
			LifePool = 35,
			FuelCapacity = 12,
			FuelConsumptionRate = 1f,
			KmhLimit = 154f,

			PPKey = "F95r8icV",
			OwnedKey = "v0GhWmOV/lQo",
			OwnedKeySum = "3B8QdUqNoF2g"
		});
		dt.Add (CarName.Impala, new CarClass {
			Name = "Silverbuck",
			Sku = "car_silverbuck",
			loadingName = "Impala",
			PurchasePrice = 29500,

			RatingTime = 0.8324f,
			RatingPoints = 0.35f,
			LifePool = 35,
			FuelCapacity = 14,
			FuelConsumptionRate = 1f,
			KmhLimit = 160f,

			PPKey = "3/ppfM0E",
			OwnedKey = "kJ8K8e35com2",
			OwnedKeySum = "DrsCn/2LGdi9"
		});
		dt.Add (CarName.A4Avant, new CarClass {
			Name = "Galant 4D",
			Sku = "car_galant_4d",
			loadingName = "A4Avant",
			PurchasePrice = 38900,

			RatingTime = 0.8359f,
			RatingPoints = 0.4f,
			LifePool = 40,
			FuelCapacity = 16,
			FuelConsumptionRate = 1f,
			KmhLimit = 164f,

			PPKey = "Oyg3W2ve",
			OwnedKey = "d7NJ37ILFIJV",
			OwnedKeySum = "tc3Bj+5oevSp"
		});

		// From here on, each entry sets Category explicitly: four Muscle entries come first, then
		// four each of Wide, Sport, Luxury and Cargo.
		dt.Add (CarName.Javelin, new CarClass {
			Name = "Hiker",
			Sku = "car_hiker",
			loadingName = "Javelin",
			Category = CarCategory.Muscle,
			PurchasePrice = 28500,

			RatingTime = 0.8151f,
			RatingPoints = 0.18f,
			LifePool = 55,
			FuelCapacity = 12,
			FuelConsumptionRate = 2.8f,
			KmhLimit = 143f,

			PPKey = "2Emc3gt7",
			OwnedKey = "NZZ8QARXgLI/",
			OwnedKeySum = "uGeJESptZblX"
		});
		dt.Add (CarName.Chevelle67, new CarClass {
			Name = "Jungle",
			Sku = "car_jungle",
			loadingName = "Chevelle67",
			Category = CarCategory.Muscle,
			PurchasePrice = 36500,

			RatingTime = 0.7745f,
			RatingPoints = 0.38f,
			LifePool = 65,
			FuelCapacity = 14,
			FuelConsumptionRate = 2.8f,
			KmhLimit = 151f,

			PPKey = "155NRfpd",
			OwnedKey = "VEaDcQ7ysQEK",
			OwnedKeySum = "ruYrXJ6fbC6i"
		});
		dt.Add (CarName.BuickGSX, new CarClass {
			Name = "Stage Two",
			Sku = "car_stage_two",
			loadingName = "BuickGSX",
			Category = CarCategory.Muscle,
			PurchasePrice = 43750,

			RatingTime = 0.7661f,
			RatingPoints = 0.5f,
			LifePool = 50,
			FuelCapacity = 14,
			FuelConsumptionRate = 2.8f,
			KmhLimit = 167f,

			PPKey = "GtuDqkrC",
			OwnedKey = "6eu2OcopN05C",
			OwnedKeySum = "nHasd2UKr2ku"
		});
		dt.Add (CarName.Mustang65, new CarClass {
			Name = "Windy '65",
			Sku = "car_windy_65",
			loadingName = "Mustang65",
			Category = CarCategory.Muscle,
			PurchasePrice = 48900,

			RatingTime = 0.7735f,
			RatingPoints = 0.45f,
			LifePool = 70,
			FuelCapacity = 16,
			FuelConsumptionRate = 2.8f,
			KmhLimit = 155f,

			PPKey = "gkhKZ0rC",
			OwnedKey = "BBnP49exJDjR",
			OwnedKeySum = "+P1DzMz78W7+"
		});

		// The Wide group starts here and keeps FuelConsumptionRate at 2 for all four of its
		// entries.
		dt.Add (CarName.Durango98, new CarClass {
			Name = "Rancho '98",
			Sku = "car_rancho_98",
			loadingName = "Durango98",
			Category = CarCategory.Wide,
			PurchasePrice = 31500,

			RatingTime = 0.8942f,
			RatingPoints = 0.15f,
			LifePool = 50,
			FuelCapacity = 19,
			FuelConsumptionRate = 2f,
			KmhLimit = 123f,

			PPKey = "aA49rXLC",
			OwnedKey = "mZjmI667HU2k",
			OwnedKeySum = "nwZa/T/qy4ON"
		});
		dt.Add (CarName.JeepKK, new CarClass {
			Name = "Freedom",
			Sku = "car_freedom",
			loadingName = "JeepKK",
			Category = CarCategory.Wide,
			PurchasePrice = 36500,

			RatingTime = 0.8873f,
			RatingPoints = 0.35f,
			LifePool = 45,
			FuelCapacity = 22,
			FuelConsumptionRate = 2f,
			KmhLimit = 135f,

			PPKey = "N/kXKxA6",
			OwnedKey = "oxRvKPTR5vgE",
			OwnedKeySum = "VCP/NyXsQYEY"
		});
		dt.Add (CarName.Escalade, new CarClass {
			Name = "Everest",
			Sku = "car_everest",
			loadingName = "Escalade",
			Category = CarCategory.Wide,
			PurchasePrice = 52500,

			RatingTime = 0.8484f,
			RatingPoints = 0.4f,
			LifePool = 65,
			FuelCapacity = 22,
			FuelConsumptionRate = 2f,
			KmhLimit = 153f,

			PPKey = "21IJQWNl",
			OwnedKey = "1zdosghwpIsd",
			OwnedKeySum = "DhuPbpmRDMcn"
		});
		dt.Add (CarName.LandRoverSC, new CarClass {
			Name = "Columbus",
			Sku = "car_columbus",
			loadingName = "LandRoverSC",
			Category = CarCategory.Wide,
			PurchasePrice = 62500,

			RatingTime = 0.8822f,
			RatingPoints = 0.45f,
			LifePool = 60,
			FuelCapacity = 25,
			FuelConsumptionRate = 2f,
			KmhLimit = 163f,

			PPKey = "0ILYgLTr",
			OwnedKey = "0DhrGsQz9/0G",
			OwnedKeySum = "NgJepSvtGNAU"
		});

		// The Sport group starts here; its four KmhLimit values climb from 172 to 194 along with
		// the price.
		dt.Add (CarName.Fiero, new CarClass {
			Name = "Spacer",
			Sku = "car_spacer",
			loadingName = "Fiero",
			Category = CarCategory.Sport,
			PurchasePrice = 38500,

			RatingTime = 0.8245f,
			RatingPoints = 0.45f,
			LifePool = 40,
			FuelCapacity = 21,
			FuelConsumptionRate = 1f,
			KmhLimit = 172f,

			PPKey = "zoiJtR4t",
			OwnedKey = "9tHN8+1F6xxy",
			OwnedKeySum = "XOruSc+5QWTb"
		});
		dt.Add (CarName.Testarossa, new CarClass {
			Name = "Redman",
			Sku = "car_redman",
			loadingName = "Testarossa",
			Category = CarCategory.Sport,
			PurchasePrice = 48500,

			RatingTime = 0.8161f,
			RatingPoints = 0.60f,
			LifePool = 40,
			FuelCapacity = 24,
			FuelConsumptionRate = 1f,
			KmhLimit = 178f,

			PPKey = "ihr0pjXN",
			OwnedKey = "WA8GgBY88R++",
			OwnedKeySum = "wSBtp6OMLF4W"
		});
		dt.Add (CarName.SkylineR34, new CarClass {
			Name = "Starline S34",
			Sku = "car_starline_s34",
			loadingName = "SkylineR34",
			Category = CarCategory.Sport,
			PurchasePrice = 61750,

			RatingTime = 0.7751f,
			RatingPoints = 0.80f,
			LifePool = 45,
			FuelCapacity = 26,
			FuelConsumptionRate = 1f,
			KmhLimit = 185f,

			PPKey = "wymkYjx5",
			OwnedKey = "leercHpYiLPZ",
			OwnedKeySum = "rWkUYttEdq5m"
		});
		dt.Add (CarName.Viper12, new CarClass {
			Name = "Mamba '12",
			Sku = "car_mamba_12",
			loadingName = "Viper12",
			Category = CarCategory.Sport,
			PurchasePrice = 91500,

			RatingTime = 0.7243f,
			RatingPoints = 1.0f,
			LifePool = 60,
			FuelCapacity = 35,
			FuelConsumptionRate = 1f,
			KmhLimit = 194f,

			PPKey = "Gjr3MNRE",
			OwnedKey = "4CI/x1Ly6M+y",
			OwnedKeySum = "W+kFEXqJh/8I"
		});

		// The Luxury group starts here and holds the highest PurchasePrice in the table, 195000.
		dt.Add (CarName.C300, new CarClass {
			Name = "Brandon",
			Sku = "car_brandon",
			loadingName = "C300",
			Category = CarCategory.Luxury,
			PurchasePrice = 65000,

			RatingTime = 0.8892f,
			RatingPoints = 0.45f,
			LifePool = 60,
			FuelCapacity = 30,
			FuelConsumptionRate = 1f,
			KmhLimit = 145f,

			PPKey = "z1a+BwTh",
			OwnedKey = "Qc7rAazV40Kg",
			OwnedKeySum = "Z9nHDmYrt5W1"
		});
		dt.Add (CarName.ArnageT, new CarClass {
			Name = "Diamond",
			Sku = "car_diamond",
			loadingName = "ArnageT",
			Category = CarCategory.Luxury,
			PurchasePrice = 85500,

			RatingTime = 0.8436f,
			RatingPoints = 0.4f,
			LifePool = 65,
			FuelCapacity = 35,
			FuelConsumptionRate = 1f,
			KmhLimit = 153f,

			PPKey = "a0FzESDV",
			OwnedKey = "4IyOncjWg90/",
			OwnedKeySum = "gr9eLTHTvvqD"
		});
		dt.Add (CarName.TownCar, new CarClass {
			Name = "President",
			Sku = "car_president",
			loadingName = "TownCar",
			Category = CarCategory.Luxury,
			PurchasePrice = 125000,

			RatingTime = 0.8671f,
			RatingPoints = 0.35f,
			LifePool = 80,
			FuelCapacity = 40,
			FuelConsumptionRate = 1f,
			KmhLimit = 156f,

			PPKey = "8zQ2OCkR",
			OwnedKey = "lvRwEh7M7HuQ",
			OwnedKeySum = "Q3hWeMaA/R0e"
		});
		dt.Add (CarName.MBS500, new CarClass {
			Name = "Superior 500",
			Sku = "car_superior_500",
			loadingName = "MBS500",
			Category = CarCategory.Luxury,
			PurchasePrice = 195000,

			RatingTime = 0.7961f,
			RatingPoints = 0.55f,
			LifePool = 90,
			FuelCapacity = 40,
			FuelConsumptionRate = 1f,
			KmhLimit = 165f,

			PPKey = "SyiLW8m6",
			OwnedKey = "dW1W5VvOa9+m",
			OwnedKeySum = "zGlNIUfgn0Za"
		});

		// Omits RatingPoints, so like the first entry it keeps the 0 fallback. Its RatingTime of
		// 1.0 equals the class fallback.
		dt.Add (CarName.Vandura, new CarClass {
			Name = "Team B",
			Sku = "car_team_b",
			loadingName = "Vandura",
			Category = CarCategory.Cargo,
			PurchasePrice = 32500,

			RatingTime = 1.0f,
			LifePool = 70,
			FuelCapacity = 30,
			FuelConsumptionRate = 4f,
			KmhLimit = 101f,

			PPKey = "6NaiqKrP",
			OwnedKey = "L45ExeHpIkgs",
			OwnedKeySum = "41Su6mdqQqxV"
		});
		dt.Add (CarName.Syclone, new CarClass {
			Name = "Breeze",
			Sku = "car_breeze",
			loadingName = "Syclone",
			Category = CarCategory.Cargo,
			PurchasePrice = 45000,

			RatingTime = 0.8773f,
			RatingPoints = 0.45f,
			LifePool = 45,
			FuelCapacity = 30,
			FuelConsumptionRate = 4f,
			KmhLimit = 146f,

			PPKey = "3BN7L/RC",
			OwnedKey = "3F9xoAf14pz8",
			OwnedKeySum = "WItbWaDxeeM8"
		});
		dt.Add (CarName.Savannah, new CarClass {
			Name = "Desert 3400",
			Sku = "car_desert_3400",
			loadingName = "Savannah",
			Category = CarCategory.Cargo,
			PurchasePrice = 68750,

			RatingTime = 0.9037f,
			RatingPoints = 0.25f,
			LifePool = 100,
			FuelCapacity = 35,
			FuelConsumptionRate = 4f,
			KmhLimit = 126f,

			PPKey = "YrHq8uFZ",
			OwnedKey = "bA62d6o7e3zS",
			OwnedKeySum = "FbBVr9SMHYPy"
		});
		// This entry has the largest LifePool (140) and FuelCapacity (45) in the table, both above
		// the class fallbacks of 30 and 40.
		dt.Add (CarName.DRam3500, new CarClass {
			Name = "Rambus 3500",
			Sku = "car_rambus_3500",
			loadingName = "DRam3500",
			Category = CarCategory.Cargo,
			PurchasePrice = 98500,

			RatingTime = 0.8699f,
			RatingPoints = 0.35f,
			LifePool = 140,
			FuelCapacity = 45,
			FuelConsumptionRate = 3.5f,
			KmhLimit = 135f,

			PPKey = "XrkztwjL",
			OwnedKey = "SLZ8RAcYN2tS",
			OwnedKeySum = "1SkMPfYxgGz7"
		});

		// The returned dictionary becomes CarsByName as is, and later mutations through that field
		// affect this same object.
		return dt;
	}

	/// <summary>
	/// Inverts CarsByName into per-category lists of CarName, each sorted ascending by enum value.
	/// </summary>
	static Dictionary<CarCategory, List<CarName>> MakeCategories () {
		Dictionary<CarCategory, List<CarName>> d = new Dictionary<CarCategory, List<CarName>>();

		// Dictionary does not promise an enumeration order, so list order after this loop is
		// unspecified until the sort below.
		foreach (var item in CarsByName.Keys) {
			CarClass cc = CarsByName[item];
			// A list is created on the first car seen in each category, so a category with no cars
			// never becomes a key.
			if (!d.ContainsKey(cc.Category)) {
				d.Add (cc.Category, new List<CarName>());
			}
			d[cc.Category].Add (item);
		}

		// Sorting each list in place while enumerating d.Keys is allowed, because only the lists'
		// contents change and the dictionary itself does not.
		foreach (var cg in d.Keys) {
			d[cg].Sort (delegate(CarName a, CarName b) {
				// Orders by the enum's underlying integer, so values 7, 3, 5 become 3, 5, 7;
				// List.Sort uses only the sign of this difference.
				return (int)a - (int)b;
			});
		}

		return d;
	}
}
