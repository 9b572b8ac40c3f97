using UnityEngine;

/// <summary>
/// One page of a ScrollableWindow; the window places its elements side by side and scrolls them.
/// </summary>
public class ScrollableWindowElement : MonoBehaviour
{
}
