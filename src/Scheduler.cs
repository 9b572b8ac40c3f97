/*
 * Runs delegates once a given number of seconds has passed, subtracting each frame's deltaTime
 * from their remaining time. A single shared instance, found in the scene or created on a new
 * object, holds the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs actions after a delay, in Update of the frame in which the delay has passed.
/// </summary>
public class Scheduler : MonoBehaviour
{
	private class Task
	{
		public float Remaining;
		public ActionDelegate Action;
	}

	private static Scheduler instance;
	private static GameObject container;

	private List<Task> tasks = new List<Task>();

	public static Scheduler Instance
	{
		get
		{
			if (!instance)
			{
				instance = (Scheduler)FindObjectOfType(typeof(Scheduler));
				if (!instance)
				{
					container = new GameObject();
					container.name = "Scheduler";
					instance = container.AddComponent(typeof(Scheduler)) as Scheduler;
				}
			}
			return instance;
		}
	}

	public void AddTask(float seconds, ActionDelegate action)
	{
		Task task = new Task();
		task.Remaining = seconds;
		task.Action = action;
		tasks.Add(task);
	}

	public void Update()
	{
		// The loop walks over a copy, so an action may add tasks, which start counting on the next
		// Update. A task given zero or fewer seconds runs on the first Update.
		foreach (Task task in tasks.ToArray())
		{
			task.Remaining -= Time.deltaTime;
			if (task.Remaining <= 0)
			{
				tasks.Remove(task);
				task.Action();
			}
		}
	}
}
