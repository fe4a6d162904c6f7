/*
 * Lists used cars for sale in a pooled set of buttons and buys the one at the static carselected
 * index. Start creates ButtonsNeeded buttons through Core.ButtonPoolInit and zeroes the part
 * prices of every used car. RefreshCarDisplay reuses or grows the pool to fit the list and fills
 * each button, and BuyCar charges Data.GameSave.Money.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarShops : MonoBehaviour {
	
	public CarsList CarList;
	
public Core core;	
	public Transform CarShopContent;
	public GameObject Carselect;
	public int ButtonsNeeded=2;
	public bool isUsed=true;	
  public static int carselected;
	List<GameObject>CarselectButtons=new List<GameObject>();	
	
	public Partslist StockPartsList;


	void Start () {
  
		Core.ButtonPoolInit(Carselect,CarselectButtons,CarShopContent,ButtonsNeeded);	
		RemovePartsPrice(CarList.UsedCars);		
	}	
	
	void  FillCarBodyColor(Cars Car)
	 
	 { 
		 
		 // A paintable body part takes the car's Paint only when the car's FillColor is set.
		 for(int i=0;i<Car.Body.Count;i++)
		 {
		 	if(Car.FillColor &&  Car.Body[i].Paintable)
			{
	  		Car.Body[i].ColorPaint=Car.Paint;
		 	}			 
		 }
	 }

	/// <summary>
	/// Sets PartsPrice to zero on every engine, transmission, drive and body part of each car in
	/// the list.
	/// </summary>
	public static void RemovePartsPrice( List<Cars> carList )
	{
		
		for(int i=0;i<carList.Count;i++)
		 {
		 	
		 	foreach(EngineParts e in carList[i].engine)
		 	{
			e.PartsPrice=0;		
		 	}			
			
			foreach(TransmissionParts t in carList[i].TransmissionParts)
		 	{
			t.PartsPrice=0;		
		 	}			

			foreach(DriveParts d in carList[i].Drive)
		 	{
			d.PartsPrice=0;		
		 	}			

			foreach(BodyParts b in carList[i].Body)
		 	{
			b.PartsPrice=0;		
		 	}			
			 
		 }		
	}	
	
	
	
	public void RefreshCarDisplay(bool used)
	{
	Core.ReturnPool(CarselectButtons);

		// With false the pool is only returned and no buttons are shown.
		if(used==true)
		{
			
 			// Grows the pool by the shortfall; for example, 5 used cars and 2 buttons adds 3.
 			Core.GrowPool(CarList.UsedCars.Count-CarselectButtons.Count,CarShopContent,Carselect,CarselectButtons);		
			
			for (int i=0;i<CarList.UsedCars.Count;i++)
			{
				FillCarBodyColor(CarList.UsedCars[i]);
				CarselectButtons[i].SetActive (true);
				CarsSelectBttn carb = CarselectButtons[i].GetComponent<CarsSelectBttn>();
				carb.Carname.text=CarList.UsedCars[i].CarName;
				// Each button keeps its car's index in UsedCars.
				carb.Carnum=i;
				carb.ButtnImag.texture= core.RenderPartsImage(CarList.UsedCars[i],null,Core.RenderViews[0], core.CarPartsPreview, core.RenderCamera);
				
				// C0 formats the price as local currency with no decimals.
				carb.CarPrice.text= Core.CalculateCarPrice(CarList.UsedCars[i]).ToString("C0");
				
				carb.GarageMode=false;
			}
		} 	
	}

	//Buys the selected car
	
  public void BuyCar()
	{
		// The price is computed twice, once for the check and once for the deduction, and the car
		// is added before the money is taken.
		if(Data.GameSave.Money >= Core.CalculateCarPrice(CarList.UsedCars[carselected]))
			{	
		
						Core.AddCar(CarList.UsedCars[carselected]);	
						Data.GameSave.Money-=Core.CalculateCarPrice(CarList.UsedCars[carselected]);
						Core.BuySound.Play();			
					}
					else
					{		
						core.warningmessagebox.WarningMessage ("You don't have enough money!");	
					}
	}
}
