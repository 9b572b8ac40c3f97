/// <summary>
/// Receives the presses that changed in a frame; InputManager uses it for all its press events.
/// </summary>
public delegate void OnPressStartedDelegate(Press[] presses);
