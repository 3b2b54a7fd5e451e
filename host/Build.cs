// The host's compact helpers for building a scene in code: objects by path, components, placeholder art, popup clips.
using System;
using System.Linq;
using UnityEngine;

public static class Build
{
	/// <summary>Finds an object by its path of names from the scene root, inactive ones too. Of roots with the same
	/// name (a reload brings new ones beside the kept DontDestroyOnLoad ones) it takes the newest.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Split('/');
		GameObject go = Engine.roots.LastOrDefault(g => g.name == names[0]);
		for (int i = 1; go != null && i < names.Length; i++)
		{
			Transform t = go.transform.FindChild(names[i]);
			go = t == null ? null : t.gameObject;
		}
		return go;
	}

	/// <summary>Makes the object at path with the given components, and any missing parents on the way.</summary>
	public static GameObject Obj(string path, params Type[] components)
	{
		int cut = path.LastIndexOf('/');
		var go = new GameObject(path.Substring(cut + 1));
		if (cut >= 0) go.transform.parent = (Find(path.Substring(0, cut)) ?? Obj(path.Substring(0, cut))).transform;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	public static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

	public static Texture2D Blank(string name) { return new Texture2D(8, 8) { name = name }; }

	/// <summary>The popup clips: open shows the "Popup" child and sets the panel's alpha to 1; close hides them.</summary>
	public static void Popup(GameObject go, string open = "PopupOpen", string close = "PopupClose")
	{
		Animator anim = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
		Action<bool> show = on =>
		{
			Transform popup = go.transform.FindChild("Popup");
			if (popup != null) popup.gameObject.SetActive(on);
			UIPanel panel = go.GetComponent<UIPanel>();
			if (panel != null) panel.alpha = on ? 1 : 0;
		};
		anim.AddState(open, () => show(true));
		anim.AddState(close, () => show(false));
	}

	public static Animation Clips(GameObject go, params string[] names)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names) a.AddClip(new AnimationClip(n));
		return a;
	}
}
