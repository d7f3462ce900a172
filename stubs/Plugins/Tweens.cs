// Stand-in for the third-party LeanTween (classic Hashtable API) and CameraFade scripts: values move
// over game time, callbacks are called by name (like SendMessage) or as delegates. Nothing is drawn.
// Both run on one hidden runner object kept across scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only these ease types exist here; LeanTween's own enum also has cubic, sine, bounce, back,
/// elastic and other curves, so code that names them will not build against this stub.
/// </summary>
public enum LeanTweenType { notUsed, linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc }

/// <summary>The hidden, kept object whose Update drives tweens and fades.</summary>
public class PluginRunner : MonoBehaviour
{
	internal sealed class Job { public GameObject owner; public Func<bool> step; public bool cancelled; }
	internal readonly List<Job> jobs = new List<Job>();
	static PluginRunner runner;

	internal static void Add(GameObject owner, Func<bool> step)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("PluginRunner");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginRunner>();
		}
		runner.jobs.Add(new Job { owner = owner, step = step });
	}

	internal static void Cancel(GameObject owner)
	{
		if (runner == null) return;
		foreach (Job j in runner.jobs) if (ReferenceEquals(j.owner, owner)) j.cancelled = true;
		runner.jobs.RemoveAll(j => j.cancelled);
	}

	void Update()
	{
		foreach (Job j in jobs.ToArray())
		{
			if (j.cancelled) continue;
			bool done;
			try { done = j.step(); }
			catch (Exception e) { Debug.LogException(e); done = true; }
			if (done) { j.cancelled = true; jobs.Remove(j); }
		}
	}
}

public static class LeanTween
{
	public static void scaleX(GameObject go, float to, float time, Hashtable optional = null) { Tween(go, to, time, optional, t => t.localScale.x, (t, v) => { Vector3 s = t.localScale; s.x = v; t.localScale = s; }); }
	public static void scaleY(GameObject go, float to, float time, Hashtable optional = null) { Tween(go, to, time, optional, t => t.localScale.y, (t, v) => { Vector3 s = t.localScale; s.y = v; t.localScale = s; }); }
	public static void moveX(GameObject go, float to, float time, Hashtable optional = null) { Tween(go, to, time, optional, t => t.position.x, (t, v) => { Vector3 p = t.position; p.x = v; t.position = p; }); }
	public static void moveY(GameObject go, float to, float time, Hashtable optional = null) { Tween(go, to, time, optional, t => t.position.y, (t, v) => { Vector3 p = t.position; p.y = v; t.position = p; }); }
	public static void moveLocalX(GameObject go, float to, float time, Hashtable optional = null) { Tween(go, to, time, optional, t => t.localPosition.x, (t, v) => { Vector3 p = t.localPosition; p.x = v; t.localPosition = p; }); }

	/// <summary>Calls the named method on go's scripts (private ones too) after that much game time.</summary>
	public static void delayedCall(GameObject go, float delay, string method)
	{
		float end = Time.time + delay;
		PluginRunner.Add(go, () => {
			if (go == null) return true;
			if (Time.time < end) return false;
			go.SendMessage(method);
			return true;
		});
	}

	/// <summary>Stops every tween and delayed call on go.</summary>
	public static void cancel(GameObject go) { PluginRunner.Cancel(go); }

	static void Tween(GameObject go, float to, float time, Hashtable optional, Func<Transform, float> get, Action<Transform, float> set)
	{
		if (go == null) return;
		// Only ease, onComplete and onCompleteTarget are read from the table; other keys LeanTween
		// honours there, such as delay and onCompleteParam, are ignored.
		LeanTweenType ease = optional != null && optional["ease"] is LeanTweenType ? (LeanTweenType)optional["ease"] : LeanTweenType.linear;
		GameObject target = optional == null ? null : optional["onCompleteTarget"] as GameObject;
		string onComplete = optional == null ? null : optional["onComplete"] as string;
		float from = get(go.transform), start = Time.time;
		PluginRunner.Add(go, () => {
			if (go == null) return true;
			float t = time <= 0 ? 1 : Mathf.Clamp01((Time.time - start) / time);
			set(go.transform, from + (to - from) * Ease(ease, t));
			if (t < 1) return false;
			if (onComplete != null) (target ?? go).SendMessage(onComplete);
			return true;
		});
	}

	static float Ease(LeanTweenType e, float t)
	{
		switch (e)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2 - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case LeanTweenType.easeInExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
			case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
			case LeanTweenType.easeInCirc: return 1 - Mathf.Sqrt(1 - t * t);
			case LeanTweenType.easeOutCirc: return Mathf.Sqrt(1 - (t - 1) * (t - 1));
			case LeanTweenType.easeInOutCirc:
				return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
			// easeInOutExpo has no case and lands here, so it moves linearly, unlike LeanTween,
			// which eases it exponentially at both ends.
			default: return t;
		}
	}
}

public static class CameraFade
{
	/// <summary>Draws nothing; after delay + duration of game time calls onFinish. Each call keeps its own callback.</summary>
	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay = 0f, Action onFinish = null)
	{
		float end = Time.time + delay + duration;
		PluginRunner.Add(null, () => {
			if (Time.time < end) return false;
			if (onFinish != null) onFinish();
			return true;
		});
	}
}
