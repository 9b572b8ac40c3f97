using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs lists of transforms on objects, one step after another, each frame; several lists may run
/// on one object at once. TransformManager and TransformHelper each run their lists with one.
/// </summary>
public class TransformRunner
{
	public delegate void StepDelegate(int id, GameObject obj, TransformHelper.ITransform transform, TransformHelper.TransformDelegateReason reason);

	private class Entry
	{
		public int Id;
		public GameObject Obj;
		public TransformHelper.ITransform[] Transforms;
		public int Index;
		public bool Started;
		public StepDelegate Listener;
	}

	private int nextId;
	private List<Entry> entries = new List<Entry>();
	private List<Entry> canceled = new List<Entry>();

	/// <summary>Returns the id the listener is called with; ids are never reused.</summary>
	public int Add(GameObject obj, StepDelegate listener, TransformHelper.ITransform[] transforms)
	{
		Entry entry = new Entry();
		entry.Id = nextId++;
		entry.Obj = obj;
		entry.Transforms = transforms;
		entry.Listener = listener;
		entries.Add(entry);
		return entry.Id;
	}

	/// <summary>Stops a list where it is; with report, its listener is told Canceled in the next Update.</summary>
	public void Cancel(int id, bool report)
	{
		foreach (Entry entry in entries.FindAll(e => e.Id == id))
		{
			entries.Remove(entry);
			if (report)
			{
				canceled.Add(entry);
			}
		}
	}

	public void Update()
	{
		foreach (Entry entry in canceled.ToArray())
		{
			canceled.Remove(entry);
			if (entry.Listener != null)
			{
				entry.Listener(entry.Id, entry.Obj, entry.Transforms[entry.Index], TransformHelper.TransformDelegateReason.Canceled);
			}
		}
		foreach (Entry entry in entries.ToArray())
		{
			if (!entries.Contains(entry))
			{
				continue;
			}
			// The list of a destroyed object ends with it.
			if (entry.Obj == null)
			{
				entries.Remove(entry);
				continue;
			}
			TransformHelper.ITransform current = entry.Transforms[entry.Index];
			if (!entry.Started)
			{
				current.Begin(entry.Obj);
				entry.Started = true;
			}
			if (!current.Step(entry.Obj, Time.deltaTime))
			{
				continue;
			}
			entry.Index++;
			entry.Started = false;
			bool last = entry.Index >= entry.Transforms.Length;
			if (last)
			{
				entries.Remove(entry);
			}
			if (entry.Listener != null)
			{
				entry.Listener(entry.Id, entry.Obj, current, TransformHelper.TransformDelegateReason.TransformFinished);
				if (last)
				{
					entry.Listener(entry.Id, entry.Obj, current, TransformHelper.TransformDelegateReason.TransformListFinished);
				}
			}
		}
	}
}
