// Stand-in for the Unity engine: the frame loop that sends the scripts their messages by name,
// the clocks, the screen, key input, the page (printed), the log and PlayerPrefs. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly HashSet<MonoBehaviour> s_started = new HashSet<MonoBehaviour>();
		
		public static int frame { get; private set; }
		
		// Forgets every object and starts the clocks, the random numbers and the saved ints anew.
		public static void Reset(string playerPrefsPath) {
			GameObject.all.Clear();
			behaviours.Clear();
			s_started.Clear();
			Physics.contacts.Clear();
			frame = 0;
			Time.timeScale = 1.0f;
			Time.unscaledTime = 0.0f;
			Random.generator = new System.Random(1);
			PlayerPrefs.Load(playerPrefsPath);
		}
		
		// Start for scripts not yet started, Update, a physics step, then LateUpdate; the key is down
		// for this frame only.
		public static void RunFrame(KeyCode key) {
			Input.key = key;
			frame++;
			Time.deltaTime = Time.timeScale / Application.targetFrameRate;
			foreach(MonoBehaviour behaviour in Live()) {
				if(s_started.Add(behaviour)) {
					Send(behaviour, "Start");
				}
			}
			foreach(MonoBehaviour behaviour in Live()) {
				Send(behaviour, "Update");
			}
			Physics.Step();
			foreach(MonoBehaviour behaviour in Live()) {
				Send(behaviour, "LateUpdate");
			}
			Time.unscaledTime += 1.0f / Application.targetFrameRate;
			Input.key = KeyCode.None;
		}
		
		static List<MonoBehaviour> Live() {
			return behaviours.FindAll(b => b.enabled && b.gameObject.activeInHierarchy);
		}
		
		internal static List<T> All<T>() where T : Component {
			List<T> found = new List<T>();
			foreach(GameObject go in GameObject.all) {
				if(go.activeInHierarchy) {
					foreach(Component component in go.components) {
						if(component is T) {
							found.Add((T)component);
						}
					}
				}
			}
			return found;
		}
		
		// Calls the method of that name, private or not, if the script has one; what it throws is
		// logged and the frame goes on.
		internal static void Send(Component target, string methodName, params object[] args) {
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(method == null) {
				return;
			}
			try {
				method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
			} catch(Exception e) {
				Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
			}
		}
	}
	
	public static class Time {
		public static float timeScale = 1.0f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime {
			get { return deltaTime; }
		}
		// Not slowed by timeScale; audio runs on it.
		internal static float unscaledTime;
	}
	
	public static class Screen {
		public static int width = 800;
		public static int height = 600;
	}
	
	public enum KeyCode {
		None,
		Return,
		Escape,
		Space,
		UpArrow
	}
	
	public static class Input {
		internal static KeyCode key;
		
		public static bool anyKeyDown {
			get { return key != KeyCode.None; }
		}
		
		public static bool GetKeyDown(KeyCode keyCode) {
			return keyCode != KeyCode.None && key == keyCode;
		}
	}
	
	// The portal's web page: each call prints what the page would be handed.
	public static class Application {
		public static int targetFrameRate = 60;
		
		public static void ExternalEval(string script) {
			Console.WriteLine("page: eval " + script);
		}
		
		public static void ExternalCall(string functionName, params object[] args) {
			Console.WriteLine("page: call " + functionName + "(" + string.Join(", ", Array.ConvertAll(args, a => a is string ? "\"" + a + "\"" : a)) + ")");
		}
	}
	
	public static class Debug {
		public static void LogError(object message) {
			Console.WriteLine("error: " + message);
		}
		
		public static void LogException(Exception exception) {
			Console.WriteLine("exception: " + exception.GetType().Name + ": " + exception.Message);
		}
	}
	
	// Ints kept as "key=value" lines in a plain text file, written by Save.
	public static class PlayerPrefs {
		private static readonly Dictionary<string, int> s_values = new Dictionary<string, int>();
		private static string s_path;
		
		internal static void Load(string path) {
			s_path = path;
			s_values.Clear();
			if(File.Exists(path)) {
				foreach(string line in File.ReadAllLines(path)) {
					string[] parts = line.Split('=');
					s_values[parts[0]] = int.Parse(parts[1]);
				}
			}
		}
		
		public static bool HasKey(string key) {
			return s_values.ContainsKey(key);
		}
		
		public static int GetInt(string key) {
			int value;
			s_values.TryGetValue(key, out value);
			return value;
		}
		
		public static void SetInt(string key, int value) {
			s_values[key] = value;
		}
		
		public static void Save() {
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, int> pair in s_values) {
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(s_path, lines);
		}
	}
	
	public class ExecuteInEditMode : Attribute {
	}
	
	public class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) {
		}
	}
	
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}
}
