using UnityEngine;
using System;

/// <summary>
/// The start: builds the scene, runs its first frame, then plays it from one command a line on
/// standard input, printing a status line after each.
/// </summary>
public static class Program {
	
	public static SceneBuilder scene;
	
	public static void Main() {
		Start("PlayerPrefs.txt");
		string line;
		while((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if(line.Length > 0 && !line.StartsWith("#")) {
				Command(line);
			}
		}
	}
	
	public static void Start(string playerPrefsPath) {
		scene = new SceneBuilder(playerPrefsPath);
		Engine.RunFrame(KeyCode.None);
		Console.WriteLine(scene.Status());
	}
	
	// N frames; key NAME; click NAME; send NAME METHOD [ARG].
	public static void Command(string line) {
		string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		int frames;
		KeyCode key;
		if(int.TryParse(words[0], out frames)) {
			for(int i = 0; i < frames; i++) {
				Engine.RunFrame(KeyCode.None);
			}
		} else if(words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], out key)) {
			Engine.RunFrame(key);
		} else if((words[0] == "click" && words.Length == 2) || (words[0] == "send" && words.Length > 2)) {
			GameObject target = GameObject.Find(words[1]);
			if(target == null) {
				Console.WriteLine(words[0] + ": no visible object named " + words[1]);
				return;
			}
			if(words[0] == "click") {
				// As NGUI's camera sends them.
				target.SendMessage("OnPress", true);
				target.SendMessage("OnPress", false);
				target.SendMessage("OnClick", null);
				Engine.RunFrame(KeyCode.None);
			} else {
				object arg = words.Length < 4 ? null : words[3] == "true" ? true : words[3] == "false" ? false : (object)words[3];
				target.SendMessage(words[2], arg);
			}
		} else {
			Console.WriteLine("unknown command: " + line);
			return;
		}
		Console.WriteLine(scene.Status());
	}
}
