// The start: plays the part of the Unity player. It builds the scene (Scene.cs), then turns the commands typed on
// standard input, one a line, into frames, taps and keys for the engine stand-in of stubs/.
using System;
using System.Linq;
using UnityEngine;

static class Program {

	const string Help = "commands: tap NAME, press X Y, move X Y, release X Y (screen pixels), wait SECONDS, back, look, click TEXT, quit";

	static void Main(string[] args) {
		Engine.Reset(false);
		if (args.Contains("sample")) Scene.BuildSample(); else Scene.Build();
		Console.WriteLine(Help);
		Scene.Wait(Scene.Frame);
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) {
			var words = line.Trim().Split(' ', 2);
			var rest = words.Length > 1 ? words[1] : "";
			var at = rest.Split(' ').Select(s => float.TryParse(s, out var f) ? f : 0).Concat(new float[2]).ToArray();
			Console.WriteLine("> " + line);
			switch (words[0]) {
				case "tap": if (!Scene.Tap(rest)) Console.WriteLine("nothing active is named " + rest); break;
				case "press": Engine.Press(at[0], at[1]); Scene.Wait(Scene.Frame); break;
				case "move": Input.mousePosition = new Vector3(at[0], at[1], 0); Scene.Wait(Scene.Frame); break;
				case "release": Engine.Release(at[0], at[1]); Scene.Wait(Scene.Frame); break;
				case "wait": Scene.Wait(at[0]); break;
				case "back": Engine.Back(); Scene.Wait(Scene.Frame); break;
				case "look": Look(); break;
				case "click": Engine.DrawGUI(rest); break;
				case "quit": return;
				default: Console.WriteLine(Help); break;
			}
		}
	}

	/// <summary>A plain stand-in for the renderer: each active object with its world position and sprite, then the GUI.</summary>
	static void Look() {
		foreach (var go in Engine.Scene().Where(g => g.activeInHierarchy)) {
			var renderer = go.GetComponent<SpriteRenderer>();
			Console.WriteLine("  " + go.name + " " + go.transform.position + (renderer && renderer.sprite ? " " + renderer.sprite.name : ""));
		}
		Engine.DrawGUI();
	}
}
