// Stands in for the Unity engine's rendering, particle, physics-component and audio types. There is
// no renderer, solver or sound output: each keeps the plain state the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public int depth { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Sprite : Object
	{
		Sprite() { }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		Shader() { }
		/// <summary>Every name is found: there are no shader programs to miss.</summary>
		public static Shader Find(string name)
		{
			if (!shaders.TryGetValue(name, out Shader shader)) shaders[name] = shader = new Shader { name = name };
			return shader;
		}
	}

	/// <summary>A shader with its named properties.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Shader shader { get; set; }
		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color value) { properties[name] = value; }
		/// <summary>An unset colour is white.</summary>
		public Color GetColor(string name) { return properties.TryGetValue(name, out object v) ? (Color)v : Color.white; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public Vector4 GetVector(string name) { return properties.TryGetValue(name, out object v) ? (Vector4)v : Vector4.zero; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return properties.TryGetValue(name, out object v) ? (float)v : 0; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? (Texture)v : null; }

		internal override Object Copy() { return new Material(this); }
	}

	public static class Graphics
	{
		/// <summary>Nothing is drawn, so nothing is copied.</summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		/// <summary>Null renders to the screen.</summary>
		public RenderTexture targetTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material m_Material;
		[System.NonSerialized] bool m_Instanced;

		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Instanced = false; } }
		/// <summary>The renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!m_Instanced) m_Material = m_Material != null ? new Material(m_Material) : new Material(Shader.Find("Standard"));
				m_Instanced = true;
				return m_Material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	/// <summary>A collider without a solver: only switched on and off.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshCollider : Collider { }

	public class Collision { }

	public class Animator : Behaviour { }

	/// <summary>
	/// A particle system without particles: Play starts its clock, and once main.duration of
	/// game time has run the frame loop stops it and sends OnParticleSystemStopped.
	/// </summary>
	public sealed class ParticleSystem : Component
	{
		float m_Duration = 5;
		MinMaxGradient m_StartColor = Color.white;
		MinMaxCurve m_GravityModifier;
		[System.NonSerialized] bool m_Playing;
		[System.NonSerialized] internal float m_Time;

		public MainModule main { get { return new MainModule(this); } }
		public bool isPlaying { get { return m_Playing; } }
		public void Play()
		{
			if (!m_Playing) m_Time = 0;
			m_Playing = true;
		}
		public void Stop() { m_Playing = false; }

		/// <summary>A view of the system's settings: setting through a copy changes the system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule(ParticleSystem system) { this.system = system; }
			public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
			public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
			public MinMaxCurve gravityModifier { get { return system.m_GravityModifier; } set { system.m_GravityModifier = value; } }
		}
		public struct MinMaxCurve
		{
			public float constant, constantMin, constantMax;
			public MinMaxCurve(float constant) { this.constant = constant; constantMin = constantMax = 0; }
			public MinMaxCurve(float min, float max) { constant = 0; constantMin = min; constantMax = max; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MinMaxGradient
		{
			public Color color, colorMin, colorMax;
			public MinMaxGradient(Color color) { this.color = color; colorMin = colorMax = default(Color); }
			public MinMaxGradient(Color min, Color max) { color = default(Color); colorMin = min; colorMax = max; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	/// <summary>A sound player without output: it keeps its clip, volume, pitch, loop and playing state.</summary>
	public class AudioSource : Behaviour
	{
		[System.NonSerialized] bool m_Paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		[field: System.NonSerialized] public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; m_Paused = false; }
		public void Stop() { isPlaying = m_Paused = false; }
		/// <summary>A source already paused stays paused.</summary>
		public void Pause()
		{
			m_Paused |= isPlaying;
			isPlaying = false;
		}
		public void UnPause()
		{
			isPlaying |= m_Paused;
			m_Paused = false;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
