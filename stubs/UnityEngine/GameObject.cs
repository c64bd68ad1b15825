// Stand-in for Unity's engine: GameObject (components, activation, Find, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] Transform tr;
		internal bool activeSelfF = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			tr = (Transform)Attach(new Transform());
			Player.objects.Add(this);
		}
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types) : this(name) { foreach (Type t in types) AddComponent(t); }

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfF;
		public bool activeInHierarchy => activeSelfF && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (activeSelfF == value) return;
			activeSelfF = value;
			SyncTree();
		}
		internal void SyncTree()
		{
			foreach (Component c in components.ToArray()) if (c is Behaviour b) b.Sync();
			foreach (Transform ch in tr.children.ToArray()) ch.go.SyncTree();
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour m) Player.behaviours.Add(m);
			return c;
		}
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var c = Attach((Component)Activator.CreateInstance(t, true));
			if (c is Behaviour b) b.Sync();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			list.AddRange(components.OfType<T>());
			foreach (Transform ch in tr.children) ch.go.Collect(list, inactive);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT)
				if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T c) return c;
			return default;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject g in Player.objects.ToArray())
				if (g.activeInHierarchy && g.name == path[path.Length - 1])
				{
					Transform t = g.tr;
					int i = path.Length - 2;
					for (; i >= 0 && t.parentT != null && t.parentT.name == path[i]; i--) t = t.parentT;
					if (i < 0 && (!name.StartsWith("/") || t.parentT == null)) return g;
				}
			return null;
		}

		public void SendMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b) found |= b.Message(m, v);
			if (!found && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
		}
		/// <summary>
		/// The options are never checked here, so nothing is logged when no object in the tree
		/// receives the message, unlike Unity with RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b) b.Message(m, v);
			foreach (Transform ch in tr.children.ToArray()) ch.go.BroadcastMessage(m, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}
