using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns each frame's touches into presses and hands them, grouped by what happened to them, to
/// the listeners: presses that started, moved, ended or were canceled. All four events have the
/// same form, so they share one delegate type.
/// </summary>
public class InputManager : MonoBehaviour
{
	public OnPressStartedDelegate delegateOnPressStarted;
	public OnPressStartedDelegate delegateOnPressMoved;
	public OnPressStartedDelegate delegateOnPressEnded;
	public OnPressStartedDelegate delegateOnPressCanceled;

	void Update()
	{
		List<Press> started = new List<Press>();
		List<Press> moved = new List<Press>();
		List<Press> ended = new List<Press>();
		List<Press> canceled = new List<Press>();

		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			Press press = new Press(touch.fingerId, touch.position);
			switch (touch.phase)
			{
			case TouchPhase.Began:
				started.Add(press);
				break;
			case TouchPhase.Moved:
				moved.Add(press);
				break;
			case TouchPhase.Ended:
				ended.Add(press);
				break;
			case TouchPhase.Canceled:
				canceled.Add(press);
				break;
			}
		}

		// Each delegate is read when its turn comes, so a listener added by an earlier event of
		// this frame already gets the later ones.
		Send(delegateOnPressStarted, started);
		Send(delegateOnPressMoved, moved);
		Send(delegateOnPressEnded, ended);
		Send(delegateOnPressCanceled, canceled);
	}

	/// <summary>Hooks up a follower of dragged fingers; ended also hears canceled presses.</summary>
	public void Listen(OnPressStartedDelegate started, OnPressStartedDelegate moved, OnPressStartedDelegate ended)
	{
		delegateOnPressStarted += started;
		delegateOnPressMoved += moved;
		delegateOnPressEnded += ended;
		delegateOnPressCanceled += ended;
	}

	/// <summary>Takes off again what Listen hooked up.</summary>
	public void Unlisten(OnPressStartedDelegate started, OnPressStartedDelegate moved, OnPressStartedDelegate ended)
	{
		delegateOnPressStarted -= started;
		delegateOnPressMoved -= moved;
		delegateOnPressEnded -= ended;
		delegateOnPressCanceled -= ended;
	}

	private void Send(OnPressStartedDelegate listeners, List<Press> presses)
	{
		if (listeners != null && presses.Count > 0)
		{
			listeners(presses.ToArray());
		}
	}
}
