/*
 * Drives the game from text: each line of standard input names a command and, for most commands, a
 * path to an object, which `Find` resolves by walking the object tree from `Host.Roots`. The
 * matching button, dropdown, slider or `EventTrigger` callback is invoked, or mouse, key and ad
 * input is simulated, and then one frame is stepped. Handler exceptions are logged rather than
 * thrown, so a failing control cannot end the loop. `Show` prints every active labelled control
 * and text under the same paths that `Find` accepts, followed by the money, game mode and camera
 * view. `Scene.Build` has to run before any command, since `Show` reads `Scene.Core`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: sets the player's locale, builds the scene, then runs one command a line from
/// standard input with a frame after each, until the input ends or the game quits.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// Fixing the culture to en-US keeps money printed with "C0" and default number text the
		// same on every machine; only slider input is parsed with the invariant culture instead.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
		Scene.Build();
		Host.Frame();
		string line;
		// The quit flag is checked before each read, so a command that requests quitting ends the
		// loop before the next line is read.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			Console.Write(Run(line));
	}

	/// <summary>Runs one command and returns what it prints.</summary>
	public static string Run(string line)
	{
		// Runs of spaces collapse because empty entries are removed, so "click  A" and "click A"
		// give the same path.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string output = "";
		int count;
		float number;
		// A path may hold spaces: it is the rest of the line, less the value of drop and slide.
		bool valued = words[0] == "drop" || words[0] == "slide";
		// For "slide Canvas/RaceUI/Gas 0.5" the words are three, so the path is the one word
		// "Canvas/RaceUI/Gas"; for "tap Main Camera" the path is "Main Camera". Math.Max keeps the
		// count at 0 when "drop" or "slide" comes alone.
		string path = string.Join(" ", words, 1, Math.Max(0, words.Length - (valued ? 2 : 1)));
		// The last word is taken for every command, but only drop and slide read it as a number.
		string value = words[words.Length - 1];
		// Commands such as key and wait also look up their arguments as a path; the result goes
		// unused there.
		GameObject target = path.Length > 0 ? Find(path) : null;
		switch (words[0])
		{
			// If a guard fails, control falls to the bare case labels below, which report the
			// problem and return without stepping a frame.
			case "click" when target != null && target.GetComponent<Button>() != null:
				Catch(() => target.GetComponent<Button>().onClick.Invoke());
				break;
			case "drop" when target != null && target.GetComponent<Dropdown>() != null && int.TryParse(value, out count):
				Catch(() => target.GetComponent<Dropdown>().value = count);
				break;
			case "slide" when target != null && target.GetComponent<Slider>() != null && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number):
				Catch(() => target.GetComponent<Slider>().value = number);
				break;
			// The press and the release fall in separate frames, and the mouse is placed again
			// before the release so the pointer is still over the object.
			case "tap" when target != null:
				PointAt(target);
				Input.PressMouseButton(0);
				Host.Frame();
				PointAt(target);
				Input.ReleaseMouseButton(0);
				break;
			case "press" when target != null && target.GetComponent<EventTrigger>() != null:
				Pointer(target, EventTriggerType.PointerDown);
				break;
			case "release" when target != null && target.GetComponent<EventTrigger>() != null:
				Pointer(target, EventTriggerType.PointerUp);
				break;
			// "key Space 3" holds the key for three frames and then releases it before the closing
			// frame; without a count it is held for one frame.
			case "key" when words.Length > 1 && Enum.TryParse(words[1], out KeyCode key) && (words.Length == 2 || int.TryParse(words[2], out count) && count > 0):
				Input.PressKey(key);
				// words[2] is parsed again here because count is not assigned when the command has
				// only two words.
				for (int i = words.Length == 2 ? 1 : int.Parse(words[2]); i > 0; i--)
					Host.Frame();
				Input.ReleaseKey(key);
				break;
			case "wait" when words.Length > 1 && int.TryParse(words[1], out count) && count > 0:
				// The loop runs count − 1 frames because the frame after the switch adds one more,
				// so "wait 1" steps exactly one frame.
				for (int i = 1; i < count; i++)
					Host.Frame();
				break;
			case "ad" when words.Length > 1 && (words[1] == "click" || words[1] == "close"):
				// Reports when the call returns false, which the wording treats as no interstitial
				// being on screen.
				if (!(words[1] == "click" ? InterstitialAd.ClickShown() : InterstitialAd.CloseShown()))
					output = "no ad on screen\n";
				break;
			case "focus":
				Host.Send("OnApplicationFocus", true);
				break;
			case "show":
				output = Show();
				break;
			case "click":
			case "drop":
			case "slide":
			case "tap":
			case "press":
			case "release":
				// Gives "no object at" when the path did not resolve, otherwise says the object
				// lacks the control the command needs.
				return (target == null ? "no object at " : "not a control for " + words[0] + ": ") + path + "\n";
			default:
				return "unknown command: " + line.Trim() + "\n";
		}
		// Every accepted command ends with one frame, so text from "show" describes the state
		// before that frame.
		Host.Frame();
		return output;
	}

	/// <summary>Puts the mouse where the main camera sees the object's collider, or its position.</summary>
	static void PointAt(GameObject target)
	{
		Collider collider = target.GetComponent<Collider>();
		// The collider's bounds centre is used when there is one, since a transform's position can
		// sit away from what is drawn; Camera.main is the camera tagged MainCamera.
		Input.mousePosition = Camera.main.WorldToScreenPoint(collider != null ? collider.bounds.center : target.transform.position);
	}

	/// <summary>Runs the object's EventTrigger entries for that pointer event.</summary>
	static void Pointer(GameObject target, EventTriggerType type)
	{
		// Each matching entry gets a fresh PointerEventData and its own Catch, so one throwing
		// entry does not stop the entries after it.
		foreach (EventTrigger.Entry entry in target.GetComponent<EventTrigger>().triggers)
			if (entry.eventID == type)
				Catch(() => entry.callback.Invoke(new PointerEventData(EventSystem.current)));
	}

	/// <summary>
	/// Logs an exception instead of letting it reach Main, so one bad handler cannot stop the
	/// command loop.
	/// </summary>
	static void Catch(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>The active object at a path of names from the root; "name[i]" picks among same-named siblings.</summary>
	public static GameObject Find(string path)
	{
		// Each path segment is matched against the children of the previous match, starting at the
		// roots; inactive siblings still count toward an index.
		IReadOnlyList<GameObject> level = Host.Roots;
		GameObject found = null;
		foreach (string part in path.Split('/'))
		{
			found = null;
			int bracket = part.LastIndexOf('[');
			string name = part;
			int index = 0;
			// For "Exit[1]" the bracket is at 4, the text between the brackets is "1", and the
			// name becomes "Exit". A part starting with "[" or lacking a number keeps its full
			// text as the name, with index 0.
			if (bracket > 0 && part.EndsWith("]") && int.TryParse(part.Substring(bracket + 1, part.Length - bracket - 2), out index))
				name = part.Substring(0, bracket);
			foreach (GameObject go in level)
				if (go.name == name && index-- == 0)
				{
					found = go;
					break;
				}
			// A match that is inactive in the hierarchy ends the search with null, even when the
			// path goes deeper.
			if (found == null || !found.activeInHierarchy)
				return null;
			level = Children(found);
		}
		return found;
	}

	static List<GameObject> Children(GameObject go)
	{
		List<GameObject> children = new List<GameObject>();
		for (int i = 0; i < go.transform.childCount; i++)
			children.Add(go.transform.GetChild(i).gameObject);
		return children;
	}

	/// <summary>Every active text and control with its path, then money, game mode and camera view.</summary>
	static string Show()
	{
		StringBuilder screen = new StringBuilder();
		ShowLevel(Host.Roots, "", screen);
		// Scene.Core is set at the end of Scene.Build, so "show" needs the scene to have been
		// built.
		Core core = Scene.Core;
		screen.Append("money: ").Append(Data.GameSave.Money.ToString("C0")).Append('\n');
		screen.Append("mode: ").Append(core.gamemode).Append('\n');
		screen.Append("view: ").Append(core.camControl.camtype).Append('\n');
		return screen.ToString();
	}

	static void ShowLevel(IReadOnlyList<GameObject> level, string prefix, StringBuilder screen)
	{
		foreach (GameObject go in level)
		{
			if (!go.activeInHierarchy)
				continue;
			string path = prefix + go.name;
			// Index is this object's place among siblings with the same name, inactive ones
			// included, which is the same count Find uses; a printed "name[i]" therefore resolves
			// back to this object.
			int same = 0, index = 0;
			foreach (GameObject sibling in level)
			{
				if (sibling == go)
					index = same;
				if (sibling.name == go.name)
					same++;
			}
			if (same > 1)
				path += "[" + index + "]";
			string line = path;
			if (go.GetComponent<Button>() != null)
				line += " [button]";
			if (go.GetComponent<EventTrigger>() != null)
				line += " [press]";
			if (go.GetComponent<Slider>() != null)
				line += " [slider " + go.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture) + "]";
			if (go.GetComponent<Dropdown>() != null)
				line += " [dropdown " + go.GetComponent<Dropdown>().value + "]";
			if (go.GetComponent<Text>() != null)
				line += ": " + go.GetComponent<Text>().text.Replace("\r\n", " | ").Replace("\n", " | ");
			// Objects with no control tag and no text print nothing, but the walk still descends
			// into them.
			if (line != path)
				screen.Append(line).Append('\n');
			ShowLevel(Children(go), path + "/", screen);
		}
	}
}
