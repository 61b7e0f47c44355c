// Plain stand-in of the Unity engine: Object, GameObject, Component and MonoBehaviour, called members only.
// It has no renderer, physics solver or audio; Host runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null and reads as false, as in the engine.
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Copies a GameObject with its children and components; the copy is active.
		public static Object Instantiate(Object original)
		{
			GameObject copy = ((GameObject)original).Clone(null);
			copy.name = original.name + "(Clone)";
			copy.activeSelf = true;
			Host.Activate(copy);
			return copy;
		}

		public static void Destroy(Object obj)
		{
			if (obj) obj.DestroyNow();
		}

		internal virtual void DestroyNow() { destroyed = true; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Host.objects.Add(this);
		}

		public string tag { get; set; } = "Untagged";
		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		internal bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public bool CompareTag(string value) { return tag == value; }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>()
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// The components that RequireComponent names are added first.
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
			Component component = Attach((Component)Activator.CreateInstance(type, true));
			if (activeInHierarchy) Host.Enable(component);
			return component;
		}

		Component Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// Components added while inactive get Awake and OnEnable here; deactivating calls OnDisable.
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) Host.Activate(this);
			else Host.Deactivate(this);
		}

		// Finds an active object by name, or by a "Parent/Child" path.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Host.objects.FirstOrDefault(o => o.activeInHierarchy && Matches(o.transform, path, path.Length - 1));
		}

		static bool Matches(Transform t, string[] path, int i)
		{
			if (t == null || t.name != path[i]) return false;
			return i == 0 || Matches(t.parent, path, i - 1);
		}

		// How the host hands a component a message such as OnTriggerEnter: there is no contact detection.
		public void SendMessage(string methodName, object value)
		{
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
				if (behaviour.hostEnabled) Host.Send(behaviour, methodName, value);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.CopyFrom(transform);
			foreach (Component component in components.Skip(1))
				copy.Attach(component.Copy());
			foreach (Transform child in transform) child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal override void DestroyNow()
		{
			transform.parent = null;
			foreach (Transform child in transform) child.gameObject.DestroyNow();
			foreach (Component component in components.ToList()) component.DestroyNow();
			Host.objects.Remove(this);
			destroyed = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		internal virtual Component Copy() { return (Component)MemberwiseClone(); }

		internal override void DestroyNow()
		{
			gameObject.components.Remove(this);
			destroyed = true;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool hostAwoken;
		internal bool hostEnabled;
		internal bool hostStarted;

		public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }

		public void StartCoroutine(string methodName)
		{
			Host.StartCoroutine(this, (IEnumerator)Host.FindMessage(GetType(), methodName).Invoke(this, null));
		}

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.hostAwoken = copy.hostEnabled = copy.hostStarted = false;
			return copy;
		}

		internal override void DestroyNow()
		{
			if (hostEnabled) Host.Send(this, "OnDisable");
			hostEnabled = false;
			if (hostAwoken) Host.Send(this, "OnDestroy");
			base.DestroyNow();
		}
	}
}
