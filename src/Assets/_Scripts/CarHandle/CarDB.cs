/*
 * Defines numbered car identifiers, a car category list ending in Undefined, and the four wheel
 * positions.
 */
using UnityEngine;

public enum CarName
{
	/// <summary>
	/// Each id's hundreds digit is one more than its CarCategory index: Javelin 200 gives 2, and
	/// Muscle is index 1.
	/// </summary>
	None = 0,

	//Common
	Civic86 = 100,
	GMK2 = 105,
	Ocativa = 110,
	Mazda626 = 115,
	Crown = 120,
	AR159Ti = 125,
	Impala = 130,
	A4Avant = 150,
	
	
	//Muscle
	Javelin = 200,
	Chevelle67 = 205,
	BuickGSX = 210,
	Mustang65 = 220,
	
	//Wide
	Durango98 = 300,
	JeepKK = 305,
	Escalade = 310,
	LandRoverSC = 315,
	
	//Sport
	Fiero = 400,
	Testarossa = 405,
	SkylineR34 = 410,
	Viper12 = 430,
	
	//Luxury
	C300 = 500,
	ArnageT = 505,
	TownCar = 510,
	MBS500 = 515,
	
	//Cargo
	Vandura = 600,
	Syclone = 605,
	Savannah = 610,
	DRam3500 = 650
}

public enum CarCategory
{
	Common,
	Muscle,
	Wide,
	Sport,
	Luxury,
	Cargo,
	Undefined
}

public enum WheelPos {FRONT_LEFT, FRONT_RIGHT, REAR_LEFT, REAR_RIGHT}
