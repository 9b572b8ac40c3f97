/// <summary>
/// A callback with no arguments, used for "done" notifications across menus and gameplay.
/// </summary>
public delegate void ActionDelegate();
