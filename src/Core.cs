using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using ralrito;

/// <summary>
/// The game's hub: holds the scene references, shows cars and their parts, mounts and unmounts
/// parts, sets up the car controller, and starts and leaves the race.
/// </summary>
public class Core : MonoBehaviour {

	public enum GameMode
	{
		Garage,
		Unmount,
		Race,
	}

	public GameMode gamemode;

	public Garage garage;
	public CarShops carshop;
	public Shop shop;
	public WarningMessagebox warningmessagebox;
	public PartsInfo partsInfo;
	public ModMenu modMenu;
	public CarMenu carMenu;
	public CamControl camControl;
	public GameObject QuitUI;
	public GameObject CarShopUI;
	public GameObject RaceUI;
	public Partslist shopPartsList;

	public Transform[] GarageCarSpawn;
	public Transform[] UsedCarSpawn;
	public Transform[] NewCarSpawn;
	public int GarageSelected;
	public int UsedSpawnSelected;
	public int NewSpawnSelected;
	public Transform RaceCarSpawn;
	public Transform CarPartsPreview;
	public Camera RenderCamera;

	/// <summary>
	/// Name of the car model's child that engine and transmission models are mounted under.
	/// </summary>
	public string EnginePivot = "EnginePivot";
	public Vector3 CenterLocal;
	public int ChosenColor;
	public Color[] Colors;

	public AudioClip engineStartClip;
	public AudioClip engineClipOn;
	public AudioClip engineClipOff;
	public AudioClip engineClipIdle;
	public AudioClip[] gearShiftingClips;
	public AudioClip[] crashClips;
	public AudioClip reversingClip;
	public AudioClip windClip;
	public AudioClip brakeClip;
	public AudioClip NOSClip;
	public AudioClip turboClip;
	public AudioClip[] blowoutClip;
	public AudioClip TireSlipClip;
	public AudioClip TireDirtClip;
	public AudioClip ImpactSoundClip;
	public AudioClip BuyClip;
	public AudioClip MountClip;

	/// <summary>
	/// Controller of the car on show.
	/// </summary>
	public KarController CarControl;

	public static GameObject TempCarInst;
	public static AudioSource BuySound;
	public static AudioSource MountSound;

	/// <summary>
	/// Camera offsets from the preview spot: 0 for a car, 1 for a part.
	/// </summary>
	public static Vector3[] RenderViews = new Vector3[2] { new Vector3(3, 2, 5), new Vector3(0.6f, 0.6f, 1) };

	static readonly string[] DrivePivots = Enum.GetNames(typeof(DriveParts.Locations));

	void Awake()
	{
		BuySound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Buy Sound", 1, 10, 1, BuyClip, false, false, false);
		MountSound = RCC_CreateAudioSource.NewAudioSource(gameObject, "Mount Sound", 1, 10, 1, MountClip, false, false, false);
	}

	public static void ButtonPoolInit(GameObject prefab, List<GameObject> pool, Transform parent, int count)
	{
		GrowPool(count, parent, prefab, pool);
	}

