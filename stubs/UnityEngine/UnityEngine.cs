// A plain stand-in for Unity's engine, which is not on these machines: only the members that the
// game's scripts and the host's part in example/ call, doing that work in plain C#. Not Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

		// As Unity does: a new GameObject for the root and each child, each component copied with
		// its arrays and [Serializable] objects; references to other Objects stay as they are. A null
		// original throws, as in Unity.
		public static Object Instantiate(Object original)
		{
			if (original == null)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject obj = copy((GameObject)original, null);
			obj.name = original.name + "(Clone)";
			return obj;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject obj = (GameObject)Instantiate(original);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			return obj;
		}

		static GameObject copy(GameObject src, Transform parent)
		{
			GameObject obj = new GameObject(src.name);
			obj.layer = src.layer;
			obj.transform.position = src.transform.position;
			obj.transform.rotation = src.transform.rotation;
			obj.transform.localScale = src.transform.localScale;
			obj.transform.parent = parent;
			foreach (Component c in src.components.Skip(1))
			{
				Component c2 = (Component)copy(c, true);
				c2.gameObject = obj;
				obj.components.Add(c2);
			}
			foreach (Transform child in src.transform.children)
			{
				copy(child.gameObject, obj.transform);
			}
			return obj;
		}

		static object copy(object v, bool component)
		{
			if (v is object[] list)
			{
				list = (object[])list.Clone();
				for (int i = 0; i < list.Length; i++)
				{
					list[i] = copy(list[i], false);
				}
				return list;
			}
			if (v is Array array)
			{
				return array.Clone();
			}
			if (!component && (v == null || !serialized(v.GetType())))
			{
				return v;
			}
			object c = clone.Invoke(v, null);
			for (Type t = c.GetType(); t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					f.SetValue(c, copy(f.GetValue(c), false));
				}
			}
			return c;
		}

		// A class that Unity's serializer holds by value: [Serializable], and not an Object or a string.
		internal static bool serialized(Type t)
		{
			return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}
	}

	public class GameObject : Object
	{
		// Every GameObject made; the host takes prefab assets out, as they are not in the scene.
		public static readonly List<GameObject> scene = new List<GameObject>();

		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			scene.Add(this);
		}

		public static GameObject Find(string name)
		{
			return scene.Find(o => o.name == name);
		}

		public Component GetComponent(string type)
		{
			return components.Find(c => c.GetType().Name == type);
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// The root's components first, then each child's in turn.
		public T[] GetComponentsInChildren<T>()
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		// As Unity's serializer leaves a new component: [Serializable] class fields hold a new
		// instance, and arrays an empty one.
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			foreach (FieldInfo f in typeof(T).GetFields())
			{
				if (f.FieldType.IsArray)
				{
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				}
				else if (serialized(f.FieldType))
				{
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
			components.Add(c);
			return c;
		}

		public void SendMessage(string method)
		{
			foreach (Component c in components.ToArray())
			{
				c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes)?.Invoke(c, null);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
	}

	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component
	{
		Vector3 pos;
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Children move with their parent.
		public Vector3 position
		{
			get { return pos; }
			set
			{
				foreach (Transform child in children)
				{
					child.position += value - pos;
				}
				pos = value;
			}
		}

		public Transform parent
		{
			get { return up; }
			set
			{
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
			}
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			rotation = relativeTo == Space.World ? Quaternion.Euler(eulers) * rotation : rotation * Quaternion.Euler(eulers);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		// Degrees, turned about z, then x, then y, as Unity orders them.
		public static Quaternion Euler(Vector3 e)
		{
			Vector3 h = e * (MathF.PI / 360);
			return new Quaternion(0, MathF.Sin(h.y), 0, MathF.Cos(h.y)) * new Quaternion(MathF.Sin(h.x), 0, 0, MathF.Cos(h.x)) * new Quaternion(0, 0, MathF.Sin(h.z), MathF.Cos(h.z));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class GUI
	{
		// The point of a click that the host posts for one round of OnGUI, or null.
		public static Vector3? click;

		public static bool Button(Rect position, string text)
		{
			return click is Vector3 p && p.x >= position.x && p.x < position.x + position.width && p.y >= position.y && p.y < position.y + position.height;
		}
	}

	public static class Resources
	{
		// What the host has registered under each path.
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			assets.TryGetValue(path, out Object asset);
			return asset;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
	}

	public static class Time
	{
		public static float deltaTime;
	}
}
