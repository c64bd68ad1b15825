// Stand-in for Unity's engine: Object, Component, Behaviour, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objName = "";
		public virtual string name { get => objName; set => objName = value; }
		/// <summary>
		/// This is a runtime hash code, not Unity's instance ID, so two live objects are not
		/// guaranteed different values.
		/// </summary>
		public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => (!a || !b) ? !a && !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && !this;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o) { if (o) Player.pendingDestroy.Add(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject or a Component can be cloned here, since any other Object fails
			// this cast; Unity's Instantiate also copies assets such as ScriptableObjects.
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map) CopyFields(kv.Key, kv.Value, map);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SyncTree();
			return map[original];
		}
		public static Object Instantiate(Object original)
		{
			Transform t = original is GameObject g ? g.transform : ((Component)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name) { activeSelfF = src.activeSelfF };
			map[src] = dst;
			map[src.transform] = dst.transform;
			if (parent != null) { dst.transform.parentT = parent; parent.children.Add(dst.transform); }
			foreach (Component c in src.components)
				if (c != src.transform) map[c] = dst.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform ch in src.transform.children) CloneTree(ch.gameObject, dst.transform, map);
			return dst;
		}

		static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly;
		static bool Serialized(Type t) => t.IsArray ? Serialized(t.GetElementType())
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serialized(t.GetGenericArguments()[0])
			: t.IsPrimitive || t.IsEnum || t == typeof(string) || Engine(t) || typeof(Object).IsAssignableFrom(t)
				|| (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly;
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (Engine(t) || !f.IsInitOnly && Serialized(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))))
						f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: case string _: return v;
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case Array a:
					var na = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CopyValue(e, map));
					return nl;
				case IDictionary d:
					var nd = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry e in d) nd[e.Key] = CopyValue(e.Value, map);
					return nd;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (t.Attributes & TypeAttributes.Serializable) == 0 || t.Assembly == typeof(object).Assembly) return v;
			object c = RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, map);
			return c;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		public bool CompareTag(string t) => go.CompareTag(t);
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessage(m, v, o);
		public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(m, v, o);
	}

	public class Behaviour : Component
	{
		bool en = true;
		public bool enabled { get => en; set { if (en == value) return; en = value; Sync(); } }
		internal virtual void Sync() { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
