/// <summary>
/// Stages of a light. A colour light burns from its start stage GREEN, YELLOW or RED to the next
/// and goes out at INACTIVE; LightColourBehaviour counts on this order (state + 1 is the next
/// stage, TRANSITIONS - state the stages left).
/// </summary>
public enum LightState
{
	GREEN,
	YELLOW,
	RED,
	INACTIVE
}
