// The host: does Unity's part. Registers the scenes, starts at Splash, runs frames and passes typed commands in.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// With the invariant culture, float.Parse in wait reads 0.5 the same way on every machine,
		// and the printed numbers keep one format.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.RegisterScene("Splash", Scenes.Splash);
		Engine.RegisterScene("Menu", Scenes.Menu);
		Engine.RegisterScene("Game", Scenes.Menu);
		Engine.LoadLevel("Splash");
		string line;
		// Reading stops at the end of input, when Engine.quit is set, or on a quit line.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			// Any exception is printed and the loop goes on; a TargetInvocationException from a
			// reflected call is unwrapped so that the method's own exception is shown.
			try { Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
			catch (Exception e) { Console.WriteLine("[error] " + (e is TargetInvocationException ? e.InnerException : e)); }
		}
		return 0;
	}

	static void Command(string[] w)
	{
		switch (w[0])
		{
			// call, collide, trigger, key and resume each end with one Engine.Frame; pause, show
			// and pref run no frame.
			case "wait": Engine.Run(float.Parse(w[1])); break;
			case "call": Call(w[1], w[2], w.Skip(3).ToArray()); Engine.Frame(); break;
			case "collide": Hit(w[1], w[2], "OnCollisionEnter"); break;
			case "trigger": Hit(w[1], w[2], "OnTriggerEnter"); break;
			// key always presses Escape, whatever words follow it.
			case "key": Input.Press(KeyCode.Escape); Engine.Frame(); break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); break;
			case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Frame(); break;
			case "show": Show(Target(w[1]), 0); break;
			case "pref": Console.WriteLine(w[1] + " = " + UserPrefs.GetString(w[1], "")); break;
			default: Console.WriteLine("[host] unknown command " + w[0]); break;
		}
	}

	/// <summary>An object by its path, or the object of the scene's component of that type.</summary>
	static GameObject Target(string name)
	{
		// A path is tried first; otherwise name must be a type name known to MenuManager's or
		// UILabel's assembly, and the first component of that type found in the scene, active or
		// not, gives the object.
		GameObject go = Build.Find(name);
		if (go != null) return go;
		Type t = typeof(MenuManager).Assembly.GetType(name) ?? typeof(UILabel).Assembly.GetType(name);
		Component c = t == null ? null : Scene(t);
		if (c == null) throw new ArgumentException("no object " + name);
		return c.gameObject;
	}

	static Component Scene(Type t)
	{
		// The roots are copied first; the first match under the first root that has one is
		// returned.
		foreach (GameObject root in Engine.roots.ToArray())
			foreach (Component c in root.GetComponentsInChildren(t, true)) return c;
		return null;
	}

	static void Call(string type, string method, string[] args)
	{
		Component[] cs = Target(type).GetComponents<Component>();
		// A component whose type name equals type is preferred; if type was a path, the first
		// component with a public method of that name is used. For example, call ExitBox Close
		// finds the ExitBox root and its ExitBox component.
		Component target = cs.FirstOrDefault(c => c.GetType().Name == type) ?? cs.First(c => c.GetType().GetMethods().Any(x => x.Name == method));
		// The first public overload with at least as many parameters as there are arguments wins;
		// missing trailing arguments follow the rules below.
		MethodInfo m = target.GetType().GetMethods().First(x => x.Name == method && x.GetParameters().Length >= args.Length);
		ParameterInfo[] ps = m.GetParameters();
		var values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type p = ps[i].ParameterType;
			string a = i < args.Length ? args[i] : null;
			// A missing bool argument counts as true; GameObject and component arguments resolve
			// through Target, enums parse by name, and everything else goes through Convert under
			// the invariant culture.
			if (p == typeof(bool)) values[i] = a == null || bool.Parse(a);
			else if (p == typeof(GameObject)) values[i] = Target(a);
			else if (typeof(Component).IsAssignableFrom(p)) values[i] = Target(a).GetComponent(p);
			else if (p.IsEnum) values[i] = Enum.Parse(p, a);
			else values[i] = Convert.ChangeType(a, p, CultureInfo.InvariantCulture);
		}
		m.Invoke(target, values);
	}

	/// <summary>The physics engine's part: a collision or trigger from a collider with the tag.</summary>
	static void Hit(string path, string tag, string message)
	{
		GameObject go = Target(path);
		// The other party is the first active collider in the scene with the tag; if there is
		// none, a temporary tagged object with a Collider stands in and is destroyed after the
		// message.
		GameObject other = Engine.roots.SelectMany(r => r.GetComponentsInChildren(typeof(Collider), false)).Select(c => c.gameObject).FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		bool temporary = other == null;
		if (temporary)
		{
			other = new GameObject(tag) { tag = tag };
			other.AddComponent<Collider>();
		}
		Collider col = other.GetComponent<Collider>();
		Engine.Send(go, message, message == "OnCollisionEnter" ? new Collision(col) : (object)col);
		if (temporary) UnityEngine.Object.Destroy(other);
		Engine.Frame();
	}

	static void Show(GameObject go, int depth)
	{
		// Each level indents two more spaces; each component adds at most one detail, from the
		// first branch it matches, and children are printed whether active or not.
		var s = new StringBuilder(new string(' ', depth * 2) + go.name);
		if (!go.activeSelf) s.Append(" [off]");
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel l) s.Append(" label=\"" + l.text?.Replace("\n", "\\n") + "\"");
			else if (c is TextMesh tm) s.Append(" text=\"" + tm.text + "\"");
			else if (c is UISprite sp) s.Append(" sprite=" + sp.spriteName);
			else if (c is UIToggle tg) s.Append(" toggle=" + tg.value);
			else if (c is UIPanel p) s.Append(" alpha=" + p.alpha);
			else if (c is AnimatedAlpha aa) s.Append(" alpha=" + aa.alpha);
			else if (c is UITexture tx && tx.mainTexture != null) s.Append(" texture=" + tx.mainTexture.name);
			else if (c is Animator an && an.state != null) s.Append(" anim=" + an.state);
			else if (c is UIButton b && !b.isEnabled) s.Append(" disabled");
			else if (c is Renderer r && r.material.values.TryGetValue("_MainTex", out object t)) s.Append(" texture=" + ((Texture)t).name);
			else if (c is AudioSource au && au.isPlaying) s.Append(" playing");
		}
		Console.WriteLine(s);
		for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1);
	}
}
