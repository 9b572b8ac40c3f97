using UnityEngine;

/// <summary>
/// Marks a free decoration of a level (not one of a tile), which DecorationManager joins with the
/// others into one mesh and takes apart again.
/// </summary>
public class DecorationBehaviour : MonoBehaviour
{
}
