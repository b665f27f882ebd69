/*
 * Enters the garage from a fresh main menu with a given number of credits and tests browsing,
 * buying with credits, buying in-app, and seating. OnScreen looks for a name bounded by a space
 * and a newline in the screen dump, so a short name does not match inside a longer one.
 */
using UnityEngine;
using Xunit;

public class GarageJobs
{
	static void ToGarage(int credits)
	{
		Game.ToMainMenu();
		// Credits are added after ToMainMenu has wiped the saved data, so they make up the whole
		// balance.
		gPlayer.MoneyAdd(credits);
		Player.Click("ButtonGarage");
		Player.Wait(6);
	}

	static string Shown(string name) { return Game.Find<GUIText>(name).text; }

	static bool OnScreen(string name) { return Player.Screen().Contains(" " + name + "\n"); }

	[Fact]
	public void BrowsingStepsThroughTheCategoryWithWrapAroundShowsTheCarAndGoesBack()
	{
		ToGarage(0);
		Assert.Equal("Menu_Garage", Application.loadedLevelName);
		Assert.Equal(new[] { "KIWI '87", "~92", "20", "6", "400" }, new[] { Shown("NameOut"), Shown("SpeedOut"), Shown("LifeOut"), Shown("FuelOut"), Shown("PriceOut") });
		Assert.True(Game.Find<GarageCar>("Civic86").Meshes[0].enabled);
		Assert.Equal("Civic86", Game.Find<GarageController>("Garage").MatBody.mainTexture.name);

		// Stepping back from the first common car wraps to the last, GALANT 4D. Two steps forward
		// then wrap past the start to the second car, TENNIS MARK 2.
		Player.Click("ButtonRvs");
		Assert.Equal("GALANT 4D", Shown("NameOut"));
		Assert.Null(GameObject.Find("Civic86"));
		Player.Click("ButtonFwd");
		Player.Click("ButtonFwd");
		Assert.Equal("TENNIS MARK 2", Shown("NameOut"));
		// Switching to cargo shows that category's first car and swaps which category buttons read
		// on and off.
		Player.Click("CatCargoOff");
		Assert.Equal("TEAM B", Shown("NameOut"));
		Assert.True(OnScreen("CatCargoOn") && OnScreen("CatCommonOff"));

		Player.Click("ButtonViewOff");
		Player.Wait(2);
		// View mode hides the category buttons, the step buttons and the stats, and stepping in
		// view mode leaves the car unchanged.
		Assert.False(OnScreen("CatCommonOff") || OnScreen("ButtonFwd") || Game.Find<GUIText>("SpeedOut").enabled);
		Player.Click("ButtonFwd");
		Assert.Equal("TEAM B", Shown("NameOut"));
		Player.Click("ButtonViewOn");
		Player.Wait(2);
		Assert.True(OnScreen("CatCommonOff") && OnScreen("ButtonFwd") && Game.Find<GUIText>("SpeedOut").enabled);

		Player.Key("Escape");
		Assert.Equal("Loader", Application.loadedLevelName);
		Player.Wait(6);
		Assert.Equal("Menu_Main", Application.loadedLevelName);
	}

	[Fact]
	public void BuyingWithCreditsTakesThePriceOwnsAndSeatsTheCarInItsCategorysOrder()
	{
		ToGarage(100);
		Player.Click("ButtonFwd");
		Assert.False(OnScreen("ButtonBuyCredits"));
		Player.Click("ButtonRvs");
		Player.Wait(2);
		Player.Click("ButtonBuyCredits");
		// With 100 credits and a price of 400, the dialog shows the 300 still missing and offers
		// no Yes button.
		Assert.Equal("300 Credits", Shown("InfoAmount"));
		Assert.False(OnScreen("ButtonYes"));
		Player.Click("ButtonBack");
		Assert.Equal(100, gPlayer.Current.Credits);
		Assert.False(gPlayer.IsCarOwned(CarName.Civic86));

		// This is a fresh game again, so the balance is exactly 1000, and buying the 400 car
		// leaves 600.
		ToGarage(1000);
		Player.Click("ButtonBuyCredits");
		Assert.Equal("'KIWI '87'", Shown("InfoName"));
		Assert.Equal("400 Credits", Shown("InfoAmount"));
		Player.Click("ButtonYes");
		Player.Wait(2);
		Assert.Equal(600, gPlayer.Current.Credits);
		Assert.True(gPlayer.IsCarOwned(CarName.Civic86));
		Assert.Equal("600", Shown("MoneyField"));
		Assert.True(OnScreen("ButtonSeatOn") && OnScreen("OwnedField"));
		Assert.False(OnScreen("ButtonBuyCredits") || OnScreen("ButtonYes"));
		Player.Click("ButtonFwd");
		Player.Wait(1);
		Assert.True(OnScreen("ButtonBuyCredits"));
	}

	[Fact]
	public void BuyingInAppAsksForTheSkuAndLeavesTheCarLockedWhenUnpaid()
	{
		ToGarage(0);
		Player.Click("ButtonBuyIab");
		// The in-app button sends the car's SKU. With no purchase completed, the car stays locked
		// and keeps its price.
		Assert.Equal("kiwi_87", GoogleIAB.Instance().LastSku);
		Player.Wait(1);
		Assert.False(gPlayer.IsCarOwned(CarName.Civic86));
		Assert.True(OnScreen("ButtonBuyIab"));
		Assert.Equal("400", Shown("PriceOut"));
	}

	[Fact]
	public void SeatingAnOwnedCarIsSavedAndShownOnTheMainMenu()
	{
		Game.Start();
		// Both cars are owned before agreeing, so the garage offers a seat button for the second
		// car.
		gPlayer.setCarOwned(CarName.Civic86);
		gPlayer.setCarOwned(CarName.GMK2);
		Player.Click("Agree");
		Player.Wait(8);
		Player.Click("ButtonGarage");
		Player.Wait(6);
		// The first car is already the seated car, so it shows no seat button.
		Assert.False(OnScreen("ButtonSeatOff"));
		Player.Click("ButtonFwd");
		Player.Wait(1.5f);
		Player.Click("ButtonSeatOff");
		Assert.Equal(CarName.GMK2, gPlayer.Current.Car);
		Assert.StartsWith("SEAT: TENNIS MARK 2", Shown("SeatField"));

		// The seat is cleared in memory before leaving, so the main menu showing TENNIS MARK 2
		// tests what seating stored.
		gPlayer.Current.Car = CarName.None;
		Player.Key("Escape");
		Player.Wait(8);
		Assert.StartsWith("SEAT: TENNIS MARK 2", Shown("SeatingField"));
		Assert.True(Game.Find<GarageCar>("GMK2").Meshes[0].enabled);
	}
}
