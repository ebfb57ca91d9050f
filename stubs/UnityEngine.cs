// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that this project
// calls, doing their work plainly, plus Engine, the host's frame step. Rotation is a yaw about y
// only, the ground is a flat plane at y = 0 on the Default layer, and clips and sounds are blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => (this is Component c ? c.gameObject.name : name) + " (" + GetType().FullName + ")";

		// Only GameObjects are instantiated here: the copy takes the name, tag and layer.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject;
			// No component but the Transform is on the copy, whereas Unity's Instantiate clones
			// every component and child of the original.
			GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		/// <summary>
		/// Marks the object dead at once, so it compares equal to null in the same frame, whereas
		/// Unity destroys it only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
			if (obj is GameObject gameObject)
			{
				gameObject.components.ForEach(c => c.destroyed = true);
			}
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public GameObject gameObject => this;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public static GameObject Find(string name) => scene.Find(g => g && g.name == name);
		/// <summary>
		/// An undefined tag simply finds nothing in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => scene.Find(g => g && g.tag == tag);

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		// Calls every method of that name, with no parameter or one that takes the value, on every
		// component of the object.
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParameterInfo[] parameters = method.GetParameters();
					if (method.Name != methodName || parameters.Length > 1 || (parameters.Length == 1 && !parameters[0].ParameterType.IsInstanceOfType(value)))
					{
						continue;
					}
					method.Invoke(component, parameters.Length == 0 ? null : new[] { value });
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		public bool enabled = true;
		internal bool started;
		internal readonly List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

		// Runs to the first yield at once; Engine.Frame resumes it when its wait is over.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				// A routine yielding null is due at the current time, so if started during Update
				// it resumes in that same frame's coroutine pass, whereas Unity resumes it next
				// frame.
				routines.Add((routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
			}
		}

		internal void Call(string methodName) =>
			GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)?.Invoke(this, null);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Not a Unity type: the host's hooks into this stand-in.</summary>
	public static class Engine
	{
		public static void Clear()
		{
			GameObject.scene.Clear();
			Time.time = 0;
		}

		/// <summary>One frame: physics, Start then Update, due coroutines, then animations.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Component[] components = GameObject.scene.Where(g => g).SelectMany(g => g.components).ToArray();
			foreach (Rigidbody body in components.OfType<Rigidbody>().Where(b => !b.isKinematic))
			{
				Vector3 from = body.transform.position;
				body.velocity += Vector3.down * 9.81f * deltaTime;
				body.transform.position += body.velocity * deltaTime;
				if (from.y >= 0 && body.transform.position.y < 0)
				{
					body.transform.position = new Vector3(body.transform.position.x, 0, body.transform.position.z);
					body.velocity = Vector3.zero;
				}
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>())
			{
				if (!behaviour.enabled || !behaviour)
				{
					continue;
				}
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start");
				}
				if (behaviour.enabled && behaviour)
				{
					behaviour.Call("Update");
				}
			}
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => b))
			{
				foreach (var due in behaviour.routines.Where(r => r.wake <= Time.time).ToArray())
				{
					behaviour.routines.Remove(due);
					behaviour.StartCoroutine(due.routine);
				}
			}
			foreach (Animation animation in components.OfType<Animation>().Where(a => a))
			{
				animation.Advance(deltaTime);
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		/// <summary>
		/// Exact comparison, unlike Unity's Vector3 ==, which treats nearly equal vectors as equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object obj) => obj is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>A turn about y only, in degrees.</summary>
	public struct Quaternion
	{
		internal float yaw;
		public static Quaternion identity => new Quaternion();
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 right => TransformDirection(Vector3.right);
		public Vector3 up => TransformDirection(Vector3.up);

		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation.yaw += yAngle;

		public Vector3 TransformDirection(Vector3 direction) => Turn(direction, rotation.yaw);
		public Vector3 InverseTransformPoint(Vector3 point) => Turn(point - position, -rotation.yaw);

		static Vector3 Turn(Vector3 v, float yaw)
		{
			float sin = (float)Math.Sin(yaw * Mathf.Deg2Rad), cos = (float)Math.Cos(yaw * Mathf.Deg2Rad);
			return new Vector3(v.x * cos + v.z * sin, v.y, v.z * cos - v.x * sin);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		internal Vector3 velocity;

		/// <summary>
		/// Moves at once, whereas Unity applies MovePosition at the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;

		// A force over one 0.02 s physics step on a body of mass 1.
		public void AddForce(Vector3 force) => velocity += force * 0.02f;
	}

	public static class Physics
	{
		// Only the ground plane at y = 0, on the Default layer, is there to hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
			(layerMask & 1 << LayerMask.NameToLayer("Default")) != 0 && direction.y < 0 && origin.y >= 0
			&& origin.y / -direction.normalized.y <= maxDistance;
	}

	public struct LayerMask
	{
		int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
		/// <summary>
		/// Ragdoll's index is fixed at 8 here; in Unity a user layer's index comes from the
		/// project's settings.
		/// </summary>
		public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "Ragdoll" ? 8 : -1;
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public float length, time, speed = 1;
		public WrapMode wrapMode;
		internal bool playing;
	}

	public class Animation : Component
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;

		public AnimationState this[string name] => states.TryGetValue(name, out AnimationState state) ? state : null;
		public void AddClip(AnimationClip clip, string newName) => states[newName] = new AnimationState { length = clip.length };
		public bool IsPlaying(string name) => states[name].playing;

		// Stops the other clips at once and starts this one from the beginning unless it plays.
		public void CrossFade(string animation)
		{
			AnimationState state = states[animation];
			foreach (AnimationState other in states.Values.Where(s => s != state))
			{
				other.playing = false;
			}
			if (!state.playing)
			{
				state.time = 0;
				state.playing = true;
			}
		}

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState state in states.Values.Where(s => s.playing))
			{
				state.time += deltaTime * state.speed;
				if (state.time < state.length || state.wrapMode == WrapMode.ClampForever)
				{
					continue;
				}
				if (state.wrapMode == WrapMode.Loop)
				{
					state.time %= state.length;
				}
				else
				{
					state.time = 0;
					state.playing = false;
				}
			}
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// The flag stays true until Stop, since nothing here ends a clip; in Unity a sound that
		/// does not loop stops by itself at its end.
		/// </summary>
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = 0.01745329f;
		public static float Abs(float f) => Math.Abs(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
		public static float Clamp01(float value) => Clamp(value, 0, 1);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		/// <summary>
		/// Seeds System.Random, so a seed gives other numbers than in Unity; only repeatability
		/// within these runs holds.
		/// </summary>
		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}
