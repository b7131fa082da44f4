// Stand-in for the Unity engine, which can't be had here: just the members the water scripts,
// their host and tests call. Nothing is drawn; values the scripts read back are kept for real.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		float destroyedAt = float.MaxValue;

		public static implicit operator bool(Object obj) => obj is not null && Time.time < obj.destroyedAt;

		public static Transform Instantiate(Transform original, Vector3 position, Quaternion rotation)
		{
			// Only a bare object named after the original plus "(Clone)" is made here; Unity's
			// Instantiate also copies the original's components.
			Transform clone = new GameObject(original.name + "(Clone)").transform;
			clone.position = position;
			clone.rotation = rotation;
			return clone;
		}

		public static void Destroy(Object obj, float t) => obj.destroyedAt = Time.time + t;

		public static T[] FindObjectsOfType<T>() where T : Object =>
			GameObject.scene.Where(g => g && g.activeSelf).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new();
		internal readonly List<Component> components = new();
		public Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			scene.Add(this);
			transform = AddComponent<Transform>();
		}

		public void SetActive(bool value) => activeSelf = value;
		public void SetActiveRecursively(bool state) => SetActive(state);

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this, name = name };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// If no behaviour has the method, nothing happens; Unity by default logs an error for a
		/// message that has no receiver.
		/// </summary>
		public void SendMessage(string methodName)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
				behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component { }

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	public class Renderer : Component
	{
		public Material material = new();
		public bool enabled = true;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new();
		readonly Dictionary<string, Vector2> scales = new();
		public Texture2D mainTexture;
		public Color color = new Color(1, 1, 1, 1);

		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
		public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
		public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
		public Vector2 GetTextureScale(string name) => scales.GetValueOrDefault(name, new Vector2(1, 1));
	}

	public class Texture2D : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh = new();
	}

	public class Mesh : Object
	{
		Vector3[] stored = [];
		public Vector3[] vertices { get => (Vector3[])stored.Clone(); set => stored = (Vector3[])value.Clone(); }
		/// <summary>
		/// Does nothing in this stub; Unity recomputes the mesh normals from its triangles.
		/// </summary>
		public void RecalculateNormals() { }
	}

	public class ParticleEmitter : Component
	{
		Particle[] alive = [];
		public float maxEnergy;
		// A particle written back with no energy left is gone, as in the engine.
		public Particle[] particles { get => (Particle[])alive.Clone(); set => alive = value.Where(p => p.energy > 0).ToArray(); }
		public int particleCount => alive.Length;
	}

	public struct Particle
	{
		public Vector3 position;
		public float energy;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Time
	{
		/// <summary>
		/// Settable here so that the host and the tests can move the clock; in Unity, Time.time is
		/// read-only.
		/// </summary>
		public static float time;
	}

	public static class Input
	{
		/// <summary>
		/// Set by the host or the tests here; in Unity this property is read-only and follows real
		/// input.
		/// </summary>
		public static bool anyKeyDown;
	}

	public static class QualitySettings
	{
		static int level;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class Random
	{
		public static float Range(float min, float max) => min + (float)global::System.Random.Shared.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static float Sin(float f) => MathF.Sin(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		// 2-D gradient noise: a hashed unit gradient at each lattice corner, blended by a quintic fade.
		public static float PerlinNoise(float x, float y)
		{
			int ix = (int)MathF.Floor(x), iy = (int)MathF.Floor(y);
			float fx = x - ix, fy = y - iy, u = Fade(fx), v = Fade(fy);
			float bottom = Lerp(Corner(ix, iy, fx, fy), Corner(ix + 1, iy, fx - 1, fy), u);
			float top = Lerp(Corner(ix, iy + 1, fx, fy - 1), Corner(ix + 1, iy + 1, fx - 1, fy - 1), u);
			return 0.5f + 0.7071f * Lerp(bottom, top, v);
		}

		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

		static float Corner(int ix, int iy, float dx, float dy)
		{
			uint h = unchecked((uint)(ix * 374761393 + iy * 668265263));
			h = unchecked((h ^ (h >> 13)) * 1274126177);
			float angle = (h ^ (h >> 16)) % 3600 * MathF.PI / 1800;
			return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
		}
	}
}
