// Stand-in for Unity's built-in components: physics, rendering, audio and animation as plain data holders.
// Nothing is simulated, drawn or heard; animation clips may carry an action that the scene registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, angularVelocity;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
		/// <summary>
		/// Adds the force straight to velocity; Unity divides it by mass and applies it over the
		/// physics step.
		/// </summary>
		public void AddForce(float x, float y, float z) { velocity += new Vector3(x, y, z); }
	}

	public class Collider : Component { public bool isTrigger; }

	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider { get; private set; }
		public Transform transform { get { return collider.transform; } }
	}

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }

	public class Material : Object
	{
		public readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTexture(string property, Texture texture) { values[property] = texture; }
		public void SetColor(string property, Color color) { values[property] = color; }
		public void SetTextureOffset(string property, Vector2 offset) { values[property + "_Offset"] = offset; }
		public void SetTextureScale(string property, Vector2 scale) { values[property + "_Scale"] = scale; }
	}

	public class Renderer : Component
	{
		Material _material;
		public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; }
	public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

	public class Camera : Behaviour { public float depth, fieldOfView = 60; }
	public class TextMesh : Component { public string text = ""; }
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public enum AudioRolloffMode { Logarithmic, Linear }
	public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that does not loop; Unity's turns false
		/// when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object
	{
		internal Action action;
		public AnimationClip(string name, Action action = null) { this.name = name; this.action = action; }
	}

	/// <summary>Legacy animation: Play runs the clip's action at once and records the clip's name.</summary>
	public class Animation : Behaviour
	{
		readonly List<AnimationClip> clips = new List<AnimationClip>();
		public AnimationClip clip;
		public string state { get; private set; }
		public void AddClip(AnimationClip clip) { clips.Add(clip); if (this.clip == null) this.clip = clip; }
		public AnimationClip GetClip(string name) { return clips.Find(c => c.name == name); }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationClip c = GetClip(name);
			if (c == null) return false;
			state = name;
			if (c.action != null) c.action();
			return true;
		}
		public void Stop() { state = null; }
	}

	/// <summary>Mecanim animator: Play records the state and runs the action registered for it.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();
		public string state { get; private set; }
		public void AddState(string name, Action action) { actions[name] = action; }
		public void Play(string stateName)
		{
			// An unknown state name is still recorded here; Unity warns and stays in its current
			// state.
			state = stateName;
			if (actions.TryGetValue(stateName, out Action a)) a();
		}
	}
}
