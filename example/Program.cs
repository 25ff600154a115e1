// The start: does the Unity player's part. Starts the engine at scene 0 (or `SCENE [BEGIN WHICH]`),
// runs frames at 60 per second and feeds input from standard input, one command a line:
// wait S | down NAME | up NAME | press NAME | axis NAME VALUE | screen | quit
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	const float Dt = 1f / 60f;

	public static void Main(string[] args)
	{
		int scene = args.Length > 0 ? int.Parse(args[0]) : 0;
		if (args.Length > 1) Scenes.Begin = Enum.Parse<GameMaster.Beginning>(args[1], true);
		if (args.Length > 2) Scenes.WhichToLoad = int.Parse(args[2]);
		Scenes.Register();
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		Wait(Dt);
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			string rest = string.Join(" ", w.Skip(1));
			switch (w[0])
			{
			case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "down": Input.SetButton(rest, true); break;
			case "up": Input.SetButton(rest, false); break;
			case "press": Input.SetButton(rest, true); Wait(0.1f); Input.SetButton(rest, false); Wait(Dt); break;
			case "axis": Input.SetAxis(string.Join(" ", w.Skip(1).SkipLast(1)), float.Parse(w[^1], CultureInfo.InvariantCulture)); break;
			case "screen": Console.Write(Screen()); break;
			case "quit": return;
			default: Console.WriteLine("unknown command: " + line); break;
			}
		}
	}

	/// <summary>Runs frames for the given seconds of game time, or until the game quits.</summary>
	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Dt)) && !Host.quitRequested; i++) Host.Frame(Dt);
	}

	/// <summary>What a player would see: scene, time, camera, what the centre shows, the shown panels.</summary>
	public static string Screen()
	{
		string s = string.Format(CultureInfo.InvariantCulture, "scene {0}  time {1:F2}\n", Host.scene, Time.time);
		Camera cam = UnityEngine.Object.FindObjectOfType<Camera>();
		if (cam != null)
		{
			Transform t = cam.transform;
			Vector3 e = t.eulerAngles;
			s += string.Format(CultureInfo.InvariantCulture, "camera {0}  pitch {1:F1}  yaw {2:F1}  fov {3:F1}\n",
				t.position, e.x > 180 ? e.x - 360 : e.x, e.y, cam.fieldOfView);
			s += "centre: " + (Physics.Raycast(new Ray(t.position, t.forward), out RaycastHit hit, 10f, ~0) ? hit.collider.name : "nothing") + "\n";
		}
		foreach (CanvasGroup cg in UnityEngine.Object.FindObjectsOfType<CanvasGroup>().Where(g => g.alpha > 0))
		{
			var texts = cg.GetComponentsInChildren<Text>().Where(x => x.enabled && x.text != "")
				.Select(x => (x.transform.parent != null && x.transform.parent.name == "Buttons" && x.color.a == 1 && x.color.r == 1 ? "> " : "") + x.text);
			s += string.Format(CultureInfo.InvariantCulture, "panel {0} ({1:F2}): {2}\n", cg.name, cg.alpha, string.Join(" | ", texts));
		}
		return s;
	}
}
