using UnityEngine;

/// <summary>
/// Helpers for whole object trees; also called as extensions of GameObject.
/// </summary>
public static class ObjectHelper
{
	/// <summary>
	/// Shows or hides obj and everything under it by turning their renderers on or off; the
	/// objects stay active.
	/// </summary>
	public static void SetRendererEnabledRecursively(this GameObject obj, bool enabled)
	{
		Renderer renderer = obj.renderer;
		if (renderer != null)
		{
			renderer.enabled = enabled;
		}
		foreach (Transform child in obj.transform)
		{
			SetRendererEnabledRecursively(child.gameObject, enabled);
		}
	}
}
