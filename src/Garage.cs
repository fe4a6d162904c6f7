/*
 * Runs the garage screen: it sets up pooled part and car buttons, switches core between garage and
 * unmount modes, and refreshes the part list for a chosen type. CarsUpdate rebuilds the car tiles
 * from the owned cars, each with a rendered preview, name and price. CarSelected is the static
 * index into the owned cars that tiles set and that part equipping and the car menu read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Garage : MonoBehaviour {

	public GameObject UIgarage;
	public GameObject UIshop;
	public GameObject UIusedcars;
	public GameObject UInewcars;
	public Button UnMountButton;
	public Core core;
	public GameObject Test;

	public GameObject PartsButton;
	public GameObject CarsSelectBttn;
	public GameObject CarsImgRenderer;

	public Transform CarSelectContent;
	public Transform GarageContent;

	/// <summary>
	/// Wheel pivot names: front left, rear left, front right, rear right.
	/// </summary>
	private string[] DrivePivots = new string[4]{"FL","RL","FR","RR"};

	private List<GameObject> CarsImgRenderers = new List<GameObject>();
	private List<GameObject> CarsSelectBttns = new List<GameObject>();
	private List<RenderTexture> RenderTextures = new List<RenderTexture>();

	private List<GameObject>       PartsButtons = new List<GameObject>();

	 int buttonsneeded = 2;
	
	public Dropdown dropDownPartType;
	/// <summary>
	/// Index into Data.GameSave.CarsOwn, shared statically with other scripts.
	/// </summary>
	public static int CarSelected;



	// Use this for initialization
	void Start () {
		Core.ButtonPoolInit(PartsButton, PartsButtons, GarageContent,buttonsneeded);

		Core.ButtonPoolInit(CarsSelectBttn, CarsSelectBttns, CarSelectContent,buttonsneeded);
	}

	public void UnMountPartmode(int mod)
	{
		
		Image ImagRef = UnMountButton.GetComponent<Image>();
		
		// Mode 0 enters unmount mode and tints the button red; any other value goes back to garage
		// mode in white.
		if(mod == 0)
		{
			ImagRef.color = Color.red;
			core.gamemode = Core.GameMode.Unmount;
		}
		else
		{
		core.gamemode = Core.GameMode.Garage;
		ImagRef.color = Color.white;
		}
			
	}

	public void SelectPartsType(int DropDownIndex)
	{
		core.PartsButtonsUpdate(DropDownIndex, PartsButton, PartsButtons, GarageContent,dropDownPartType,Data.GameSave.engineParts,Data.GameSave.transmissionParts,Data.GameSave.driveParts,Data.GameSave.bodyParts);

	}
	
	public void CarsUpdate()
	{
		Core.ReturnPool(CarsSelectBttns);
		// Grows the pool by the shortfall only: 5 owned cars with 2 pooled buttons adds 3.
		Core.GrowPool(Data.GameSave.CarsOwn.Count -CarsSelectBttns.Count, CarSelectContent, CarsSelectBttn, CarsSelectBttns);
		for(int i = 0; i < Data.GameSave.CarsOwn.Count; i++)
		{

			CarsSelectBttn CarSelect = CarsSelectBttns[i].GetComponent<CarsSelectBttn>();
			CarsSelectBttns[i].SetActive(true);

			CarSelect.ButtnImag.texture= core.RenderPartsImage(Data.GameSave.CarsOwn[i],null,Core.RenderViews[0], core.CarPartsPreview, core.RenderCamera);

			CarSelect.Carname.text = Data.GameSave.CarsOwn[i].CarName;
			CarSelect.CarPrice.text = Core.CalculateCarPrice(Data.GameSave.CarsOwn[i]).ToString("C0");
			// The tile keeps its list position, which CarsSelectBttn writes into CarSelected on
			// click.
			CarSelect.Carnum = i;
		}
	}
}
