// Stand-in for Unity's animation, plain: Animator (parameters, triggers, controller; its states are
// StateMachineBehaviours that the host calls), AnimatorStateInfo, legacy Animation with clips that
// play for their length at their speed and then send their AnimationEvents to the object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; set; }
		public int shortNameHash { get; set; }
		public float normalizedTime { get; set; }
		public float length { get; set; }
		public float speed { get; set; }
		public bool loop { get; set; }
		public bool IsName(string name) { return Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash; }
		public bool IsTag(string tag) { return false; }
	}

	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorStateInfo currentState { get; set; }
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name) h = h * 31 + c; return h; } }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out var v) && v is int i ? i : 0; }
		public void SetTrigger(string name) { parameters[name] = "trigger"; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		/// <summary>Not a Unity API: whether a trigger is set (the host's state machine consumes it).</summary>
		public bool IsTriggerSet(string name) { return parameters.TryGetValue(name, out var v) && v as string == "trigger"; }
		public void Play(string stateName) { currentState = new AnimatorStateInfo { shortNameHash = StringToHash(stateName), speed = 1 }; }
		public void Play(string stateName, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float time) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return currentState; }
		public bool IsInTransition(int layer) { return false; }
		public void Rebind() { parameters.Clear(); }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	[Serializable]
	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
		public void AddEvent(AnimationEvent e) { events = events.Concat(new[] { e }).ToArray(); }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 1; } set { time = value * length; } }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class Animation : Behaviour, IEnumerable, ITicking
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			var s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (var o in states) if (o != s) o.enabled = false;
			if (!s.enabled) s.time = 0;
			s.enabled = true; s.weight = 1;
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		public void Rewind() { foreach (var s in states) s.time = 0; }
		public void Rewind(string name) { var s = this[name]; if (s != null) s.time = 0; }
		public void Sample() { }

		void ITicking.Tick(float dt)
		{
			if (!enabled) return;
			foreach (var s in states.Where(x => x.enabled).ToList())
			{
				float before = s.time;
				s.time += Time.deltaTime * s.speed;
				foreach (var e in s.clip.events)
					if (e.time > before - 1e-6f && (e.time <= s.time || (before == 0 && e.time <= 0)) && s.enabled)
						Engine.Send(gameObject, e.functionName, e.stringParameter ?? (object)null);
				if (s.time >= s.length && s.enabled)
				{
					if ((s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) && s.length > 0) s.time -= s.length;
					else if (s.wrapMode != WrapMode.ClampForever) { s.enabled = false; s.time = 0; }
				}
			}
		}
	}
}
