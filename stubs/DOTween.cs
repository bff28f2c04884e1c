// Working replacement for the DOTween plug-in (DG.Tweening), which can't be had here: a tween moves
// its value linearly to the end value over its duration.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {

	public class Tween {
		internal static List<Tween> running = new List<Tween> ();

		Action<float> apply;
		float duration;
		double elapsed;
		bool paused;
		Action complete;

		/// <summary>
		/// Plays at once; apply is given the share of the duration that has passed, from 0 to 1.
		/// </summary>
		internal Tween (float duration, Action<float> apply) {
			this.duration = duration;
			this.apply = apply;
			running.Add (this);
		}

		public Tween OnComplete (Action action) {
			complete = action;
			return this;
		}

		public void Play () {
			paused = false;
		}

		public void Pause () {
			paused = true;
		}

		/// <summary>
		/// src/ kills only without completing, so OnComplete is not called.
		/// </summary>
		public void Kill (bool complete) {
			running.Remove (this);
		}

		void Step (float seconds) {
			elapsed = Math.Min (elapsed + seconds, duration);
			apply (duration > 0 ? (float)(elapsed / duration) : 1);
			if (elapsed >= duration) {
				running.Remove (this);
				complete?.Invoke ();
			}
		}

		/// <summary>
		/// Called by the start each frame. A tween made in an OnComplete starts with the next frame.
		/// </summary>
		internal static void Update (float seconds) {
			foreach (Tween tween in running.ToArray ()) {
				if (!tween.paused && running.Contains (tween)) {
					tween.Step (seconds);
				}
			}
		}
	}

	public static class DOTween {
		public static Tween To (Func<float> getter, Action<float> setter, float endValue, float duration) {
			float from = getter ();
			return new Tween (duration, t => setter (from * (1 - t) + endValue * t));
		}
	}

	public static class ShortcutExtensions {
		public static Tween DOFillAmount (this Image target, float endValue, float duration) {
			float from = target.fillAmount;
			return new Tween (duration, t => target.fillAmount = from * (1 - t) + endValue * t);
		}

		public static Tween DOColor (this Image target, Color endValue, float duration) {
			Color from = target.color;
			return new Tween (duration, t => target.color = from * (1 - t) + endValue * t);
		}
	}
}
