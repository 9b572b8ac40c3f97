using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While enabled, follows fingers dragged over the screen and reports every step of each as a
/// swipe in screen pixels (the map overview and the placing of a light scroll the camera with
/// it). Every swipe condition must hold for a step to be reported; a swipe a condition cancels
/// stays silent until its finger is lifted.
/// </summary>
public class SwipeManager : MonoBehaviour
{
	public class SwipeEventArgs
	{
		/// <summary>
		/// Movement since the last step, in pixels.
		/// </summary>
		public float Dx { get; private set; }
		public float Dy { get; private set; }

		/// <summary>
		/// The screen rectangle spanned by the swipe's start and its current point.
		/// </summary>
		public Rect Rectangle { get; private set; }

		public bool Canceled { get; private set; }

		public SwipeEventArgs(Vector2 start, Vector2 last, Vector2 current)
		{
			Dx = current.x - last.x;
			Dy = current.y - last.y;
			float xMin = Mathf.Min(start.x, current.x);
			float yMin = Mathf.Min(start.y, current.y);
			Rectangle = new Rect(xMin, yMin, Mathf.Max(start.x, current.x) - xMin, Mathf.Max(start.y, current.y) - yMin);
		}

		public void Cancel()
		{
			Canceled = true;
		}
	}

	public delegate void SwipeDelegate(SwipeEventArgs args);
	public delegate bool SwipeConditionDelegate(SwipeEventArgs args);

	private class Swipe
	{
		public int FingerId;
		public Vector2 Start;
		public Vector2 Last;
		public bool Canceled;
	}

	private static SwipeManager instance;

	public SwipeDelegate OnSwipe;
	public SwipeConditionDelegate SwipeCondition;

	/// <summary>
	/// How many fingers are followed at once; presses beyond it start no swipe.
	/// </summary>
	public int MaxSwipesCount = 1;

	private InputManager inputManager;
	private List<Swipe> swipes = new List<Swipe>();

	public static SwipeManager Instance
	{
		get
		{
			if (!instance)
			{
				instance = (SwipeManager)FindObjectOfType(typeof(SwipeManager));
				if (!instance)
				{
					GameObject container = new GameObject();
					container.name = "SwipeManager";
					instance = container.AddComponent(typeof(SwipeManager)) as SwipeManager;
				}
			}
			return instance;
		}
	}

	public void Enable()
	{
		if (inputManager != null)
		{
			return;
		}
		inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
		inputManager.Listen(OnPressStarted, OnPressMoved, OnPressEnded);
	}

	public void Disable()
	{
		swipes.Clear();
		if (inputManager == null)
		{
			return;
		}
		inputManager.Unlisten(OnPressStarted, OnPressMoved, OnPressEnded);
		inputManager = null;
	}

	private void OnPressStarted(Press[] presses)
	{
		foreach (Press press in presses)
		{
			if (swipes.Count >= MaxSwipesCount)
			{
				return;
			}
			Swipe swipe = new Swipe();
			swipe.FingerId = press.fingerId;
			swipe.Start = press.position;
			swipe.Last = press.position;
			swipes.Add(swipe);
		}
	}

	private void OnPressMoved(Press[] presses)
	{
		foreach (Press press in presses)
		{
			Swipe swipe = swipes.Find(s => s.FingerId == press.fingerId);
			if (swipe == null || swipe.Canceled)
			{
				continue;
			}
			SwipeEventArgs args = new SwipeEventArgs(swipe.Start, swipe.Last, press.position);
			swipe.Last = press.position;
			if (ConditionHolds(args) && OnSwipe != null)
			{
				OnSwipe(args);
			}
			swipe.Canceled = args.Canceled;
		}
	}

	private void OnPressEnded(Press[] presses)
	{
		foreach (Press press in presses)
		{
			swipes.RemoveAll(s => s.FingerId == press.fingerId);
		}
	}

	private bool ConditionHolds(SwipeEventArgs args)
	{
		if (SwipeCondition == null)
		{
			return true;
		}
		foreach (Delegate condition in SwipeCondition.GetInvocationList())
		{
			if (!((SwipeConditionDelegate)condition)(args))
			{
				return false;
			}
		}
		return true;
	}
}
