/// <summary>
/// Called by Loader when the loading screen shows.
/// </summary>
public delegate void OnLoaderShowDelegate();
