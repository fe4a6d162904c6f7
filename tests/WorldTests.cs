/*
 * Checks the generated city, the ad reward, the quit dialog, the message box, the turntable and
 * the icon. Components are reached through Program.Find and the shared core object, and are driven
 * with Play commands such as click, ad, focus, key and wait.
 */
using UnityEngine;
using Xunit;

/// <summary>The generated city, the ad reward, the quit dialog, the message box, turntable and icon.</summary>
public class WorldTests : GameTest
{
	[Fact]
	public void CityHoldsOneCombinedObjectPerBlockAndRoadCellAndRebuildsInPlace()
	{
		ProceduralCity city = Program.Find("World/City").GetComponent<ProceduralCity>();
		Transform t = city.transform;
		// Four block cells come first, at indices 0 to 3, then nine road cells, so index 4 + 4
		// below is the middle road cell.
		Assert.Equal(2 * 2 + 3 * 3, t.childCount);
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject cell = t.GetChild(i).gameObject;
			Assert.Equal(0, cell.transform.childCount);
			Assert.True(cell.isStatic);
			Assert.NotEmpty(cell.GetComponent<MeshFilter>().sharedMesh.triangles);
			Assert.NotNull(cell.GetComponent<MeshCollider>());
		}
		Assert.Equal("CityBlock(Clone)01", t.GetChild(1).name);
		// Index 1 is block x=0, z=1, one 700-unit step along z.
		Assert.Equal(new Vector3(0, 0, 700), t.GetChild(1).localPosition);
		// Road cell x=1, z=1: its crossing at (350, 350), a road on to z=1040 and one turned to x=1040.
		Bounds roads = t.GetChild(4 + 4).GetComponent<MeshCollider>().bounds;
		// The road collider spans 340 to 1040 on both axes and is only 0.2 high.
		Assert.Equal(t.position + new Vector3(340, -0.1f, 340), roads.min);
		Assert.Equal(t.position + new Vector3(1040, 0.1f, 1040), roads.max);

		city.CreateCity();
		Assert.Equal(13, t.childCount);
		// With a single street road, the rebuild yields 4 children instead of 13.
		city.StreetRoads = new[] { city.StreetRoads[0] };
		city.CreateCity();
		Assert.Equal(4, t.childCount);
	}

	[Fact]
	public void AdPaysOnceForAClickAndPromptsWhenClosedWithoutOne()
	{
		Play("click Canvas/GarageUI/Menu/FreeMoney", "click Canvas/AdsUI/Watch");
		Assert.False(Shown("Canvas/AdsUI"));
		// One ad click and two focus events pay once, so money goes from 500 to 1000 and not 1500.
		Play("ad click", "focus", "focus");
		Assert.Equal(1000, Data.GameSave.Money);
		Assert.Equal("Here is $500 for clicking on Advertisement", Text(Message));

		Play("click Canvas/GarageUI/Menu/FreeMoney");
		Assert.Equal("Ads not loaded yet..Please wait and try again", Text(Message));
		Assert.False(Shown("Canvas/AdsUI"));
		Play("click Canvas/GarageUI/Menu/FreeMoney", "click Canvas/AdsUI/Watch", "ad close", "focus");
		// Closing the ad without a click only prompts, and money stays at 1000.
		Assert.Equal("Click on Ads for $500!", Text(Message));
		Assert.Equal(1000, Data.GameSave.Money);
		Play("click Canvas/GarageUI/Menu/FreeMoney", "click Canvas/AdsUI/Cancel");
		Assert.False(Shown("Canvas/AdsUI"));

		// In debug no ad is requested, and the check for one does nothing.
		Ads debug = core.gameObject.AddComponent<Ads>();
		debug.debug = true;
		// The new component shares the existing AdsUI, so the hidden check looks at the same
		// panel.
		debug.AdsUI = core.GetComponent<Ads>().AdsUI;
		Play("wait 1");
		debug.CheckAds();
		Assert.False(Shown("Canvas/AdsUI"));
	}

	[Fact]
	public void EscapeOpensTheQuitDialogNoClosesItAndYesEnds()
	{
		Play("key Escape", "click Canvas/QuitUI/No");
		Assert.False(Shown("Canvas/QuitUI"));
		Assert.False(Application.quitRequested);
		Play("key Escape", "click Canvas/QuitUI/Yes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void WarningHidesAfterItsTimeAndGreenMessageTakesTheSecondColour()
	{
		WarningMessagebox box = core.warningmessagebox;
		box.WarningMessage("Earlier", 1);
		Play("wait 40");
		box.WarningMessage("Careful");
		Assert.Equal(box.Colors[0], box.Image.color);
		// With no time given, the warning is still shown after 149 waits and is gone at the 150th.
		Play("wait 149");
		Assert.Equal("Careful", Text(Message));
		Play("wait 1");
		Assert.False(Shown("Canvas/MessageBox"));
		box.GreenMessage("Go on", 1);
		Assert.Equal(box.Colors[1], box.Image.color);
		Play("wait 50");
		Assert.False(Shown("Canvas/MessageBox"));
	}

	[Fact]
	public void TurntableTurnsAtItsSpeedAndIconFacesTheCamera()
	{
		Transform turntable = core.UsedCarSpawn[0];
		float before = turntable.eulerAngles.y;
		Play("wait 50");
		// After 50 waits the yaw has grown by rotatespd, to one decimal place.
		Assert.Equal(before + turntable.GetComponent<RotateTargetObject>().rotatespd, turntable.eulerAngles.y, 1);
		Transform icon = Program.Find("World/DragStrip/StartIcon").transform;
		// A dot product of 1 means the icon's forward points straight at the camera, checked to
		// three places.
		Assert.Equal(1, Vector3.Dot(icon.forward, (Camera.main.transform.position - icon.position).normalized), 3);
	}
}
