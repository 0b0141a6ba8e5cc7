// Stands in for the game's engine parts (Unity, NGUI, pathfinding, networking): a plain
// stand-in, not a rebuild. Plain fields hold the state; a body is the plain effect or empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public void Normalize()
		{
			float length = magnitude;
			if (length > 0f) this = this * (1f / length);
		}

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	/// <summary>
	/// A rotation about the vertical axis only, which is all the game's callers turn by.
	/// </summary>
	public struct Quaternion
	{
		public float yaw;

		public static Quaternion identity => new Quaternion();
		public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { yaw = angle * axis.y };
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion { yaw = a.yaw + (b.yaw - a.yaw) * t };

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			double r = q.yaw * Math.PI / 180.0;
			return new Vector3((float)(v.x * Math.Cos(r) + v.z * Math.Sin(r)), v.y, (float)(v.z * Math.Cos(r) - v.x * Math.Sin(r)));
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color green => new Color(0f, 1f, 0f);
	}

	public enum ForceMode { Force, Impulse }

	public enum KeyCode { None, Equals }

	public static class Mathf
	{
		public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Clamp01((value - a) / (b - a));
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static int RoundToInt(float value) => (int)Math.Round(value);
	}

	/// <summary>
	/// The frame clock; the host sets it.
	/// </summary>
	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();
		public static float value => (float)generator.NextDouble();
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	/// <summary>
	/// The keys released this frame.
	/// </summary>
	public static class Input
	{
		public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
		public static bool GetKeyUp(KeyCode key) => KeysUp.Contains(key);
	}

	public class Object
	{
		public string name = "";

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => original;

		public static void Destroy(Object target)
		{
			if (target is GameObject gameObject) gameObject.SetActive(false);
		}
	}

	public class GameObject : Object
	{
		public bool activeSelf = true;
		public readonly List<Component> Components = new List<Component>();
		public readonly List<GameObject> Children = new List<GameObject>();
		public readonly Transform transform;

		public GameObject(string name = "")
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.Attach(this);
			return component;
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponent(Type type) => Components.Find(type.IsInstanceOfType);

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in Components)
				if (component is T match) found.Add(match);
			foreach (GameObject child in Children)
				found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	/// <summary>
	/// A component made with new sits on a game object of its own, made when first asked for.
	/// </summary>
	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject
		{
			get
			{
				if (owner == null) Attach(new GameObject());
				return owner;
			}
		}

		public Transform transform => gameObject.transform;

		internal void Attach(GameObject gameObject)
		{
			owner = gameObject;
			gameObject.Components.Add(this);
		}

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localPosition;
		public Vector3 forward = Vector3.forward;
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the coroutine through at once; a wait moves the clock on.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext())
				if (routine.Current is WaitForSeconds wait) Time.time += wait.Seconds;
		}
	}

	public class WaitForSeconds
	{
		public readonly float Seconds;

		public WaitForSeconds(float seconds)
		{
			Seconds = seconds;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 Force;
		public Vector3 Torque;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Force = Force + force;
		}

		public void AddRelativeTorque(Vector3 torque)
		{
			Torque = Torque + torque;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class Camera : Behaviour { }
}

namespace UnityEngine.Audio
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class AudioMixer { }
}

namespace UnityEngine.Networking
{
	public class NetworkConnection { }

	public static class NetworkServer
	{
		public static bool active;
		public static readonly List<NetworkConnection> connections = new List<NetworkConnection>();
	}
}

namespace Pathfinding
{
	public delegate void OnPathDelegate(Path path);

	public class Path { }

	public class ABPath : Path
	{
		public UnityEngine.Vector3 startPoint;
		public UnityEngine.Vector3 endPoint;

		public static ABPath Construct(UnityEngine.Vector3 start, UnityEngine.Vector3 end, OnPathDelegate callback = null)
		{
			return new ABPath { startPoint = start, endPoint = end };
		}
	}

	public class FleePath : ABPath
	{
		/// <summary>
		/// Ends somewhere away from the point to avoid, at a distance and angle that differ from
		/// call to call.
		/// </summary>
		public static FleePath Construct(UnityEngine.Vector3 start, UnityEngine.Vector3 avoid, int searchLength, OnPathDelegate callback = null)
		{
			UnityEngine.Vector3 away = start - avoid;
			away.y = 0f;
			away.Normalize();
			UnityEngine.Quaternion turn = UnityEngine.Quaternion.AngleAxis(UnityEngine.Random.Range(-60f, 60f), UnityEngine.Vector3.up);
			return new FleePath { startPoint = start, endPoint = start + turn * away * UnityEngine.Random.Range(5f, 30f) };
		}
	}
}

namespace Pathfinding.Nodes
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class GraphNode { }
}

namespace Cinemachine
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class CinemachineBrain { }
}

namespace Cinemachine.PostFX
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class CinemachinePostProcessing { }
}

namespace DG.Tweening
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class Tween { }
}

namespace DG.Tweening.Core
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class TweenerCore { }
}

namespace DG.Tweening.Core.Easing
{
	/// <summary>
	/// Marker: the mod uses no type of this namespace.
	/// </summary>
	public class EaseManager { }
}

/// <summary>
/// NGUI's widgets.
/// </summary>
public class UIWidget : UnityEngine.MonoBehaviour
{
	public float alpha = 1f;
	public int width;
	public UnityEngine.Color color;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIButton : UnityEngine.MonoBehaviour { }
