// Stand-in for the publisher's message board plug-in: the unread messages are the lines of the file
// that the environment variable MESSAGE_BOARD names (none without it); showing them marks them read.
using System;
using System.IO;
using UnityEngine;

public static class MiniClipAPI {
	static string Board { get { return Environment.GetEnvironmentVariable("MESSAGE_BOARD"); } }

	public static int GetUnreadMessages() {
		return Board != null && File.Exists(Board) ? File.ReadAllLines(Board).Length : 0;
	}

	public static void ShowBoard() {
		if (GetUnreadMessages() > 0) {
			foreach (string message in File.ReadAllLines(Board)) {
				Debug.Log("Message board: " + message);
			}
			File.WriteAllText(Board, "");
		}
	}
}
