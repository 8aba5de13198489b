// Stand-in for the Unity engine (Unity 3 API): objects, components and the transform hierarchy,
// only the members that the game calls. Each object's own `active` flag counts, as in Unity 3.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped: AddComponent in this stub never adds the required component, while
		/// Unity adds it along with the script.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class Object
	{
		public virtual string name { get; set; }

		// Nothing is ever destroyed here, so an object is "true" when it exists.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }

		// Copies a GameObject's tree into the scene, its components' fields copied and the references
		// inside the tree pointing at the copies; the copy wakes at once.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			// A copy keeps the original's name, since Clone passes it on unchanged, while Unity
			// appends "(Clone)"; an original that is not a GameObject throws an
			// InvalidCastException here, while Unity copies it.
			var copy = ((GameObject)original).Clone(map);
			foreach (var pair in map)
				if (pair.Value is Component c && !(c is Transform))
					CopyFields((Component)pair.Key, c, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Value is GameObject go && go.activeSelf && Engine.awake)
					go.Wake();
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = f.GetValue(from);
					f.SetValue(to, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
				}
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool activeSelf = true;
		// Prefabs are outside the scene: never drawn, woken or collided.
		internal bool inScene = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value)
					return;
				activeSelf = value;
				if (!inScene || !Engine.awake)
					return;
				if (value)
					Wake();
				else
				{
					foreach (var b in Behaviours())
						b.Call("OnDisable");
					Engine.coroutines.RemoveAll(c => c.owner.gameObject == this);
				}
			}
		}

		// Children first, so that a parent's OnEnable finds its children already active.
		public void SetActiveRecursively(bool state)
		{
			foreach (var child in transform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
			active = state;
		}

		// Stand-in: takes this tree out of the scene, as a prefab.
		public void MakePrefab()
		{
			inScene = false;
			foreach (var child in transform.children)
				child.gameObject.MakePrefab();
		}

		internal void Wake()
		{
			foreach (var b in Behaviours())
			{
				if (!b.awoken)
				{
					b.awoken = true;
					b.Call("Awake");
				}
				if (activeSelf)
					b.Call("OnEnable");
			}
		}

		internal MonoBehaviour[] Behaviours()
		{
			return components.OfType<MonoBehaviour>().ToArray();
		}

		internal GameObject Clone(Dictionary<object, object> map)
		{
			var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			foreach (var c in components)
				if (!(c is Transform))
					map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
			foreach (var child in transform.children)
				child.gameObject.Clone(map).transform.SetParent(copy.transform, false);
			return copy;
		}

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>
		/// A tag no object carries gives an empty array, and a tag is never checked for being
		/// defined, while Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(o => o.inScene && o.activeSelf && o.tag == tag).ToArray();
		}

		public Component AddComponent(Type type)
		{
			var c = Attach((Component)Activator.CreateInstance(type));
			// The serializer fills in the script's public fields of serializable classes.
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && f.FieldType.IsClass && f.FieldType.Assembly != typeof(object).Assembly
					&& f.FieldType.IsDefined(typeof(SerializableAttribute), false))
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			if (c is MonoBehaviour b && inScene && activeSelf && Engine.awake)
			{
				b.awoken = true;
				b.Call("Awake");
				b.Call("OnEnable");
			}
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var b in Behaviours())
				received |= b.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }

		/// <summary>
		/// Components on inactive objects are found too, on this object and below it, while Unity
		/// returns only a component on an active GameObject.
		/// </summary>
		public Component GetComponentInChildren(Type type)
		{
			var found = GetComponent(type);
			foreach (var child in transform.children)
				found = found ?? child.GetComponentInChildren(type);
			return found;
		}

		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
		public Collider collider { get { return gameObject.collider; } }
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }

		public static void print(object message) { Console.WriteLine(message); }

		// Calls the method of that name, as the engine calls messages: with the value when it takes one.
		internal bool Call(string method, object value = null)
		{
			var key = (GetType(), method);
			if (!methods.TryGetValue(key, out var m))
			{
				for (var t = GetType(); m == null && t != null; t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == method && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			if (m == null)
				return false;
			try
			{
				m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent, bool keepWorldPosition)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			if (keepWorldPosition)
			{
				position = p;
				rotation = r;
			}
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Finds a direct child by name, active or not.
		public Transform Find(string name) { return children.Find(c => c.name == name); }

		public void Translate(Vector3 translation) { position += rotation * translation; }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 TransformPoint(Vector3 point) { return position + rotation * point; }
		public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
