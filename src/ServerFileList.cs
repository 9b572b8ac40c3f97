using System;
using System.Net;
using UnityEngine;

/// <summary>
/// While the game is paused, "Server Levels" lists the level files the level server offers (one
/// name a line at ServerURL); a click on one hands its name to delegateFileSelected, "Close"
/// dismisses the list. Both close the list and call delegateListDismissed.
/// </summary>
public class ServerFileList : MonoBehaviour
{
	public delegate void FileSelectedDelegate(string path);
	public delegate void ListDismissedDelegate();

	/// <summary>
	/// The level server's list address, a setting (the host's --server option, tests): the game
	/// names no level server. Unset, the list shows the error.
	/// </summary>
	public static string ServerURL;

	public FileSelectedDelegate delegateFileSelected;
	public ListDismissedDelegate delegateListDismissed;

	private static ServerFileList instance;
	private static GameObject container;

	private string[] files;
	private string error;

	public static ServerFileList Instance
	{
		get
		{
			if (!instance)
			{
				instance = (ServerFileList)FindObjectOfType(typeof(ServerFileList));
				if (!instance)
				{
					container = new GameObject();
					container.name = "ServerFileList";
					instance = container.AddComponent(typeof(ServerFileList)) as ServerFileList;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Returns the text of the named level file on the server.
	/// </summary>
	public string DownloadFile(string path)
	{
		return new WebClient().DownloadString(ServerURL + Uri.EscapeDataString(path));
	}

	void OnGUI()
	{
		if (!GameplayManager.gameIsPaused())
		{
			return;
		}

		if (files == null)
		{
			if (Config.drawGUIButtons && GUI.Button(new Rect(20, Screen.height / 2 + 40, 100, 30), "Server Levels"))
			{
				Config.drawGUIButtons = false;
				LoadList();
			}
			return;
		}

		if (error != null)
		{
			GUI.Label(new Rect(260, Screen.height / 10, 300, 30), error);
		}
		for (int i = 0; i < files.Length; ++i)
		{
			if (GUI.Button(new Rect(260, (Screen.height / 10) + ((i + 1) * Screen.height / 10), 100, 30), files[i]))
			{
				string file = files[i];
				Dismiss();
				if (delegateFileSelected != null)
					delegateFileSelected(file);
				return;
			}
		}
		if (GUI.Button(new Rect(380, Screen.height / 10, 100, 30), "Close"))
		{
			Dismiss();
		}
	}

	private void LoadList()
	{
		error = null;
		try
		{
			files = new WebClient().DownloadString(ServerURL).Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		}
		catch (Exception ex)
		{
			files = new string[0];
			error = ex.Message;
		}
	}

	private void Dismiss()
	{
		files = null;
		if (delegateListDismissed != null)
			delegateListDismissed();
	}
}
