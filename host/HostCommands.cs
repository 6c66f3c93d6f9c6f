// The host example's part of the engine: starts the game on the stand-in, runs frames at a fixed step
// and passes the user's input, one command line at a time (used by Program and by the tests).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class HostCommands
{
	public const string Help =
		"commands:\n" +
		"  click <object name or path>   the UI toolkit's click on that object\n" +
		"  touch down <x> <y>            put a finger (and the mouse button) down at a screen point\n" +
		"  touch up                      lift it\n" +
		"  swipe <x1> <y1> <x2> <y2>     a quick swipe (0.13 s) from one screen point to another\n" +
		"  key <KeyCode>                 press and release a key (e.g. P, Escape)\n" +
		"  run <seconds>                 run the game for that long\n" +
		"  show <object name or path>    active state, position, components, children, texts, sprites, sounds and colors under it\n" +
		"  set <object> <Component>.<field>[.<field>] <value>   an inspector value (bool, number, text, enum)\n" +
		"  load <scene>                  Application.LoadLevel (Mainmenu, StoryLevel01..04, EndlessLevel, StoryEndscreen, LevelEditor)\n" +
		"  quit                          OnApplicationQuit (saves the game), then exit\n" +
		"  help                          this text\n" +
		"Each input command runs one frame afterwards. Log lines, sounds, music and scene loads print as they happen.";

	/// <summary>
	/// Seconds of one frame.
	/// </summary>
	public readonly float FrameStep;

	bool touching;
	Vector2 touchPosition;
	TouchPhase touchPhase;

	HostCommands(float frameStep)
	{
		FrameStep = frameStep;
	}

	public bool HasQuit
	{
		get { return Engine.QuitRequested; }
	}

	/// <summary>
	/// Resets the engine stand-in and the game's statics, sets the platform, device model and data
	/// folder (persistentDataPath, where the savegame lives) and the debug mode (HillrideDebugMode),
	/// registers the scenes and loads "Mainmenu".
	/// </summary>
	public static HostCommands Start(string dataPath, RuntimePlatform platform = RuntimePlatform.WindowsPlayer,
		string deviceModel = "PC", SystemLanguage language = SystemLanguage.English, bool debug = false, float frameStep = 1.0f / 30.0f)
	{
		Engine.Reset();
		Scenes.ForgetAssets();
		Engine.Platform = platform;
		Engine.DeviceModel = deviceModel;
		Engine.Language = language;
		Engine.PersistentDataPath = dataPath;
		PreviewLabs.PlayerPrefs.Reload();
		HillrideDebugMode.isDebug = debug;
		Scenes.Register();
		Engine.LoadScene("Mainmenu");
		return new HostCommands(frameStep);
	}

	/// <summary>
	/// One frame, with the held finger (if any) passed on.
	/// </summary>
	public void Step()
	{
		if(touching)
		{
			Engine.SetTouches(new Touch(0, touchPhase, touchPosition));
			Engine.MousePosition = touchPosition;
			touchPhase = TouchPhase.Stationary;
		}
		Engine.Step(FrameStep);
	}

	/// <summary>
	/// Runs whole frames for that many seconds of (real) time.
	/// </summary>
	public void Run(float seconds)
	{
		int frames = Mathf.RoundToInt(seconds / FrameStep);
		for(int i = 0; i < frames && !HasQuit; i++)
		{
			Step();
		}
	}

	/// <summary>
	/// Executes one command line; the replies (show, help, errors) go to output.
	/// </summary>
	public void Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			return;
		}
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		float[] numbers;
		switch(words[0].ToLowerInvariant())
		{
			case "click":
				GameObject button = Find(rest);
				if(button == null)
				{
					output.WriteLine("no object \"" + rest + "\"");
					return;
				}
				if(!button.activeInHierarchy)
				{
					output.WriteLine("\"" + rest + "\" is not active");
					return;
				}
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Step();
				return;

			case "touch":
				if(rest.StartsWith("down") && TryNumbers(rest.Substring(4), 2, out numbers))
				{
					TouchDown(new Vector2(numbers[0], numbers[1]));
				}
				else if(rest == "up")
				{
					TouchUp();
				}
				else
				{
					output.WriteLine("usage: touch down <x> <y> | touch up");
				}
				return;

			case "swipe":
				if(TryNumbers(rest, 4, out numbers))
				{
					Swipe(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]));
				}
				else
				{
					output.WriteLine("usage: swipe <x1> <y1> <x2> <y2>");
				}
				return;

			case "key":
				KeyCode key;
				if(System.Enum.TryParse(rest, true, out key))
				{
					PressKey(key);
				}
				else
				{
					output.WriteLine("unknown key \"" + rest + "\"");
				}
				return;

			case "run":
				if(TryNumbers(rest, 1, out numbers))
				{
					Run(numbers[0]);
				}
				else
				{
					output.WriteLine("usage: run <seconds>");
				}
				return;

			case "show":
				GameObject shown = Find(rest);
				output.Write(shown == null ? "no object \"" + rest + "\"\n" : Show(shown));
				return;

			case "set":
				string[] parts = rest.Split(' ');
				output.Write(parts.Length < 3 ? "usage: set <object> <Component>.<field> <value>\n" : Set(string.Join(" ", parts, 0, parts.Length - 2), parts[parts.Length - 2], parts[parts.Length - 1]));
				return;

			case "load":
				Application.LoadLevel(rest);
				Step();
				return;

			case "quit":
				Quit();
				return;

			case "help":
				output.WriteLine(Help);
				return;

			default:
				output.WriteLine("unknown command \"" + words[0] + "\" (help lists the commands)");
				return;
		}
	}

	public void TouchDown(Vector2 position)
	{
		touching = true;
		touchPhase = TouchPhase.Began;
		touchPosition = position;
		Engine.MouseDown(0, position);
		Step();
	}

	public void TouchUp()
	{
		if(!touching)
		{
			return;
		}
		touchPhase = TouchPhase.Ended;
		Engine.MouseUp(0, touchPosition);
		Step();
		touching = false;
	}

	/// <summary>
	/// Finger down at from, three frames of movement to to, lifted there: fast enough to count as a
	/// swipe for the gestures.
	/// </summary>
	public void Swipe(Vector2 from, Vector2 to)
	{
		TouchDown(from);
		for(int i = 1; i <= 3; i++)
		{
			touchPhase = TouchPhase.Moved;
			touchPosition = Vector2.Lerp(from, to, i / 3.0f);
			Step();
		}
		TouchUp();
	}

	public void PressKey(KeyCode key)
	{
		Engine.KeyDown(key);
		Step();
		Engine.KeyUp(key);
	}

	/// <summary>
	/// Sets a field of a component as the editor's inspector does, e.g. "SplineTerrain",
	/// "EditorSplineTerrainHandler.organize.generateSplineTerrain", "true"; returns the reply.
	/// </summary>
	public static string Set(string objectName, string fieldPath, string value)
	{
		GameObject go = Find(objectName);
		string[] names = fieldPath.Split('.');
		Component component = null;
		foreach(Component candidate in go == null ? new Component[0] : go.GetComponents<Component>())
		{
			if(candidate.GetType().Name == names[0])
			{
				component = candidate;
			}
		}
		if(component == null || names.Length < 2)
		{
			return "no component \"" + names[0] + "\" on \"" + objectName + "\"\n";
		}
		object[] targets = new object[names.Length];
		System.Reflection.FieldInfo[] fields = new System.Reflection.FieldInfo[names.Length];
		targets[1] = component;
		for(int i = 1; i < names.Length; i++)
		{
			fields[i] = targets[i] == null ? null : targets[i].GetType().GetField(names[i],
				System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			if(fields[i] == null)
			{
				return "no field \"" + names[i] + "\" in " + fieldPath + "\n";
			}
			if(i < names.Length - 1)
			{
				targets[i + 1] = fields[i].GetValue(targets[i]);
				continue;
			}
			try
			{
				fields[i].SetValue(targets[i], fields[i].FieldType.IsEnum ? System.Enum.Parse(fields[i].FieldType, value, true)
					: System.Convert.ChangeType(value, fields[i].FieldType, CultureInfo.InvariantCulture));
			}
			catch(System.Exception)
			{
				return "\"" + value + "\" is no " + fields[i].FieldType.Name + "\n";
			}
		}
		// a struct on the way was changed as a boxed copy: each is written back into the field that holds it
		for(int i = names.Length - 2; i >= 1; i--)
		{
			fields[i].SetValue(targets[i], targets[i + 1]);
		}
		return fieldPath + " = " + value + "\n";
	}

	/// <summary>
	/// OnApplicationQuit to every script (the savegame is written), then the host stops.
	/// </summary>
	public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// An object of the loaded scenes by name or by path ("Grid/0 - timeInAir", the end of the path from
	/// the root is enough), inactive ones included; active ones are preferred when several match.
	/// </summary>
	public static GameObject Find(string nameOrPath)
	{
		GameObject found = null;
		foreach(GameObject go in Engine.GameObjects())
		{
			if(go.name == nameOrPath || (nameOrPath.Contains("/") && ("/" + go.GetHierarchyName()).EndsWith("/" + nameOrPath)))
			{
				if(go.activeInHierarchy)
				{
					return go;
				}
				if(found == null)
				{
					found = go;
				}
			}
		}
		return found;
	}

	/// <summary>
	/// The object's path, active state, position (scale, velocity), components and children, then
	/// every object under it that shows a text, a sprite, a texture, a sound, a light, a background or a material color.
	/// </summary>
	public static string Show(GameObject go)
	{
		StringBuilder text = new StringBuilder();
		Vector3 position = go.transform.position;
		text.Append(go.GetHierarchyName()).Append(go.activeInHierarchy ? " [active]" : go.activeSelf ? " [inactive parent]" : " [inactive]")
			.Append(" at (").Append(Number(position.x)).Append(", ").Append(Number(position.y)).Append(", ").Append(Number(position.z)).Append(")\n");
		Vector3 scale = go.transform.localScale;
		if(scale != Vector3.one)
		{
			text.Append("  scale (").Append(Number(scale.x)).Append(", ").Append(Number(scale.y)).Append(", ").Append(Number(scale.z)).Append(")\n");
		}
		Rigidbody body = go.GetComponent<Rigidbody>();
		if(body != null)
		{
			text.Append("  velocity (").Append(Number(body.velocity.x)).Append(", ").Append(Number(body.velocity.y)).Append(", ").Append(Number(body.velocity.z)).Append(")\n");
		}
		List<string> components = new List<string>();
		foreach(Component component in go.GetComponents<Component>())
		{
			if(!(component is Transform))
			{
				components.Add(component.GetType().Name);
			}
		}
		if(components.Count > 0)
		{
			text.Append("  components: ").Append(string.Join(", ", components)).Append('\n');
		}
		if(go.transform.childCount > 0)
		{
			List<string> children = new List<string>();
			for(int i = 0; i < go.transform.childCount; i++)
			{
				children.Add(go.transform.GetChild(i).name);
			}
			text.Append("  children: ").Append(string.Join(", ", children)).Append('\n');
		}
		AppendVisuals(go, ".", text);
		return text.ToString();
	}

	static void AppendVisuals(GameObject go, string where, StringBuilder text)
	{
		string state = go.activeInHierarchy ? string.Empty : " (hidden)";
		UILabel label = go.GetComponent<UILabel>();
		if(label != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": text \"").Append(label.text.Replace("\n", "\\n")).Append("\"\n");
		}
		UISprite sprite = go.GetComponent<UISprite>();
		if(sprite != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": sprite ").Append(sprite.spriteName).Append('\n');
		}
		UITexture texture = go.GetComponent<UITexture>();
		if(texture != null && texture.material != null && texture.material.mainTexture != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": texture ").Append(texture.material.mainTexture.name).Append('\n');
		}
		GUITexture guiTexture = go.GetComponent<GUITexture>();
		if(guiTexture != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": texture ").Append(guiTexture.texture != null ? guiTexture.texture.name : "none").Append(guiTexture.enabled ? " shown" : " hidden").Append('\n');
		}
		GUIText guiText = go.GetComponent<GUIText>();
		if(guiText != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": text \"").Append((guiText.text ?? string.Empty).Replace("\n", "\\n")).Append("\"\n");
		}
		AudioSource audio = go.GetComponent<AudioSource>();
		if(audio != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": audio ").Append(audio.clip != null ? audio.clip.name : "none").Append(audio.isPlaying ? " playing" : " stopped").Append(audio.mute ? ", muted" : string.Empty).Append('\n');
		}
		Light light = go.GetComponent<Light>();
		if(light != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": light color ").Append(light.color).Append('\n');
		}
		Camera camera = go.GetComponent<Camera>();
		if(camera != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": background color ").Append(camera.backgroundColor).Append('\n');
		}
		Renderer renderer = go.GetComponent<Renderer>();
		if(renderer != null && renderer.sharedMaterial != null)
		{
			text.Append("  ").Append(where).Append(state).Append(": material color ").Append(renderer.sharedMaterial.color).Append('\n');
		}
		for(int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			AppendVisuals(child, where == "." ? child.name : where + "/" + child.name, text);
		}
	}

	static string Number(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static bool TryNumbers(string text, int count, out float[] numbers)
	{
		string[] parts = text.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
		numbers = new float[count];
		if(parts.Length != count)
		{
			return false;
		}
		for(int i = 0; i < count; i++)
		{
			if(!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]))
			{
				return false;
			}
		}
		return true;
	}
}
