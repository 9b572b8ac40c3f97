using UnityEngine;

/// <summary>
/// Listener of a transform list run by TransformManager; id is the one AddTransform returned.
/// </summary>
public delegate void TransformExecutionDelegate(int id, GameObject obj, ITransform transform, TransformEventType type);
