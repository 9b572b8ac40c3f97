using UnityEngine;

/// <summary>
/// The row of diodes (children Diode1..DiodeN) on a menu: once started by InitDiodes, one diode
/// at a time lights up running along the row, with one step of all off in each round.
/// </summary>
public class DiodeAnimator : MenuElement
{
	private const float Speed = 5.0f;
	private float position = -1.0f;

	public void InitDiodes()
	{
		position = 0.0f;
	}

	public void Update()
	{
		if (position < 0.0f)
		{
			return;
		}
		int count = transform.childCount;
		position += Speed * Time.deltaTime;
		if (position >= count + 1)
		{
			position -= count + 1;
		}
		for (int i = 0; i < count; i++)
		{
			Transform diode = transform.FindChild("Diode" + (i + 1));
			if (diode != null)
			{
				diode.gameObject.active = i == (int)position;
			}
		}
	}
}
