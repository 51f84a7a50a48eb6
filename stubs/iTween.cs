// Small working replacement for the iTween tween library (outside code), written from its callers. Each call puts
// a tween on the object: after "delay" it moves (MoveTo, MoveBy) or scales (ScaleTo) the object over "time" with the
// given ease; an axis not given stays. It pauses while the object is inactive and goes when it is destroyed.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInCubic, easeOutElastic, easeOutBounce }

	string kind;
	Hashtable args;
	float elapsed;
	bool running;
	Vector3 from, to;

	public static void Init(GameObject target) {
	}

	public static Hashtable Hash(params object[] args) {
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Add(target, "move", args);
	public static void MoveBy(GameObject target, Hashtable args) => Add(target, "moveBy", args);
	public static void ScaleTo(GameObject target, Hashtable args) => Add(target, "scale", args);

	public static void Stop(GameObject target) {
		foreach (var tween in target.GetComponents<iTween>()) Remove(tween);
	}

	static void Add(GameObject target, string kind, Hashtable args) {
		var tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
	}

	static void Remove(iTween tween) {
		tween.enabled = false;
		Destroy(tween);
	}

	float Get(string key) => Convert.ToSingle(args[key]);
	float Axis(string key, float now) => !args.ContainsKey(key) ? now : Get(key) + (kind == "moveBy" ? now : 0);

	void Update() {
		elapsed += Time.deltaTime;
		float t = (elapsed - (args.ContainsKey("delay") ? Get("delay") : 0)) / Get("time");
		if (t < 0) return;
		bool scale = kind == "scale";
		if (!running) {
			// A newer tween of the same kind replaces the older one when it starts.
			foreach (var other in gameObject.GetComponents<iTween>())
				if (other.running && (other.kind == "scale") == scale) Remove(other);
			running = true;
			from = scale ? transform.localScale : transform.position;
			to = new Vector3(Axis("x", from.x), Axis("y", from.y), from.z);
		}
		var value = from + (to - from) * Ease((EaseType)args["easetype"], Math.Min(t, 1));
		if (scale) transform.localScale = value; else transform.position = value;
		if (t >= 1) Remove(this);
	}

	static float Ease(EaseType ease, float t) {
		switch (ease) {
			case EaseType.easeInSine: return 1 - MathF.Cos(t * MathF.PI / 2);
			case EaseType.easeOutSine: return MathF.Sin(t * MathF.PI / 2);
			case EaseType.easeInOutSine: return (1 - MathF.Cos(t * MathF.PI)) / 2;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutElastic: return t >= 1 ? 1 : MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - 0.75f) * MathF.PI * 2 / 3) + 1;
			case EaseType.easeOutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
				if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
				return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
			default: return t;
		}
	}
}
