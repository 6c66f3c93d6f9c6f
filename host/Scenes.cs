// The host example's scenes, built in code for the engine stand-in: only the objects, components and
// inspector values that the scripts look up or read. Missing art is a blank placeholder: sprites are
// names, audio and animation clips are a name and a length.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Prefab assets and shared materials survive scene loads, so they are built once per engine run.
	/// </summary>
	static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

	public static void Register()
	{
		Engine.RegisterSceneLoader(Build);
	}

	/// <summary>
	/// Forgets the assets of the last engine run (call after Engine.Reset).
	/// </summary>
	public static void ForgetAssets()
	{
		assets.Clear();
	}

	public static void Build(string name)
	{
		switch(name)
		{
			case "Mainmenu": BuildMainmenu(); break;
			case "StoryLevel01": BuildLevel(1); break;
			case "StoryLevel02": BuildLevel(2); break;
			case "StoryLevel03": BuildLevel(3); break;
			case "StoryLevel04": BuildLevel(4); break;
			case "EndlessLevel": BuildLevel(0); break;
			case "StoryEndscreen": BuildEndscreen(); break;
			case "LevelEditor": BuildLevelEditor(); break;
			default: Debug.LogError("Scenes.Build(): there is no scene \"" + name + "\"."); break;
		}
	}

	// ---------------------------------------------------------------- small builders

	static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
		{
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// A path of nested objects under parent ("A/B/C"); returns the last one.
	/// </summary>
	static GameObject Path(GameObject parent, string path)
	{
		foreach(string name in path.Split('/'))
		{
			parent = Obj(parent, name);
		}
		return parent;
	}

	static T Add<T>(GameObject parent, string name) where T : Component
	{
		return Obj(parent, name).AddComponent<T>();
	}

	static GameObject Inactive(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite sprite = Add<UISprite>(parent, name);
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// A UI button with an optional caption; with a function name a click sends it to the receiver
	/// (the button itself when the receiver is null).
	/// </summary>
	static GameObject Button(GameObject parent, string name, string caption, GameObject receiver = null, string functionName = null)
	{
		GameObject button = Obj(parent, name);
		if(caption != null)
		{
			Label(button, "Label", caption);
		}
		button.AddComponent<UIButton>();
		if(functionName != null)
		{
			Message(button, receiver, functionName);
		}
		return button;
	}

	static UIButtonMessage Message(GameObject button, GameObject receiver, string functionName)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = receiver;
		message.functionName = functionName;
		return message;
	}

	/// <summary>
	/// A tab menu on its own object (tween callbacks go to every tab menu of an object): each opener
	/// button tweens its panel, the panels start closed and close to inactive. With a function name a
	/// click on an opener also sends it to the receiver, before the tab menu handles the click (the
	/// tab menu adds its own click message in Start).
	/// </summary>
	static HUD_Tabmenu Tabs(GameObject parent, string name, GameObject receiver, string functionName, params GameObject[] openersAndPanels)
	{
		GameObject[] openers = new GameObject[openersAndPanels.Length / 2];
		for(int i = 0; i < openers.Length; i++)
		{
			openers[i] = openersAndPanels[2 * i];
			UITweener tweener = openersAndPanels[2 * i + 1].AddComponent<UITweener>();
			tweener.duration = 0.25f;
			tweener.enabled = false;
			UIButtonTween tween = openers[i].AddComponent<UIButtonTween>();
			tween.tweenTarget = openersAndPanels[2 * i + 1];
			tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterReverse;
			tween.enabled = false;
			if(functionName != null)
			{
				Message(openers[i], receiver, functionName);
			}
		}
		HUD_Tabmenu menu = Obj(parent, name).AddComponent<HUD_Tabmenu>();
		menu.buttons = openers;
		menu.disableTweenTargetsOnStart = true;
		return menu;
	}

	static HUD_TabCloser Closer(GameObject button, GameObject opener, HUD_Tabmenu menu, GameObject receiver, string functionName)
	{
		HUD_TabCloser closer = button.AddComponent<HUD_TabCloser>();
		closer.tabButtonObject = opener;
		closer.associatedTabmenu = menu;
		closer.eventReceiver = receiver;
		closer.functionName = functionName;
		return closer;
	}

	static HUD_ButtonGroup Group(GameObject parent, string name, bool disableOnStart, params GameObject[] buttons)
	{
		HUD_ButtonGroup group = Add<HUD_ButtonGroup>(parent, name);
		group.disableOnStart = disableOnStart;
		group.buttons = buttons;
		return group;
	}

	/// <summary>
	/// An Animation with one clip per name (all of the given length, played once); the first clip
	/// is the default one for Play().
	/// </summary>
	static Animation Anim(GameObject go, float length, params string[] clipNames)
	{
		Animation animation = go.AddComponent<Animation>();
		foreach(string clipName in clipNames)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = clipName;
			clip.length = length;
			clip.wrapMode = WrapMode.Once;
			animation.AddClip(clip, clipName);
			if(animation.clip == null)
			{
				animation.clip = clip;
			}
		}
		return animation;
	}

	static AudioClip Clip(string name, float length)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		clip.length = length;
		return clip;
	}

	/// <summary>
	/// A shared material asset by name (one per engine run).
	/// </summary>
	static Material SharedMaterial(string name, string shader = "Diffuse")
	{
		Object material;
		if(!assets.TryGetValue("material:" + name, out material))
		{
			Material created = new Material(Shader.Find(shader));
			created.name = name;
			assets["material:" + name] = material = created;
		}
		return (Material)material;
	}

	/// <summary>
	/// A prefab asset built once per engine run by the given builder (which gets the prefab's root).
	/// </summary>
	static GameObject Prefab(string name, System.Action<GameObject> build)
	{
		Object prefab;
		if(!assets.TryGetValue("prefab:" + name, out prefab) || prefab == null)
		{
			GameObject root = Engine.MakePrefab(new GameObject(name));
			build(root);
			assets["prefab:" + name] = prefab = root;
		}
		return (GameObject)prefab;
	}

	static GameObject MeshObject(GameObject parent, string name, Material material, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Obj(parent, name, x, y, z);
		go.AddComponent<MeshFilter>().mesh = new Mesh();
		go.AddComponent<MeshRenderer>().material = material;
		return go;
	}
}