	/// <summary>
	/// Adds count inactive copies of the prefab under parent; nothing when count is 0 or less.
	/// </summary>
	public static void GrowPool(int count, Transform parent, GameObject prefab, List<GameObject> pool)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject button = Instantiate(prefab);
			button.SetActive(false);
			button.transform.SetParent(parent);
			pool.Add(button);
		}
	}

	public static void ReturnPool(List<GameObject> pool)
	{
		foreach (GameObject button in pool)
			button.SetActive(false);
	}

	/// <summary>
	/// One active button per part of the list picked by type: 0 engine, 1 transmission, 2 drive,
	/// 3 body.
	/// </summary>
	public void PartsButtonsUpdate(int type, GameObject prefab, List<GameObject> pool, Transform parent, Dropdown dropDown, List<EngineParts> engine, List<TransmissionParts> transmission, List<DriveParts> drive, List<BodyParts> body)
	{
		ReturnPool(pool);
		int count = type == 0 ? engine.Count : type == 1 ? transmission.Count : type == 2 ? drive.Count : body.Count;
		GrowPool(count - pool.Count, parent, prefab, pool);
		for (int i = 0; i < count; i++)
		{
			switch (type)
			{
				case 0:
					SetPartsButton(pool[i], type, i, engine[i].PartsName, engine[i].PartsPrice, engine[i].PartGameObject);
					break;
				case 1:
					SetPartsButton(pool[i], type, i, transmission[i].PartsName, transmission[i].PartsPrice, transmission[i].Model);
					break;
				case 2:
					SetPartsButton(pool[i], type, i, drive[i].PartsName, drive[i].PartsPrice, drive[i].PartModel);
					break;
				default:
					SetPartsButton(pool[i], type, i, body[i].PartsName, body[i].PartsPrice, body[i].PartModel);
					break;
			}
		}
		dropDown.value = type;
	}

	public void PartsButtonsUpdate(int type, GameObject prefab, List<GameObject> pool, Transform parent, Dropdown dropDown, Partslist list)
	{
		PartsButtonsUpdate(type, prefab, pool, parent, dropDown, list.engineParts, list.transmissionParts, list.driveParts, list.bodyParts);
	}

	void SetPartsButton(GameObject button, int type, int index, string partName, float price, GameObject model)
	{
		button.SetActive(true);
		PartsButton parts = button.GetComponent<PartsButton>();
		parts.PartsName.text = partName;
		parts.PartsPrice.text = price.ToString("C0");
		parts.PartsImage.texture = RenderPartsImage(null, model, RenderViews[1], CarPartsPreview, RenderCamera);
		parts.index = index;
		parts.partype = type;
	}

	/// <summary>
	/// Renders a copy of the car's model, or of partModel when car is null, at the preview spot
	/// into a new texture; the copy is destroyed at once.
	/// </summary>
	public RenderTexture RenderPartsImage(Cars car, GameObject partModel, Vector3 view, Transform preview, Camera renderCamera)
	{
		GameObject copy = Instantiate(car != null ? car.CarModel : partModel, preview.position, preview.rotation);
		renderCamera.transform.position = preview.position + view;
		renderCamera.transform.LookAt(copy.transform);
		RenderTexture texture = new RenderTexture(256, 256, 16);
		renderCamera.targetTexture = texture;
		renderCamera.Render();
		renderCamera.targetTexture = null;
		DestroyImmediate(copy);
		return texture;
	}

	/// <summary>
	/// The car's price plus the price of every part on it.
	/// </summary>
	public static float CalculateCarPrice(Cars car)
	{
		return car.CarPrice + car.engine.Sum(e => e.PartsPrice) + car.TransmissionParts.Sum(t => t.PartsPrice)
			+ car.Drive.Sum(d => d.PartsPrice) + car.Body.Sum(b => b.PartsPrice);
	}

	static float CarHorsePower(Cars car)
	{
		return car.HorsePower + car.engine.Sum(e => e.HorsePower);
	}

	static float CarWeight(Cars car)
	{
		return car.Weight + car.engine.Sum(e => e.Weight) + car.TransmissionParts.Sum(t => t.Weight)
			+ car.Drive.Sum(d => d.Weight) + car.Body.Sum(b => b.Weight);
	}

	/// <summary>
	/// Adds a copy of the car, with copies of its lists and parts, to the owned cars.
	/// </summary>
	public static void AddCar(Cars car)
	{
		Cars copy = Clone(car);
		copy.engine = car.engine.ConvertAll(Clone);
		copy.TransmissionParts = car.TransmissionParts.ConvertAll(Clone);
		copy.Drive = car.Drive.ConvertAll(Clone);
		copy.Body = car.Body.ConvertAll(Clone);
		Data.GameSave.CarsOwn.Add(copy);
	}

	public static void AddEngine(EngineParts part)
	{
		Data.GameSave.engineParts.Add(part);
	}

	public static void AddTransmission(TransmissionParts part)
	{
		Data.GameSave.transmissionParts.Add(part);
	}

	public static void AddDrive(DriveParts part)
	{
		Data.GameSave.driveParts.Add(part);
	}

	public static void AddBody(BodyParts part)
	{
		Data.GameSave.bodyParts.Add(part);
	}

	/// <summary>
	/// A new object with every field of the part copied over.
	/// </summary>
	public static T Clone<T>(T part)
	{
		T copy = (T)Activator.CreateInstance(typeof(T), true);
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			field.SetValue(copy, field.GetValue(part));
		return copy;
	}

	public static void AddCollider(GameObject go, bool isTrigger, bool convex)
	{
		MeshCollider collider = go.AddComponent<MeshCollider>();
		collider.convex = convex;
		collider.isTrigger = isTrigger;
	}

	public void SellCar(int index)
	{
		Data.GameSave.Money += CalculateCarPrice(Data.GameSave.CarsOwn[index]);
		Data.GameSave.CarsOwn.RemoveAt(index);
		Destroy(TempCarInst);
		carMenu.gameObject.SetActive(false);
		Garage.CarSelected = 0;
		garage.CarsUpdate();
		BuySound.Play();
	}

	/// <summary>
	/// Replaces the car on show with a copy of cars[index]'s model at spawn, with the models of its
	/// parts mounted, and sets up its controller.
	/// </summary>
	public void InstantiateCar(int index, List<Cars> cars, Transform spawn)
	{
		Cars car = cars[index];
		if (TempCarInst != null)
			Destroy(TempCarInst);
		TempCarInst = Instantiate(car.CarModel, spawn.position, spawn.rotation);
		TempCarInst.transform.SetParent(spawn);
		Transform engineParent = TempCarInst.transform.Find(EnginePivot);
		foreach (EngineParts e in car.engine)
			MountModel(e.PartGameObject, engineParent, CenterLocal, e.PartsName);
		foreach (TransmissionParts t in car.TransmissionParts)
			MountModel(t.Model, engineParent, CenterLocal, t.PartsName);
		foreach (DriveParts d in car.Drive)
			MountModel(d.PartModel, TempCarInst.transform.Find(d.location.ToString()), Vector3.zero, d.PartsName);
		foreach (BodyParts b in car.Body)
			Paint(MountModel(b.PartModel, TempCarInst.transform, Vector3.zero, b.PartsName), b);
		CarControl = TempCarInst.GetComponent<KarController>();
		CarControl.core = this;
		SetCarController(car);
	}

	GameObject MountModel(GameObject model, Transform parent, Vector3 localPosition, string partName)
	{
		GameObject piece = Instantiate(model);
		piece.transform.SetParent(parent);
		piece.transform.localPosition = localPosition;
		piece.transform.localRotation = Quaternion.identity;
		piece.name = partName;
		AddCollider(piece, false, true);
		return piece;
	}

	static void Paint(GameObject piece, BodyParts part)
	{
		if (!part.Paintable)
			return;
		foreach (Renderer renderer in piece.GetComponentsInChildren<Renderer>())
			renderer.material.color = part.ColorPaint;
	}

	/// <summary>
	/// Sets the shown car's controller from the car and its parts, and starts it the first time.
	/// </summary>
	public void SetCarController(Cars car)
	{
		CarControl.HorsePower = CarHorsePower(car);
		CarControl.isTurbo = false;
		CarControl.hasNOS = false;
		foreach (EngineParts e in car.engine)
		{
			if (e.partType == EngineParts.PartType.Turbo)
			{
				CarControl.isTurbo = true;
				CarControl.maxTurboPsi = e.TurboPsi;
			}
			if (e.partType == EngineParts.PartType.Nitrous)
				CarControl.hasNOS = true;
		}
		foreach (TransmissionParts t in car.TransmissionParts)
		{
			CarControl.Gears = new List<float>(t.GearRatios);
			CarControl.FinalGear = t.FinalGear;
			CarControl.ManualTransmission = t.Manual;
			CarControl.AutoShiftPoint = t.AutoCurrentShift;
			CarControl.m_CarDriveType = (KarController.CarDriveType)t.drivetrain;
		}
		float brakePower = 0;
		foreach (DriveParts d in car.Drive)
		{
			brakePower += d.BrakingPower;
			if (d.partType != DriveParts.PartType.Tire)
				continue;
			if (d.location == DriveParts.Locations.FL || d.location == DriveParts.Locations.FR)
				CarControl.FrontGrip = d.TireGrip;
			else
				CarControl.RearGrip = d.TireGrip;
		}
		if (brakePower > 0)
			CarControl.BrakePower = brakePower;
		CarControl.RigidBody.mass = CarWeight(car);
		if (CarControl.Vehiclecontroller == null)
			CarControl.CarControllerInit();
		else
			CarControl.SetVehicleController();
	}

	public void CarMenu()
	{
		carMenu.gameObject.SetActive(true);
	}

	/// <summary>
	/// "Buy $X" in the car shop, else "Sell $X", and the car's figures with its parts.
	/// </summary>
	public void SetCarMenu(Cars car)
	{
		carMenu.ButtonName.text = (CarShopUI.activeSelf ? "Buy " : "Sell ") + CalculateCarPrice(car).ToString("C0");
		carMenu.InfoText.text = car.CarName + "\nType: " + car.CarTypeName + "\nEngine: " + car.EngineModelName
			+ "\nHorsepower: " + CarHorsePower(car).ToString("F0") + "\nWeight: " + CarWeight(car).ToString("F0") + " kg\n" + car.Description;
	}

	/// <summary>
	/// Shows a part from the parts shop while it is open, else from the inventory.
	/// </summary>
	public void ShowPartsInfo(RawImage image, int partype, int index)
	{
		bool inShop = shop.gameObject.activeInHierarchy;
		string spec;
		string description;
		switch (partype)
		{
			case 0:
				EngineParts e = (inShop ? shopPartsList.engineParts : Data.GameSave.engineParts)[index];
				spec = Spec(e.PartsPrice, e.Weight) + "\nHorsepower: +" + e.HorsePower + "\nEngine: " + (string.IsNullOrEmpty(e.EngineModel) ? "any" : e.EngineModel)
					+ (e.partType == EngineParts.PartType.Turbo ? "\nBoost: " + e.TurboPsi + " psi" : "");
				description = e.Description;
				break;
			case 1:
				TransmissionParts t = (inShop ? shopPartsList.transmissionParts : Data.GameSave.transmissionParts)[index];
				spec = Spec(t.PartsPrice, t.Weight) + "\nGears: " + t.GearRatios.Length + "\nFinal gear: " + t.FinalGear + "\nDrive: " + t.drivetrain
					+ "\n" + (t.Manual ? "Manual" : "Automatic, shift at " + t.AutoCurrentShift + " RPM");
				description = t.Description;
				break;
			case 2:
				DriveParts d = (inShop ? shopPartsList.driveParts : Data.GameSave.driveParts)[index];
				spec = Spec(d.PartsPrice, d.Weight) + "\n" + d.partType + " at " + d.location + "\nGrip: " + d.TireGrip + "\nBraking: " + d.BrakingPower;
				description = d.Description;
				break;
			default:
				BodyParts b = (inShop ? shopPartsList.bodyParts : Data.GameSave.bodyParts)[index];
				spec = Spec(b.PartsPrice, b.Weight) + "\nPaintable: " + (b.Paintable ? "yes" : "no");
				description = b.Description;
				break;
		}
		partsInfo.PartsSpec.text = spec;
		partsInfo.PartsDescription.text = description;
		partsInfo.Image.texture = image.texture;
		partsInfo.gameObject.SetActive(true);
	}

	static string Spec(float price, float weight)
	{
		return "Price: " + price.ToString("C0") + "\nWeight: " + weight + " kg";
	}

	/// <summary>
	/// Refuses, with a warning, a part whose type is mounted already, whose DependsOn types are
	/// missing, or that is made for another engine than a mounted part.
	/// </summary>
	public bool EngineMountCheck(EngineParts part, List<EngineParts> carEngine)
	{
		foreach (EngineParts mounted in carEngine)
		{
			if (mounted.partType == part.partType)
				return Refuse("This car already has a " + part.partType + " part!");
			if (!string.IsNullOrEmpty(part.EngineModel) && !string.IsNullOrEmpty(mounted.EngineModel) && mounted.EngineModel != part.EngineModel)
				return Refuse("This part is made for the " + part.EngineModel + " engine!");
		}
		foreach (EngineParts.PartType needed in part.DependsOn ?? new EngineParts.PartType[0])
			if (!carEngine.Exists(mounted => mounted.partType == needed))
				return Refuse("This part needs a " + needed + " part first!");
		return true;
	}

	/// <summary>
	/// Refuses, with a warning, a transmission when the selected car has one, or when it is made
	/// for an engine that is not mounted.
	/// </summary>
	public bool TranMountCheck(TransmissionParts part, List<EngineParts> carEngine)
	{
		if (Data.GameSave.CarsOwn[Garage.CarSelected].TransmissionParts.Count > 0)
			return Refuse("This car already has a transmission!");
		if (!string.IsNullOrEmpty(part.EngineModel) && !carEngine.Exists(mounted => mounted.EngineModel == part.EngineModel))
			return Refuse("This transmission is made for the " + part.EngineModel + " engine!");
		return true;
	}

	bool Refuse(string message)
	{
		warningmessagebox.WarningMessage(message);
		return false;
	}

	/// <summary>
	/// Mounts inventory[i] at its wheel when no part of its type is there, every part it depends on
	/// is, and it fits the car's type.
	/// </summary>
	public void DriveMount(int i, Cars car, List<DriveParts> inventory)
	{
		DriveParts part = inventory[i];
		if (car.Drive.Exists(d => d.location == part.location && d.partType == part.partType))
		{
			Refuse("There is a " + part.partType + " at " + part.location + " already!");
			return;
		}
		foreach (DriveParts.PartType needed in part.DependsOn ?? new DriveParts.PartType[0])
			if (!car.Drive.Exists(d => d.location == part.location && d.partType == needed))
			{
				Refuse("This part needs a " + needed + " at " + part.location + " first!");
				return;
			}
		if (!string.IsNullOrEmpty(part.CarTypeName) && part.CarTypeName != car.CarTypeName)
		{
			Refuse("This part is made for a " + part.CarTypeName + "!");
			return;
		}
		car.Drive.Add(part);
		inventory.RemoveAt(i);
		MountModel(part.PartModel, TempCarInst.transform.Find(part.location.ToString()), Vector3.zero, part.PartsName);
		SetCarController(car);
		MountSound.Play();
	}

	/// <summary>
	/// Mounts inventory[i] on the car; a paintable part takes the chosen colour.
	/// </summary>
	public void BodyMount(Cars car, List<BodyParts> inventory, int i)
	{
		BodyParts part = inventory[i];
		if (part.Paintable)
			part.ColorPaint = Colors[ChosenColor];
		car.Body.Add(part);
		inventory.RemoveAt(i);
		Paint(MountModel(part.PartModel, TempCarInst.transform, Vector3.zero, part.PartsName), part);
		SetCarController(car);
		MountSound.Play();
	}

	/// <summary>
	/// A tap on the car: in Unmount mode a part model goes back to the inventory; in garage mode
	/// it turns the camera to the engine or a wheel, or opens the tuning menu on a transmission.
	/// </summary>
	public void RayCastPart(RaycastHit hit, GameMode mode, CamControl cam)
	{
		Transform tapped = hit.transform;
		if (!IsOnCar(tapped))
			return;
		Cars car = Data.GameSave.CarsOwn.Count > 0 ? Data.GameSave.CarsOwn[Garage.CarSelected] : null;
		if (mode == GameMode.Unmount)
		{
			if (car == null || !Unmount(car, tapped))
				return;
			Destroy(tapped.gameObject);
			SetCarController(car);
			SetCarMenu(car);
			MountSound.Play();
		}
		else if (cam.camtype == CamControl.Camtype.BodyView)
		{
			for (Transform t = tapped; t != TempCarInst.transform; t = t.parent)
			{
				if (t.name == EnginePivot || Array.IndexOf(DrivePivots, t.name) >= 0)
				{
					cam.camtype = t.name == EnginePivot ? CamControl.Camtype.EngineView : CamControl.Camtype.WheelView;
					cam.Target = t;
					cam.ActivateAllExitButtons();
					return;
				}
			}
		}
		else if (cam.camtype == CamControl.Camtype.EngineView && car != null)
		{
			TransmissionParts transmission = car.TransmissionParts.Find(t => t.PartsName == tapped.name);
			if (transmission != null && transmission.AutoTunable)
				OpenModMenu(transmission);
		}
	}

	bool IsOnCar(Transform tapped)
	{
		for (Transform t = tapped; t != null; t = t.parent)
			if (t.gameObject == TempCarInst)
				return true;
		return false;
	}

	/// <summary>
	/// Moves the part that the tapped model shows from the car to the inventory and lists its kind.
	/// </summary>
	bool Unmount(Cars car, Transform tapped)
	{
		string partName = tapped.name;
		Transform pivot = tapped.parent;
		bool onEngine = pivot.name == EnginePivot;
		int type = onEngine && MoveBack(car.engine, Data.GameSave.engineParts, e => e.PartsName == partName) ? 0
			: onEngine && MoveBack(car.TransmissionParts, Data.GameSave.transmissionParts, t => t.PartsName == partName) ? 1
			: MoveBack(car.Drive, Data.GameSave.driveParts, d => d.PartsName == partName && d.location.ToString() == pivot.name) ? 2
			: pivot.gameObject == TempCarInst && MoveBack(car.Body, Data.GameSave.bodyParts, b => b.PartsName == partName) ? 3
			: -1;
		if (type < 0)
			return false;
		garage.SelectPartsType(type);
		return true;
	}

	static bool MoveBack<T>(List<T> mounted, List<T> inventory, Predicate<T> match) where T : class
	{
		T part = mounted.Find(match);
		if (part == null)
			return false;
		mounted.Remove(part);
		inventory.Add(part);
		return true;
	}

	void OpenModMenu(TransmissionParts transmission)
	{
		modMenu.ClearPartsRef();
		modMenu.transmissionPart = transmission;
		modMenu.fieldInfo = typeof(TransmissionParts).GetField("AutoCurrentShift");
		modMenu.PartName.text = transmission.PartsName;
		modMenu.StringValue = "Shift RPM: ";
		modMenu.ValueSlider.minValue = 0;
		modMenu.ValueSlider.maxValue = transmission.AutoMaxShift;
		modMenu.ValueSlider.value = transmission.AutoCurrentShift;
		modMenu.ValueSet = transmission.AutoCurrentShift;
		modMenu.gameObject.SetActive(true);
	}

	/// <summary>
	/// Puts the selected owned car on the drag strip with the race UI; needs an owned car.
	/// </summary>
	public void StartRace()
	{
		if (Data.GameSave.CarsOwn.Count < 1)
		{
			warningmessagebox.WarningMessage("You need a car to race!");
			return;
		}
		gamemode = GameMode.Race;
		InstantiateCar(Garage.CarSelected, Data.GameSave.CarsOwn, RaceCarSpawn);
		garage.gameObject.SetActive(false);
		RaceUI.SetActive(true);
		camControl.camtype = CamControl.Camtype.RaceView;
		camControl.Target = TempCarInst.transform;
	}

	public void ExitRace()
	{
		gamemode = GameMode.Garage;
		DragRaceManager.RaceStarted = false;
		DragRaceManager.CountDown = 3;
		RaceUI.SetActive(false);
		garage.gameObject.SetActive(true);
		InstantiateCar(Garage.CarSelected, Data.GameSave.CarsOwn, GarageCarSpawn[GarageSelected]);
		camControl.camtype = CamControl.Camtype.BodyView;
		camControl.Target = TempCarInst.transform;
	}
}
