// Stand-in for Anti-Cheat Toolkit's detectors (CodeStage.AntiCheat.Detectors): ObscuredCheatingDetector
// calls back when an obscured value's plain copy was changed; SpeedHackDetector about once a second
// compares two system clocks and calls back when they drift apart.
using System;
using System.Diagnostics;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		static Action detected;

		public static void StartDetection(Action callback) { detected = callback; }

		internal static T Check<T>(T value, T plain)
		{
			if (detected != null && !Equals(value, plain)) detected();
			return value;
		}
	}

	public class SpeedHackDetector : MonoBehaviour
	{
		Action detected;
		Stopwatch watch = Stopwatch.StartNew();
		DateTime clock = DateTime.UtcNow;

		public static void StartDetection(Action callback)
		{
			GameObject g = new GameObject("SpeedHackDetector");
			DontDestroyOnLoad(g);
			g.AddComponent<SpeedHackDetector>().detected = callback;
		}

		void Start() { InvokeRepeating("Compare", 1f, 1f); }

		void Compare()
		{
			if (Math.Abs((DateTime.UtcNow - clock).TotalSeconds - watch.Elapsed.TotalSeconds) > 1.0) detected();
		}
	}
}
