/*
 * Tracks how many of two lives are lost and counts down LifeRechargeTime seconds per life to give
 * them back. Only the first instance survives scene loads; later copies destroy their game object.
 * While recharging and not paused, Update runs the countdown, draws progress on the registered
 * view and pushes remaining lives to the registered GameplayManager. When the countdown ends, one
 * life returns, the view animates, and the next recharge starts if lives are still lost. Going to
 * background saves the total remaining time and the clock to PlayerPrefs, and coming back rebuilds
 * the count from them.
 */
using UnityEngine;
using System;

public class LifeBehaviour: MonoBehaviour {

	private static LifeBehaviour instance;
	private LifeViewBehaviour view;
	private GameplayManager model;

	public float LifeRechargeTime;

	private bool recharge;
	private bool pause;
	private int totalLifes;
	/// <summary>
	/// Lost lives; the model always receives totalLifes minus this value.
	/// </summary>
	private int lostLifes;
	private ActionDelegate OnAnimationFinished;

	/// <summary>
	/// Seconds left in the current recharge; it counts down only while recharge is true.
	/// </summary>
	private float timer;

	private void Awake() {
		recharge = false;
		// Set before Load, because GetLostLifes counts from totalLifes.
		totalLifes = 2;

		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
			// Only the surviving instance restores saved state.
			Load();
		}
		else {
			Destroy(gameObject);
		}
	}

	private void Start() {

	}

	private void Update() {
		if (recharge && !pause) {
			MeasureRechargeTime();
		}
	}

	/// <summary>
	/// Going to background saves the remaining time and schedules the reminder. Coming back cancels it and
	/// rebuilds the state from the wall-clock time that has passed.
	/// </summary>
	private void OnApplicationPause (bool pause) {
		if (pause) {
			Save();
			AddNotification();
		}
		else {
			CancelNotification();
			Load();
		}
	}

	public void SetView(LifeViewBehaviour view) {
		this.view = view;
	}

	public void SetModel(GameplayManager model) {
		this.model = model;
	}

	/// <summary>
	/// Treats an interrupted view animation as finished, so the next recharge still starts.
	/// </summary>
	public void AnimationInterrupted() {
		OnRechargeAnimationFinished();
	}

	//Tenta restabelecer o estado do jogo logo após ser criado
	//Caso o tempo que passou tenha sido maior do que o necessário para recarregar todas as vidas

	private void Init(double timeElapsed, double oldTimer) {
		// oldTimer is the saved total of remaining seconds. For example, with LifeRechargeTime 60,
		// a saved 100 and 30 seconds elapsed, this gives 70.
		float lastTimer = (float) System.Math.Max(0, oldTimer - timeElapsed);
		int lifes = GetLostLifes(lastTimer);

		Debug.Log("LifeBehaviour: total timer =" + lastTimer);
		Debug.Log("LifeBehaviour: lostLifes=" + lifes);

		// The part left in the current life's recharge: 70 % 60 = 10, and 10 + 60 restores the 70
		// total.
		timer = lastTimer % LifeRechargeTime;
		// A new recharge starts only when the restored count differs from the count in memory, so
		// an unchanged state keeps its running timer; none lost stops a running one.
		if (lifes != lostLifes) {
			Recharge(lifes, timer);
		}

		lostLifes = lifes;
		// Runs even when no new recharge started, so the model always matches the restored count.
		SynchronizeLifes();
	}

	private void MeasureRechargeTime() {
		timer -= Time.deltaTime;

		if (view != null) {
			// Ratio of the recharge done. For example, 15 of 60 seconds left draws 0.75; it is
			// capped at 1 once the timer goes negative.
			view.DrawRechargeProcess(Mathf.Min(1.0f,1.0f - (timer / LifeRechargeTime)));
		}

		// Fires once per recharge, since NotifyLifeRecharged clears recharge.
		if (timer < 0) {
			NotifyLifeRecharged();
		}
	}

	private void NotifyLifeRecharged() {
		Debug.Log("Life Recharged");
		// The countdown stays stopped during the view's animation; the next one starts in
		// OnRechargeAnimationFinished.
		recharge = false;
		// Clamped so a recharge with nothing lost never makes the count negative.
		lostLifes = Mathf.Max(0, lostLifes - 1);
		SynchronizeLifes();

		if (view == null) {
			// Without a view, there is no animation to wait for, so the next recharge begins at
			// once.
			OnRechargeAnimationFinished();
		}
		else {
			view.Animate(OnRechargeAnimationFinished);
		}
	}

	private void OnRechargeAnimationFinished() {
		if (lostLifes > 0) {
			Recharge(lostLifes);
		}
	}

	public void Recharge(int lostLifes) {
		Recharge(lostLifes, LifeRechargeTime);
	}

	/// <summary>
	/// A count of zero or less stops recharging and draws a full bar. Otherwise, recharging
	/// restarts with t seconds on the clock.
	/// </summary>
	public void Recharge(int lostLifes, float t) {
		Debug.Log("Recharge lifes: " + lostLifes + ", time=" + t);

		this.lostLifes = lostLifes;

		if (lostLifes <= 0) {
			recharge = false;
			timer = 0;

			if (view != null) {
				view.DrawRechargeProcess(1);
			}
		}
		else {
			this.lostLifes = lostLifes;
			recharge = true;
			timer = t;
		}
	}

	/// <summary>
	/// Freezes only the countdown; the recharge flag and timer are kept for when it resumes.
	/// </summary>
	public void PauseRecharge(bool pause) {
		this.pause = pause;
	}

	// persistence methods

	private double GetElapsedTime(System.DateTime past, System.DateTime now) {
		return now.Subtract(past).TotalSeconds;
	}

	/// <summary>
	/// Maps total remaining seconds to lost lives with strict bounds. With 60 per life, 70 gives 2
	/// and 10 gives 1, while 0, exactly 60, or 120 and more give 0.
	/// </summary>
	private int GetLostLifes(float timer) {
		int lifes = 0;
		
		if (timer > LifeRechargeTime && timer < 2 * LifeRechargeTime) {
			lifes = totalLifes;
		}
		else if (timer > 0 && timer < LifeRechargeTime) {
			lifes = totalLifes - 1;
		}

		return lifes;
	}

	public void SynchronizeLifes() {
		if (model != null) {
			model.SetLifes(totalLifes - lostLifes);
		}
	}

	/// <summary>
	/// Current timer plus a full period for each further lost life. For example, a timer of 10 with
	/// 2 lost gives 70; with 1 or 0 lost it is the timer alone.
	/// </summary>
	private float GetRemainingTime(float timer, int lostLifes) {
		return timer + (Math.Max(0, lostLifes - 1)) * LifeRechargeTime;
	}

	private void Save() {
		Debug.Log("LifeBehaviour: Save");
		// Local time stored as text in the current culture's format, which DateTime.Parse reads
		// back in Load.
		PlayerPrefs.SetString("CurrentDate", System.DateTime.Now.ToString()); 
		// The total rather than the current timer is saved, so Load can work out both the count
		// and the timer.
		PlayerPrefs.SetFloat("LifeTimer", GetRemainingTime(timer, lostLifes));
	}

	private void Load() {
		Debug.Log("LifeBehaviour: Load");
		string date = PlayerPrefs.GetString("CurrentDate", string.Empty); 
		float timer = PlayerPrefs.GetFloat("LifeTimer", -1);

		// An empty date means nothing was ever saved, so the in-memory state is kept.
		if (date.Equals(string.Empty)) {
			Debug.Log("LifeBehaviour: No data available");
			return;
		}

		System.DateTime past = System.DateTime.Parse(date);
		double elapsedTime = GetElapsedTime(past, System.DateTime.Now);

		Init(elapsedTime, timer);
	}

	private void AddNotification() {
		// Whole seconds until every life is back; nothing is scheduled when none are lost.
		int time = (int)GetRemainingTime(timer, lostLifes);

		if (time > 0) {
			ILocalPush local = PluginFactory.GetLocalPush();

			if (local == null) {
				return;
			}

			// Scheduled under the "LIFE" id that CancelNotification removes, with text entry 292
			// as the message.
			local.AddNotification("LIFE","Custom",
			                      LanguageManager.Instance.Text[292],
			                      time,
			                      "com.ralvavex.tapdelight.push.NOTIFY_LIFE");
		}
	}

	private void CancelNotification() {
		ILocalPush local = PluginFactory.GetLocalPush();

		if (local == null) {
			return;
		}

		local.CancelNotification("LIFE");
	}
}
