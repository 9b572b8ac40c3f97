using UnityEngine;

/// <summary>
/// A strip of pages (Elements, children of this object) scrolled by dragging and snapped to the
/// nearest page on release. Position runs from 0 (first page in the middle) to 1 (last page);
/// page i lies ElementOffset * i from the first along the strip.
/// </summary>
public class ScrollableWindow : MenuElement
{
	public ScrollableWindowElement[] Elements;
	public Vector3 ElementOffset = new Vector3(240, 0, 0);
	public float Position;

	private const float SnapSpeed = 10.0f;

	private bool dragging;
	private bool targeting;
	private float target;
	private Vector3 lastPoint;

	/// <summary>
	/// True while the window slides to a page by itself.
	/// </summary>
	public bool IsTargeting
	{
		get { return targeting; }
	}

	public int ActiveElementNumber
	{
		get { return Mathf.Clamp(Mathf.RoundToInt(Position * (Elements.Length - 1)), 0, Elements.Length - 1); }
	}

	/// <summary>
	/// How far Position is from the active page's position.
	/// </summary>
	public float SignedPositionDistanceToWindow
	{
		get { return NumberToPosition(ActiveElementNumber) - Position; }
	}

	public float NumberToPosition(int number)
	{
		return Elements.Length > 1 ? (float)number / (Elements.Length - 1) : 0.0f;
	}

	public void MoveToNumber(int number)
	{
		target = NumberToPosition(number);
		targeting = true;
	}

	public void UpdateElementPositions()
	{
		float current = Position * (Elements.Length - 1);
		for (int i = 0; i < Elements.Length; i++)
		{
			Transform page = Elements[i].transform;
			Vector3 offset = (i - current) * ElementOffset;
			page.localPosition = new Vector3(offset.x, offset.y, page.localPosition.z);
		}
	}

	/// <summary>
	/// Lays out the pages again after Elements has changed.
	/// </summary>
	public void EmplaceElements()
	{
		targeting = false;
		Position = Mathf.Clamp01(Position);
		UpdateElementPositions();
	}

	public override bool CheckEvent(MenuEvent e)
	{
		if (e.Type == MenuEventType.Press || e.Type == MenuEventType.Click)
		{
			return IsOver(renderer != null ? renderer : Elements[ActiveElementNumber].renderer, e);
		}
		return dragging && (e.Type == MenuEventType.Move || e.Type == MenuEventType.Release);
	}

	public override void ProcessEvent(MenuEvent e)
	{
		Vector3 point = MenuCamera.ScreenToWorldPoint(new Vector3(e.X, e.Y, 0));
		if (e.Type == MenuEventType.Press)
		{
			dragging = true;
			targeting = false;
			lastPoint = point;
		}
		else if (e.Type == MenuEventType.Move && Elements.Length > 1)
		{
			// The drag distance along the strip, in pages.
			float pages = Vector3.Dot(point - lastPoint, ElementOffset) / ElementOffset.sqrMagnitude;
			Position = Mathf.Clamp01(Position - pages / (Elements.Length - 1));
			lastPoint = point;
			UpdateElementPositions();
		}
		else if (e.Type == MenuEventType.Release)
		{
			dragging = false;
			if (Mathf.Abs(SignedPositionDistanceToWindow) > 0.0001f)
			{
				MoveToNumber(ActiveElementNumber);
			}
		}
	}

	public void Update()
	{
		if (!targeting)
		{
			return;
		}
		Position = Mathf.Lerp(Position, target, Mathf.Min(1.0f, SnapSpeed * Time.deltaTime));
		if (Mathf.Abs(Position - target) < 0.001f)
		{
			Position = target;
			targeting = false;
		}
		UpdateElementPositions();
	}
}
