// Stand-in for Unity's engine: MonoBehaviour (messages by reflection, coroutines) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal bool Live => awoken && !destroyed && enabled && go.activeInHierarchy;
		internal override void Sync()
		{
			if (destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !awoken) { awoken = true; Message("Awake"); }
			if (destroyed) return;
			active = go.activeInHierarchy;
			if (active && enabled && !onEnabled) { onEnabled = true; Message("OnEnable"); }
			else if ((!active || !enabled) && onEnabled) { onEnabled = false; Message("OnDisable"); }
			if (!go.activeInHierarchy) StopAllCoroutines();
		}

		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}
		internal bool Message(string name, object arg = null)
		{
			MethodInfo m = Method(GetType(), name);
			if (m == null) return false;
			object r = Player.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			if (r is IEnumerator e && go.activeInHierarchy) StartCoroutine(e);
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Method(GetType(), methodName);
			// A method name with no matching method leaves m null and throws here, while Unity
			// logs an error and returns null.
			return Start((IEnumerator)Player.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine Start(IEnumerator routine, string name)
		{
			if (routine == null) return null;
			// The warning shows the method name, which is empty for the IEnumerator overload;
			// Unity's warning names the game object instead.
			if (!go.activeInHierarchy) { Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			var c = new Coroutine { owner = this, root = routine, name = name };
			c.stack.Push(routine);
			Player.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) => Stop(c => c.root == routine);
		public void StopCoroutine(string methodName) => Stop(c => c.name == methodName);
		public void StopCoroutine(Coroutine routine) => Stop(c => c == routine);
		public void StopAllCoroutines() => Stop(c => true);
		void Stop(Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in Player.coroutines) if (c.owner == this && !c.done && which(c)) c.done = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal bool done;

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Player.Report(ex); done = true; return; }
				if (done) return;
				if (!more) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
				wait = top.Current;
				if (wait is IEnumerator e) { stack.Push(e); continue; }
				if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}
	}
}
