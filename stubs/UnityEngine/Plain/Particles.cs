// Stand-in for Unity's engine (UnityEngine): ParticleSystem — plain: it keeps its settings and Play/Stop state and
// emits nothing.
using System;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
	public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

	[Serializable]
	public struct ParticleSystemMinMaxCurve
	{
		public ParticleSystemCurveMode mode;
		public float constant;
		public float constantMin;
		public float constantMax;
		public float curveMultiplier;
		public ParticleSystemMinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = constant; constantMax = constant; curveMultiplier = 1f; }
		public ParticleSystemMinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constant = max; constantMin = min; constantMax = max; curveMultiplier = 1f; }
		/// <summary>
		/// The time and mode are ignored and the constant is returned, so a two-constant value
		/// gives its max, unlike Unity, which samples curves.
		/// </summary>
		public float Evaluate(float time) { return constant; }
		public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
	}

	[Serializable]
	public struct ParticleSystemMinMaxGradient
	{
		public Color color;
		public Color colorMin;
		public Color colorMax;
		public ParticleSystemMinMaxGradient(Color color) { this.color = color; colorMin = color; colorMax = color; }
		public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient(color); }
	}

	public class ParticleSystem : Component
	{
		// The module structs are views over this component's own settings, as in Unity.
		internal float _duration = 5f, _startDelay, _simulationSpeed = 1f, _emissionRate = 10f;
		internal bool _loop = true, _playOnAwake = true, _emissionEnabled = true;
		internal ParticleSystemMinMaxCurve _startLifetime = 5f, _startSpeed = 5f, _startSize = 1f, _startRotation = 0f, _gravityModifier = 0f;
		internal ParticleSystemMinMaxGradient _startColor = Color.white;
		internal int _maxParticles = 1000;
		internal ParticleSystemSimulationSpace _simulationSpace;
		bool _playing, _paused;
		bool _started;

		public struct MainModule
		{
			readonly ParticleSystem p;
			internal MainModule(ParticleSystem p) { this.p = p; }
			public float duration { get { return p._duration; } set { p._duration = value; } }
			public bool loop { get { return p._loop; } set { p._loop = value; } }
			public bool playOnAwake { get { return p._playOnAwake; } set { p._playOnAwake = value; } }
			public float simulationSpeed { get { return p._simulationSpeed; } set { p._simulationSpeed = value; } }
			/// <summary>
			/// Only the constant is kept, so a min–max or curve value set here reads back as a
			/// plain constant, unlike Unity, which keeps the whole curve; rateOverTime and rate
			/// below do the same.
			/// </summary>
			public ParticleSystemMinMaxCurve startDelay { get { return p._startDelay; } set { p._startDelay = value.constant; } }
			public ParticleSystemMinMaxCurve startLifetime { get { return p._startLifetime; } set { p._startLifetime = value; } }
			public ParticleSystemMinMaxCurve startSpeed { get { return p._startSpeed; } set { p._startSpeed = value; } }
			public ParticleSystemMinMaxCurve startSize { get { return p._startSize; } set { p._startSize = value; } }
			public ParticleSystemMinMaxCurve startRotation { get { return p._startRotation; } set { p._startRotation = value; } }
			public ParticleSystemMinMaxCurve gravityModifier { get { return p._gravityModifier; } set { p._gravityModifier = value; } }
			public ParticleSystemMinMaxGradient startColor { get { return p._startColor; } set { p._startColor = value; } }
			public int maxParticles { get { return p._maxParticles; } set { p._maxParticles = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return p._simulationSpace; } set { p._simulationSpace = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem p;
			internal EmissionModule(ParticleSystem p) { this.p = p; }
			public bool enabled { get { return p._emissionEnabled; } set { p._emissionEnabled = value; } }
			public ParticleSystemMinMaxCurve rateOverTime { get { return p._emissionRate; } set { p._emissionRate = value.constant; } }
			public ParticleSystemMinMaxCurve rate { get { return p._emissionRate; } set { p._emissionRate = value.constant; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		// The pre-module properties (Unity 5.x) over the same settings.
		public float duration { get { return _duration; } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public bool playOnAwake { get { return _playOnAwake; } set { _playOnAwake = value; } }
		public float startDelay { get { return _startDelay; } set { _startDelay = value; } }
		public float startLifetime { get { return _startLifetime.constant; } set { _startLifetime = value; } }
		public float startSpeed { get { return _startSpeed.constant; } set { _startSpeed = value; } }
		public float startSize { get { return _startSize.constant; } set { _startSize = value; } }
		public Color startColor { get { return _startColor.color; } set { _startColor = value; } }
		public float playbackSpeed { get { return _simulationSpeed; } set { _simulationSpeed = value; } }
		public float emissionRate { get { return _emissionRate; } set { _emissionRate = value; } }
		public bool enableEmission { get { return _emissionEnabled; } set { _emissionEnabled = value; } }
		public int maxParticles { get { return _maxParticles; } set { _maxParticles = value; } }
		public float time;
		/// <summary>
		/// Always 0, since nothing is emitted.
		/// </summary>
		public int particleCount { get { return 0; } }

		/// <summary>Playing from Play until Stop; a system set to play on awake counts as playing once it exists
		/// (checked lazily, since the engine adds it before its settings are copied).</summary>
		public bool isPlaying { get { Begin(); return _playing && !_paused; } }
		public bool isStopped { get { Begin(); return !_playing; } }
		public bool isPaused { get { return _paused; } }
		public bool isEmitting { get { return isPlaying && _emissionEnabled; } }
		/// <summary>
		/// Unity keeps a system alive while its particles remain after Stop; here it matches
		/// isPlaying and withChildren is ignored.
		/// </summary>
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }

		void Begin()
		{
			if (_started) return;
			_started = true;
			_playing = _playOnAwake;
		}
		void ForEach(bool withChildren, Action<ParticleSystem> act)
		{
			if (withChildren)
			{
				foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) act(ps);
			}
			else
			{
				act(this);
			}
		}
		public void Play() { Play(true); }
		public void Play(bool withChildren) { ForEach(withChildren, ps => { ps._started = true; ps._playing = true; ps._paused = false; }); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { ForEach(withChildren, ps => { ps._started = true; ps._playing = false; ps._paused = false; }); }
		/// <summary>
		/// The stop behaviour is ignored, so stopping is always immediate.
		/// </summary>
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { ForEach(withChildren, ps => { ps._paused = true; }); }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public void Emit(int count) { }
	}

	public class ParticleSystemRenderer : Renderer { }
}
