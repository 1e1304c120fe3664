// Plain stand-in for the Unity engine (not the engine itself): animation clips that advance with
// time and fire their events by SendMessage, and animation curves. Nothing is animated on screen.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> events = new List<AnimationEvent> ();

		// A blank clip (the art is not here) lasts as long as the start says.
		public float length;

		public void AddEvent (AnimationEvent evt)
		{
			events.Add (evt);
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public bool enabled;
		public float weight;

		public float length {
			get { return clip.length; }
		}

		public float normalizedTime {
			get { return length > 0 ? time / length : 1f; }
			set { time = value * length; }
		}

		public static implicit operator bool (AnimationState state)
		{
			return state != null;
		}
	}

	public sealed class Animation : Behaviour
	{
		private List<AnimationState> states = new List<AnimationState> ();
		private List<string> queued = new List<string> ();

		public AnimationClip clip;

		public AnimationState this [string name] {
			get { return states.Find (s => s.name == name); }
		}

		public void AddClip (AnimationClip clip, string newName)
		{
			states.RemoveAll (s => s.name == newName);
			states.Add (new AnimationState { owner = this, clip = clip, name = newName });
			if (this.clip == null) {
				this.clip = clip;
			}
		}

		public bool isPlaying {
			get { return states.Exists (s => s.enabled); }
		}

		// Stops the others; a state already playing goes on without rewinding.
		public bool Play (string name)
		{
			AnimationState state = this [name];
			if (state == null) {
				return false;
			}
			foreach (AnimationState s in states) {
				if (s != state) {
					s.enabled = false;
					s.time = 0;
				}
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void Blend (string name)
		{
			AnimationState state = this [name];
			if (state != null) {
				state.enabled = true;
				state.weight = 1f;
			}
		}

		/// <summary>
		/// Returns nothing in this stub, while Unity's PlayQueued returns the AnimationState it
		/// queued. Here a queued name starts only when a playing state reaches its end.
		/// </summary>
		public void PlayQueued (string name)
		{
			if (isPlaying) {
				queued.Add (name);
			} else {
				Play (name);
			}
		}

		public void Stop ()
		{
			foreach (AnimationState s in states) {
				s.enabled = false;
				s.time = 0;
			}
			queued.Clear ();
		}

		internal override void Cloned ()
		{
			List<AnimationState> source = states;
			states = new List<AnimationState> ();
			queued = new List<string> ();
			foreach (AnimationState s in source) {
				states.Add (new AnimationState { owner = this, clip = s.clip, name = s.name, speed = s.speed });
			}
		}

		// Advances the playing states (backward at a negative speed) and fires the events they pass.
		internal void Tick (float deltaTime)
		{
			foreach (AnimationState s in states.ToArray ()) {
				if (!s.enabled) {
					continue;
				}
				float from = s.time;
				s.time += deltaTime * s.speed;
				float length = s.length;
				bool forward = s.speed >= 0;
				Fire (s, from, Mathf.Clamp (s.time, 0, length), forward);
				// Every clip plays once and stops at its end in this stub, since there is no
				// wrapMode. In Unity a clip set to loop keeps playing.
				if (forward ? s.time >= length : s.time <= 0) {
					s.enabled = false;
					s.time = 0;
					if (queued.Count > 0) {
						string next = queued [0];
						queued.RemoveAt (0);
						Play (next);
					}
				}
			}
		}

		private void Fire (AnimationState s, float from, float to, bool forward)
		{
			foreach (AnimationEvent e in s.clip.events.ToArray ()) {
				bool passed = forward ? e.time > from && e.time <= to || e.time == 0 && from == 0 : e.time >= to && e.time < from;
				if (passed && !destroyed) {
					gameObject.SendMessage (e.functionName, e, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe (float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0;
			outTangent = 0;
		}

		public Keyframe (float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve (params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public int length {
			get { return keys.Length; }
		}

		public Keyframe this [int index] {
			get { return keys [index]; }
		}

		/// <summary>
		/// The key stays at its index in this stub. Unity keeps keys sorted by time and returns the
		/// index where the moved key ends up.
		/// </summary>
		public int MoveKey (int index, Keyframe key)
		{
			keys [index] = key;
			return index;
		}

		// Both tangents of the key take the slope between its neighbours.
		public void SmoothTangents (int index, float weight)
		{
			Keyframe before = keys [Mathf.Max (index - 1, 0)], after = keys [Mathf.Min (index + 1, keys.Length - 1)];
			float dt = after.time - before.time;
			keys [index].inTangent = keys [index].outTangent = dt > 0 ? (after.value - before.value) / dt : 0;
		}

		// Hermite between the keys, clamped outside them.
		public float Evaluate (float time)
		{
			if (keys.Length == 0) {
				return 0;
			}
			if (time <= keys [0].time) {
				return keys [0].value;
			}
			for (int i = 1; i < keys.Length; i++) {
				Keyframe a = keys [i - 1], b = keys [i];
				if (time <= b.time) {
					float dt = b.time - a.time;
					float t = dt > 0 ? (time - a.time) / dt : 1f;
					float t2 = t * t, t3 = t2 * t;
					return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
						+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
				}
			}
			return keys [keys.Length - 1].value;
		}
	}
}
