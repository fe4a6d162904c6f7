/*
 * Builds the whole playable scene in code. Every root starts inactive, components are added and
 * their fields wired while nothing can wake, and the roots are switched on at the very end, so
 * Awake and OnEnable see finished references. Car and shop part data come from two JSON files into
 * ScriptableObject instances. Every car and part model is then pointed at a generated box mesh.
 * Prefab templates live under a "Prefabs" root that is never activated. The returned Core is also
 * kept in the Core property for later readers.
 */
using System;
using System.IO;
using EVP;
using ralrito;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene and its prefabs would hold: every component of the game placed
/// and wired, with blank placeholder art (boxes) and blank audio clips, and the two data assets
/// loaded from their JSON files.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Stays null until Build has run to its end.
	/// </summary>
	public static Core Core { get; private set; }

	/// <summary>
	/// Parallel arrays: ColorNames[i] labels the button painted with Colors[i], and the same Colors
	/// array becomes core.Colors, which ColorIndex and ChosenColor index into.
	/// </summary>
	static readonly string[] ColorNames = { "Red", "Blue", "Green", "Yellow", "Black", "White" };
	static readonly Color[] Colors = { Color.red, Color.blue, Color.green, Color.yellow, Color.black, Color.white };

	public static Core Build()
	{
		// Prefabs is left out of the activation list at the end of Build, so templates under it
		// stay inactive and never run on their own.
		GameObject prefabs = Root("Prefabs");
		GameObject coreObject = Root("Core");
		GameObject cameraObject = Root("Main Camera");
		GameObject renderObject = Root("Render Camera");
		GameObject eventObject = Root("EventSystem");
		GameObject world = Root("World");
		GameObject canvas = Root("Canvas");

		CarsList carsList = ScriptableObject.CreateInstance<CarsList>();
		// FromJsonOverwrite fills the existing instance rather than creating one; a missing file
		// makes File.ReadAllText throw, so both JSON files must sit in a Data folder beside the
		// program.
		JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "CarsList.json")), carsList);
		Partslist shopParts = ScriptableObject.CreateInstance<Partslist>();
		JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "ShopParts.json")), shopParts);
		// The car list shares the same Partslist instance that the shop, CarShops and Core receive
		// below.
		carsList.partsList = shopParts;

		Core core = coreObject.AddComponent<Core>();
		Ads ads = coreObject.AddComponent<Ads>();
		eventObject.AddComponent<EventSystem>();

		// Cameras: the main one starts where CamControl's body view puts it.
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		CamControl cam = cameraObject.AddComponent<CamControl>();
		cameraObject.AddComponent<VehicleCameraController>();
		cam.core = core;
		cam.maxrotx = 360;
		cameraObject.transform.rotation = Quaternion.Euler(15, 175, 0);
		// Rotating (0, 0, −BodyCamDistance) by the camera's own rotation places it that far back
		// along its forward axis, so the world origin is straight ahead at body-view distance.
		cameraObject.transform.position = cameraObject.transform.rotation * new Vector3(0, 0, -cam.BodyCamDistance);
		Camera renderCamera = renderObject.AddComponent<Camera>();
		// The render camera stays disabled; Core.RenderPartsImage renders it by hand into a
		// texture when a preview is needed.
		renderCamera.enabled = false;

		// Message box, shared by the world's triggers and the UI.
		GameObject box = Node("MessageBox", canvas.transform);
		WarningMessagebox messageBox = box.AddComponent<WarningMessagebox>();
		messageBox.Image = box.AddComponent<Image>();
		messageBox.Message = Label("Message", box.transform, "");
		messageBox.MessageBox = box;
		// Two box tints are set: a red first and a green second.
		messageBox.Colors = new Color[] { new Color(0.8f, 0.1f, 0.1f), new Color(0.1f, 0.7f, 0.2f) };
		// The box starts hidden.
		box.SetActive(false);

		// World: spawns, preview spot, drag strip and city.
		Transform garageSpawn = Node("GarageSpawn", world.transform).transform;
		Transform usedSpawn = Node("UsedCarSpawn", world.transform).transform;
		usedSpawn.gameObject.AddComponent<RotateTargetObject>();
		// The preview spot sits 100 units below the rest of the world; Core.RenderPartsImage
		// places its model copies there and aims the render camera at them.
		Transform preview = Node("PartsPreview", world.transform, new Vector3(0, -100, 0)).transform;
		Transform strip = Node("DragStrip", world.transform, new Vector3(0, 0, 200)).transform;
		Transform raceSpawn = Node("RaceSpawn", strip).transform;
		RaceTriggerPoint startLine = RaceTrigger("StartLine", strip, Vector3.zero, new Vector3(8, 4, 8), messageBox);
		startLine.isStartingLine = true;
		// The finish line is 402 units down the strip from the start line, at world z 602, and is
		// built inactive; only the start line is active at first.
		RaceTriggerPoint finishLine = RaceTrigger("FinishLine", strip, new Vector3(0, 0, 402), new Vector3(8, 4, 2), messageBox);
		finishLine.gameObject.SetActive(false);
		Node("StartIcon", strip, new Vector3(0, 4, 0)).AddComponent<IconLookAt>().Camera = cameraObject.transform;
		// The city sits 3000 units to the side on x, as a 2 by 2 grid built at runtime from the
		// block and road templates below.
		ProceduralCity city = Node("City", world.transform, new Vector3(-3000, 0, 0)).AddComponent<ProceduralCity>();
		city.BuildAtRuntime = true;
		city.CityWidth = 2;
		city.CityHeight = 2;
		// The block template is parented under the inactive Prefabs root, so only copies of it
		// appear in the world.
		GameObject block = Node("CityBlock", prefabs.transform);
		Box("Building", block.transform, new Vector3(-100, 50, 0), new Vector3(150, 100, 150), Color.white);
		Box("Tower", block.transform, new Vector3(100, 120, 0), new Vector3(100, 240, 100), Color.white);
		city.CityBlocks = new GameObject[] { block };
		// Road and crossing are flat boxes 0.2 thick: a 680-long road and a 20 by 20 crossing.
		city.StreetRoads = new GameObject[] { Box("Road", prefabs.transform, Vector3.zero, new Vector3(20, 0.2f, 680), Color.black), Box("Crossing", prefabs.transform, Vector3.zero, new Vector3(20, 0.2f, 20), Color.black) };

		// Garage UI: menu, garage panel, parts shop, used-car shop, car menu.
		GameObject garageUI = Node("GarageUI", canvas.transform);
		Garage garage = garageUI.AddComponent<Garage>();
		CarShops carShops = garageUI.AddComponent<CarShops>();
		Transform menu = Node("Menu", garageUI.transform).transform;
		GameObject garagePanel = Node("Garage", garageUI.transform);
		GameObject shopPanel = Node("PartsShop", garageUI.transform);
		GameObject usedPanel = Node("UsedCars", garageUI.transform);
		GameObject carMenuObject = Node("CarMenu", garageUI.transform);

		Dropdown partsType = Node("PartsType", garagePanel.transform).AddComponent<Dropdown>();
		Transform partsContent = Node("Parts", garagePanel.transform).transform;
		Transform carsContent = Node("Cars", garagePanel.transform).transform;
		Button unmount = MakeButton("Unmount", garagePanel.transform, "Unmount", () =>
		{
			// Calls UnMountPartmode with 0 and then shows the camera exit buttons.
			garage.UnMountPartmode(0);
			cam.ActivateAllExitButtons();
		});
		Transform colors = Node("Colors", garagePanel.transform).transform;
		// One button per colour; the ColorButton on each carries its index into Colors and a
		// reference to core.
		for (int i = 0; i < Colors.Length; i++)
		{
			Button colorButton = MakeButton(ColorNames[i], colors, ColorNames[i], null);
			colorButton.GetComponent<Image>().color = Colors[i];
			ColorButton paint = colorButton.gameObject.AddComponent<ColorButton>();
			paint.colorButton = colorButton;
			paint.core = core;
			paint.ColorIndex = i;
		}
		// Choosing a type in the garage dropdown relists the inventory through
		// Garage.SelectPartsType.
		partsType.onValueChanged.AddListener(garage.SelectPartsType);

		Shop shop = shopPanel.AddComponent<Shop>();
		PartsShopUI shopUI = shopPanel.AddComponent<PartsShopUI>();
		Dropdown shopType = Node("PartsType", shopPanel.transform).AddComponent<Dropdown>();
		ScrollRect scroll = Node("Scroll", shopPanel.transform).AddComponent<ScrollRect>();
		shopUI.scrollRect = scroll;
		// Shop items go inside the scroll view, so the shop list is a child of "Scroll".
		shop.ShopContent = Node("Parts", scroll.transform).transform;
		shop.partShopUI = shopUI;
		shop.Garagescript = garage;
		shop.core = core;
		shop.ShopDropDown = shopType;
		shopType.onValueChanged.AddListener(shop.DropDownPartsType);

		CarMenu carMenu = carMenuObject.AddComponent<CarMenu>();
		carMenu.InfoContentBox = Node("Info", carMenuObject.transform).transform;
		carMenu.InfoText = Label("Text", carMenu.InfoContentBox, "");
		carMenu.BuySellButton = MakeButton("BuySell", carMenuObject.transform, "", null);
		// MakeButton puts the Text on the button's own object, so this is the buy or sell button's
		// label, which Core.SetCarMenu rewrites with the price.
		carMenu.ButtonName = carMenu.BuySellButton.GetComponent<Text>();
		carMenu.Exit = MakeButton("Exit", carMenuObject.transform, "Close", null);
		carMenu.carMenu = carMenuObject;
		carMenu.core = core;

		// Closes the car menu and shows exactly the panel passed in; any other argument hides all
		// three panels.
		UnityAction<GameObject> open = panel =>
		{
			carMenuObject.SetActive(false);
			garagePanel.SetActive(panel == garagePanel);
			shopPanel.SetActive(panel == shopPanel);
			usedPanel.SetActive(panel == usedPanel);
		};
		MakeButton("Garage", menu, "Garage", () =>
		{
			open(garagePanel);
			// The garage button refreshes the car list and relists parts for the type currently
			// picked in the dropdown.
			garage.CarsUpdate();
			garage.SelectPartsType(partsType.value);
		});
		MakeButton("PartsShop", menu, "Parts Shop", () => open(shopPanel));
		MakeButton("UsedCars", menu, "Used Cars", () =>
		{
			open(usedPanel);
			// isUsed is set before RefreshCarDisplay runs, so the display is built for the
			// used-car list.
			carShops.isUsed = true;
			carShops.RefreshCarDisplay(true);
		});
		MakeButton("Race", menu, "Race", core.StartRace);
		MakeButton("FreeMoney", menu, "Free Money", ads.CheckAds);

		// Race UI: gauges, shift buttons and the drag race displays.
		GameObject raceUI = Node("RaceUI", canvas.transform);
		CarControlUI controlUI = raceUI.AddComponent<CarControlUI>();
		controlUI.core = core;
		controlUI.Speed = Label("Speed", raceUI.transform, "");
		controlUI.RPMDigit = Label("RPM", raceUI.transform, "");
		controlUI.GearDigit = Label("Gear", raceUI.transform, "");
		controlUI.RPMNeedle = Node("RPMNeedle", raceUI.transform).transform;
		controlUI.BoostGuage = Node("BoostGauge", raceUI.transform);
		controlUI.MaxPsi = Label("MaxPsi", controlUI.BoostGuage.transform, "");
		controlUI.BoostNeedle = Node("BoostNeedle", controlUI.BoostGuage.transform).transform;
		// Shift is called with 1 for up and 0 for down.
		controlUI.ShiftUp = MakeButton("ShiftUp", raceUI.transform, "Shift Up", () => controlUI.Shift(1)).gameObject;
		controlUI.ShiftDown = MakeButton("ShiftDown", raceUI.transform, "Shift Down", () => controlUI.Shift(0)).gameObject;
		// Gas and Brake send 1 while held, Left sends −1 and Right sends 1, and releasing any of
		// them sends 0; Program's press and release commands fire these entries.
		MakeHold("Gas", raceUI.transform, controlUI.Throttle, 1);
		MakeHold("Brake", raceUI.transform, controlUI.Brake, 1);
		MakeHold("Left", raceUI.transform, controlUI.Steer, -1);
		MakeHold("Right", raceUI.transform, controlUI.Steer, 1);
		DragRaceManager dragRace = raceUI.AddComponent<DragRaceManager>();
		dragRace.core = core;
		dragRace.CountDownDisplay = Label("CountDown", raceUI.transform, "");
		dragRace.CountDownDisplay.gameObject.SetActive(false);
		dragRace.RaceTimeDisplay = Label("RaceTime", raceUI.transform, "");
		// Countdown and race-time labels start hidden.
		dragRace.RaceTimeDisplay.gameObject.SetActive(false);
		dragRace.Startingline = startLine;
		dragRace.FinishLine = finishLine;
		MakeButton("Exit", raceUI.transform, "Exit Race", core.ExitRace);
		// The race UI stays hidden until Core.StartRace shows it.
		raceUI.SetActive(false);

		// Panels over everything: part info, tuning menu, camera exit, quit and ad prompts.
		GameObject infoObject = Node("PartsInfo", canvas.transform);
		PartsInfo partsInfo = infoObject.AddComponent<PartsInfo>();
		partsInfo.PartsSpec = Label("Spec", infoObject.transform, "");
		partsInfo.PartsDescription = Label("Description", infoObject.transform, "");
		partsInfo.Image = Node("Image", infoObject.transform).AddComponent<RawImage>();
		partsInfo.ExitButton = MakeButton("Exit", infoObject.transform, "Close", null);
		infoObject.SetActive(false);

		GameObject modObject = Node("ModMenu", canvas.transform);
		ModMenu modMenu = modObject.AddComponent<ModMenu>();
		modMenu.PartName = Label("PartName", modObject.transform, "");
		modMenu.PartValue = Label("PartValue", modObject.transform, "");
		modMenu.ValueSlider = Node("Value", modObject.transform).AddComponent<Slider>();
		modMenu.Accept = MakeButton("Accept", modObject.transform, "Accept ($55)", null);
		modMenu.Cancel = MakeButton("Cancel", modObject.transform, "Cancel", null);
		modObject.SetActive(false);

		// exitView is declared before it is assigned so the click lambda can capture the variable;
		// it holds the button by the time any click arrives.
		GameObject exitView = null;
		exitView = MakeButton("ExitView", canvas.transform, "Exit", () => cam.ExitCamera(exitView)).gameObject;
		exitView.SetActive(false);
		// This exit button is the only entry in ExitButtons.
		cam.ExitButtons = new GameObject[] { exitView };

		GameObject quitObject = Node("QuitUI", canvas.transform);
		QuitUI quit = quitObject.AddComponent<QuitUI>();
		Label("Text", quitObject.transform, "Do you want to quit?");
		MakeButton("Yes", quitObject.transform, "Yes", quit.Yes);
		MakeButton("No", quitObject.transform, "No", quit.No);
		quitObject.SetActive(false);

		GameObject adsUI = Node("AdsUI", canvas.transform);
		Label("Text", adsUI.transform, "Watch an ad and click it for $500?");
		MakeButton("Watch", adsUI.transform, "Watch", ads.ShowAds);
		MakeButton("Cancel", adsUI.transform, "Cancel", ads.CancelAd);
		adsUI.SetActive(false);
		// Ad unit identifiers are set to test values.
		ads.AppID = "test-app";
		ads.InterstitialID = "test-interstitial";
		ads.AdsUI = adsUI;
		ads.Core = core;
		ads.warningMessageBox = messageBox;

		// Prefabs: list buttons and the car model.
		GameObject partsPrefab = PartsButtonPrefab("PartsButton", prefabs.transform, core, garage, null);
		GameObject shopPrefab = PartsButtonPrefab("ShopPartsButton", prefabs.transform, core, garage, shop);
		GameObject carPrefab = Node("CarButton", prefabs.transform);
		carPrefab.AddComponent<Button>();
		CarsSelectBttn carButton = carPrefab.AddComponent<CarsSelectBttn>();
		carButton.Carname = Label("Name", carPrefab.transform, "");
		carButton.CarPrice = Label("Price", carPrefab.transform, "");
		carButton.ButtnImag = Node("Image", carPrefab.transform).AddComponent<RawImage>();
		carButton.CarMenu = carMenuObject;
		carButton.core = core;
		// One shared car model template is built under Prefabs; every used car below is pointed at
		// it.
		GameObject carModel = CarModel(prefabs.transform);

		garage.UIgarage = garagePanel;
		garage.UIshop = shopPanel;
		garage.UIusedcars = usedPanel;
		garage.UnMountButton = unmount;
		garage.core = core;
		garage.PartsButton = partsPrefab;
		garage.CarsSelectBttn = carPrefab;
		garage.CarSelectContent = carsContent;
		garage.GarageContent = partsContent;
		garage.dropDownPartType = partsType;
		shop.ShopPartsButton = shopPrefab;
		carShops.CarList = carsList;
		carShops.core = core;
		carShops.CarShopContent = Node("Cars", usedPanel.transform).transform;
		carShops.Carselect = carPrefab;
		carShops.StockPartsList = shopParts;
		// All garage panels and the car menu start hidden; the menu buttons open them through the
		// open lambda.
		garagePanel.SetActive(false);
		shopPanel.SetActive(false);
		usedPanel.SetActive(false);
		carMenuObject.SetActive(false);

		// Every model field points at a placeholder model.
		int bodySlot = 0;
		foreach (Cars car in carsList.UsedCars)
		{
			car.CarModel = carModel;
			// Each used car's own part lists get boxes as well, so parts already on a car have
			// models to mount.
			PartModels(prefabs.transform, car.engine, car.TransmissionParts, car.Drive, car.Body, ref bodySlot);
		}
		PartModels(prefabs.transform, shopParts.engineParts, shopParts.transmissionParts, shopParts.driveParts, shopParts.bodyParts, ref bodySlot);

		core.garage = garage;
		core.carshop = carShops;
		core.shop = shop;
		core.warningmessagebox = messageBox;
		core.partsInfo = partsInfo;
		core.modMenu = modMenu;
		core.carMenu = carMenu;
		core.camControl = cam;
		core.QuitUI = quitObject;
		core.CarShopUI = usedPanel;
		core.RaceUI = raceUI;
		core.shopPartsList = shopParts;
		core.GarageCarSpawn = new Transform[] { garageSpawn };
		core.UsedCarSpawn = new Transform[] { usedSpawn };
		// New cars reuse the used-car spawn point.
		core.NewCarSpawn = new Transform[] { usedSpawn };
		core.RaceCarSpawn = raceSpawn;
		core.CarPartsPreview = preview;
		core.RenderCamera = renderCamera;
		core.Colors = Colors;
		// Every clip is a blank one-second placeholder from Clip.
		core.engineStartClip = Clip("EngineStart");
		core.engineClipOn = Clip("EngineOn");
		core.engineClipOff = Clip("EngineOff");
		core.engineClipIdle = Clip("EngineIdle");
		core.gearShiftingClips = new AudioClip[] { Clip("GearShift") };
		core.crashClips = new AudioClip[] { Clip("Crash") };
		core.reversingClip = Clip("Reversing");
		core.windClip = Clip("Wind");
		core.brakeClip = Clip("Brake");
		core.NOSClip = Clip("NOS");
		core.turboClip = Clip("Turbo");
		core.blowoutClip = new AudioClip[] { Clip("Blowout") };
		core.TireSlipClip = Clip("TireSlip");
		core.TireDirtClip = Clip("TireDirt");
		core.ImpactSoundClip = Clip("Impact");
		// Core.Awake builds its buy and mount audio sources from BuyClip and MountClip, so both
		// must be assigned before coreObject is activated below.
		core.BuyClip = Clip("Buy");
		core.MountClip = Clip("Mount");

		// Activation comes last so every component wakes with its fields already wired; the
		// EventSystem is activated first, and Prefabs is left out so templates stay asleep.
		foreach (GameObject root in new[] { eventObject, coreObject, cameraObject, renderObject, world, canvas })
			root.SetActive(true);
		Core = core;
		return core;
	}

	/// <summary>An inactive object at the top of the world, so nothing wakes before it is wired.</summary>
	static GameObject Root(string name)
	{
		// Creating the object inactive means any component added to it waits to wake until the
		// object is activated.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The local position defaults to zero and the rotation is reset to identity, so children line
	/// up with their parent.
	/// </summary>
	static GameObject Node(string name, Transform parent, Vector3 localPosition = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.localPosition = localPosition;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Node(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Button MakeButton(string name, Transform parent, string label, UnityAction onClick)
	{
		// The Image, the label Text and the Button all go on one object, so the button's own Text
		// is its label.
		GameObject go = Node(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Text>().text = label;
		Button button = go.AddComponent<Button>();
		// A null onClick adds no listener; such buttons are wired elsewhere, such as the ones
		// assigned to CarMenu and ModMenu fields.
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>An on-screen control: input(value) when the pointer goes down on it, input(0) when it goes up.</summary>
	static void MakeHold(string name, Transform parent, UnityAction<float> input, float value)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<Image>();
		go.AddComponent<Text>().text = name;
		EventTrigger trigger = go.AddComponent<EventTrigger>();
		EventTrigger.Entry down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
		down.callback.AddListener(data => input(value));
		EventTrigger.Entry up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
		up.callback.AddListener(data => input(0));
		trigger.triggers.Add(down);
		trigger.triggers.Add(up);
	}

	static AudioClip Clip(string name)
	{
		// Each clip is 44100 samples of one channel at 44100 Hz, which is one second long, and is
		// not streamed.
		return AudioClip.Create(name, 44100, 1, 44100, false);
	}

	/// <summary>A placeholder model: one box mesh, centred at center in the object's space.</summary>
	static GameObject Box(string name, Transform parent, Vector3 center, Vector3 size, Color color)
	{
		Vector3[] vertices = new Vector3[8];
		// Bit 0 of i picks the x side, bit 1 the y side and bit 2 the z side, so i = 6 (binary
		// 110) is the corner at −x, +y, +z from center.
		for (int i = 0; i < 8; i++)
			vertices[i] = center + new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2);
		// 36 indices make 12 triangles, two for each of the six faces.
		int[] triangles = { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
		// The offset is baked into the vertices rather than the transform, so the box still sits
		// off-centre after Core.MountModel resets its local position to zero.
		GameObject go = Node(name, parent);
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name, vertices = vertices, triangles = triangles };
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material { color = color };
		return go;
	}

	static RaceTriggerPoint RaceTrigger(string name, Transform parent, Vector3 position, Vector3 size, WarningMessagebox messageBox)
	{
		GameObject go = Node(name, parent, position);
		BoxCollider trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// Raising the collider's centre by half its height puts its floor at the object's origin:
		// a height of 4 gives centre y 2 and a span from 0 to 4.
		trigger.center = new Vector3(0, size.y / 2, 0);
		trigger.size = size;
		RaceTriggerPoint point = go.AddComponent<RaceTriggerPoint>();
		point.warningMessageBox = messageBox;
		return point;
	}

	/// <summary>
	/// Builds a parts button template with Name, Price, Image and Info; the shop variant gets Buy,
	/// the garage variant gets Equip and Sell.
	/// </summary>
	static GameObject PartsButtonPrefab(string name, Transform parent, Core core, Garage garage, Shop shop)
	{
		GameObject go = Node(name, parent);
		PartsButton button = go.AddComponent<PartsButton>();
		button.PartsName = Label("Name", go.transform, "");
		button.PartsPrice = Label("Price", go.transform, "");
		button.PartsImage = Node("Image", go.transform).AddComponent<RawImage>();
		button.Info = MakeButton("Info", go.transform, "Info", null);
		if (shop == null)
		{
			button.Equip = MakeButton("Equip", go.transform, "Equip", null);
			button.Sell = MakeButton("Sell", go.transform, "Sell", null);
		}
		else
		{
			button.Buy = MakeButton("Buy", go.transform, "Buy", null);
		}
		button.Garage = garage;
		button.shop = shop;
		button.core = core;
		return go;
	}

	/// <summary>
	/// The car: a body box, an engine pivot over the hood, and a pivot with a wheel collider and a
	/// wheel mesh at each corner; left pivots face outwards to -X so parts sit outside the wheels.
	/// </summary>
	static GameObject CarModel(Transform parent)
	{
		GameObject car = Node("Car", parent);
		Rigidbody body = car.AddComponent<Rigidbody>();
		KarController kar = car.AddComponent<KarController>();
		kar.RigidBody = body;
		kar.MaxEngineRPM = 7000;
		kar.BrakePower = 6000;
		// The nitrous is armed: a car with a Nitrous part sprays whenever the throttle is full.
		kar.NosInput = 2;
		// The body box is centred 0.8 up, 1.6 by 0.6 by 4.2, with a convex mesh collider.
		kar.BodyCollider = Box("Body", car.transform, new Vector3(0, 0.8f, 0), new Vector3(1.6f, 0.6f, 4.2f), Color.white).AddComponent<MeshCollider>();
		kar.BodyCollider.convex = true;
		// The pivot's name matches Core.EnginePivot's default, which Core.InstantiateCar finds to
		// mount engine and transmission models under.
		Node("EnginePivot", car.transform, new Vector3(0, 1.1f, 1.6f));
		// Pivot names come from the DriveParts.Locations enum because Core finds a wheel pivot by
		// location.ToString().
		string[] pivots = Enum.GetNames(typeof(DriveParts.Locations));
		for (int i = 0; i < pivots.Length; i++)
		{
			bool left = i < 2;
			// Indices 0 and 1 go on the left at x −0.95 and even indices go at the front at z 1.3;
			// with four names that gives 0 front-left, 1 rear-left, 2 front-right and 3
			// rear-right.
			GameObject pivot = Node(pivots[i], car.transform, new Vector3(left ? -0.95f : 0.95f, 0.35f, i % 2 == 0 ? 1.3f : -1.3f));
			// Turning left pivots 180 degrees about y makes local +x point outward on both sides,
			// so a drive part box offset along +x sits outside its wheel.
			pivot.transform.localRotation = Quaternion.Euler(0, left ? 180 : 0, 0);
			WheelCollider wheel = pivot.AddComponent<WheelCollider>();
			wheel.radius = 0.35f;
			kar.WheelColliders.Add(wheel);
			kar.WheelMeshes[i] = Box("WheelMesh", pivot.transform, Vector3.zero, new Vector3(0.25f, 0.7f, 0.7f), Color.black);
		}
		return car;
	}

	/// <summary>
	/// One box model per part, each at its own spot so it can be tapped on its own: engine parts
	/// in a row over the hood, drive parts outside their wheel, body parts in front of the car.
	/// </summary>
	static void PartModels(Transform parent, System.Collections.Generic.List<EngineParts> engine, System.Collections.Generic.List<TransmissionParts> transmission, System.Collections.Generic.List<DriveParts> drive, System.Collections.Generic.List<BodyParts> body, ref int bodySlot)
	{
		// Engine slots are indexed by the partType number and alternate around the centre: values
		// 0 to 4 map to x 0, −0.45, 0.45, −0.9 and 0.9.
		float[] engineSlots = { 0, -0.45f, 0.45f, -0.9f, 0.9f };
		foreach (EngineParts e in engine)
			e.PartGameObject = Box(e.PartsName, parent, new Vector3(engineSlots[(int)e.partType], 0.2f, 0), Vector3.one * 0.3f, Color.black);
		foreach (TransmissionParts t in transmission)
			t.Model = Box(t.PartsName, parent, new Vector3(1.35f, 0.2f, 0), Vector3.one * 0.3f, Color.black);
		foreach (DriveParts d in drive)
			d.PartModel = Box(d.PartsName, parent, new Vector3(0.8f, 0.35f * (int)d.partType - 0.1f, 0), Vector3.one * 0.25f, Color.black);
		foreach (BodyParts b in body)
			b.PartModel = Box(b.PartsName, parent, new Vector3(-0.6f + 0.6f * (bodySlot++ % 3), 0.7f, 2.4f), new Vector3(0.5f, 0.3f, 0.3f), Color.white);
	}
}
