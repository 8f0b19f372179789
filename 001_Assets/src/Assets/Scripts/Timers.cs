/*
 * Holds one global daily challenge timer that this component ticks every frame. The timer and its
 * list are static, are rebuilt in each Awake and start out Stopped with 0 remaining, so other code
 * must set the time and start it. When it runs out, it raises a static event whose accessors keep
 * any handler from being added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Timers : MonoBehaviour {
	public enum TimerState {
		Stopped,
		Started,
		Expired
	}

	public class BasicTimer {
		public Action OnExpiredAction { get; set; }

		public float TimeRemaining { get; set; }

		public TimerState CurrentState { get; set; }

		public void Update(float deltaTime) {
			if (CurrentState != TimerState.Started) {
				return;
			}

			TimeRemaining -= deltaTime;

			// Expires only when the time goes strictly below zero. For example, 0.01 left with a
			// 0.016 frame gives -0.006, which expires it. After that the state is no longer
			// Started, so the action fires once.
			if (TimeRemaining < 0) {
				CurrentState = TimerState.Expired;
				OnExpiredAction?.Invoke();
			}
		}
	}

	public static BasicTimer DailyChallengeTimer { get; set; }
	static event Action _onDailyChallengeTimerExpiredEvent;

	public static event Action OnDailyChallengeTimerExpiredEvent {
		add {
			// The add accessor ignores a handler that is already subscribed, and the remove
			// accessor ignores one that is not.
			if (_onDailyChallengeTimerExpiredEvent == null ||
			    !_onDailyChallengeTimerExpiredEvent.GetInvocationList().Contains(value)) {
				_onDailyChallengeTimerExpiredEvent += value;
			}
		}
		remove {
			if (_onDailyChallengeTimerExpiredEvent != null &&
			    _onDailyChallengeTimerExpiredEvent.GetInvocationList().Contains(value)) {
				_onDailyChallengeTimerExpiredEvent -= value;
			}
		}
	}

	void Awake() {
		DailyChallengeTimer = new BasicTimer {
			OnExpiredAction = () => _onDailyChallengeTimerExpiredEvent?.Invoke(),
			TimeRemaining = 0,
			CurrentState = TimerState.Stopped
		};

		timers = new List<BasicTimer>() {DailyChallengeTimer};
	}

	static List<BasicTimer> timers;

	void Update() {
		foreach (var timer in timers) {
			timer.Update(Time.deltaTime);
		}
	}
}
