/*
 * Drives the program through text commands given to Play and checks the printed screen: the garage
 * menu with the starting money, the used-car list, and bad input that yields one message line
 * without stopping the run.
 */
using UnityEngine;
using Xunit;

/// <summary>The start: the scene as the program builds it, and its commands.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void StartScreenShowsTheMenuAndTheStartingMoney()
	{
		string screen = Play("show");
		Assert.Contains("Canvas/GarageUI/Menu/UsedCars [button]: Used Cars", screen);
		Assert.Contains("Canvas/GarageUI/Menu/Race [button]: Race", screen);
		// EndsWith fixes the order of the closing status lines: money, then mode, then view.
		Assert.EndsWith("money: $500\nmode: Garage\nview: BodyView\n", screen);
	}

	[Fact]
	public void UsedCarShopListsEveryCarWithItsPrice()
	{
		string screen = Play("click Canvas/GarageUI/Menu/UsedCars", "show");
		Assert.Contains(UsedCar + "[0]/Name: Rusty Hatch\n" + UsedCar + "[0]/Price: $300", screen);
		// Prices print with a thousands separator, so 1500 shows as $1,500.
		Assert.Contains(UsedCar + "[1]/Name: Street Coupe\n" + UsedCar + "[1]/Price: $1,500", screen);
	}

	[Fact]
	public void BadCommandOrPathPrintsOneLineAndTheRunGoesOn()
	{
		Assert.Equal("no object at Canvas/Nothing\n", Play("click Canvas/Nothing"));
		Assert.Equal("not a control for drop: Canvas/GarageUI/Menu/Race\n", Play("drop Canvas/GarageUI/Menu/Race 1"));
		Assert.Equal("unknown command: fly away\n", Play("fly away"));
		Assert.Equal("no ad on screen\n", Play("ad close"));
		Assert.Contains("money: $500", Play("show"));
		Assert.False(Application.quitRequested);
	}
}
