// Stand-in for Unity's engine: the player loop the start steps one frame at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Object> pendingDestroy = new List<Object>();
		static readonly HashSet<string> reported = new HashSet<string>();

		public static void Step()
		{
			Time.Advance();
			RunStarts();
			// FixedUpdate runs once per step whenever timeScale is above zero, whatever
			// fixedDeltaTime is; Unity runs it as many times as fixed steps fit into the elapsed
			// frame time.
			if (Time.timeScale > 0)
			{
				Send("FixedUpdate");
				Resume(w => w is WaitForFixedUpdate);
			}
			Send("Update");
			Resume(w => !(w is WaitForFixedUpdate || w is WaitForEndOfFrame));
			Send("LateUpdate");
			Resume(w => w is WaitForEndOfFrame);
			coroutines.RemoveAll(c => c.done);
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			behaviours.RemoveAll(b => b.destroyed);
			// Trigger messages come after LateUpdate and destruction here; Unity sends them in the
			// fixed-update physics stage.
			if (Time.timeScale > 0) Physics.Step();
			Input.EndFrame();
		}

		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); pendingDestroy.Clear();
			Time.Reset(); Input.Reset(); Random.Reset(); Physics.Reset();
			AudioListener.volume = 1; AudioListener.pause = false;
		}

		public static void SetFocus(bool focus)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.Live) { b.Message("OnApplicationFocus", focus); b.Message("OnApplicationPause", !focus); }
		}

		static void RunStarts()
		{
			for (bool any = true; any;)
			{
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (!b.started && b.Live) { b.started = any = true; b.Message("Start"); }
			}
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && b.Live) b.Message(message);
		}

		static void Resume(Func<object, bool> phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !c.owner || !phase(c.wait)) continue;
				if (c.wait is WaitForSeconds && Time.time < c.resumeAt) continue;
				if (c.wait is Coroutine inner && !inner.done) continue;
				c.Advance();
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				foreach (Transform ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
				foreach (Component c in g.components.ToArray()) Kill(c);
				g.destroyed = true;
				g.transform.parentT?.children.Remove(g.transform);
				objects.Remove(g);
			}
			else if (!(o is Transform)) Kill((Component)o);
		}
		static void Kill(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour b)
			{
				if (b.onEnabled) { b.onEnabled = false; b.Message("OnDisable"); }
				b.StopAllCoroutines();
				if (b.awoken) b.Message("OnDestroy");
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException ex) { Report(ex.InnerException); return null; }
		}
		internal static void Report(Exception ex)
		{
			string s = ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace;
			if (reported.Add(s)) Console.Error.WriteLine(s);
		}
	}
}
