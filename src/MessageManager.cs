/*
 * Holds the clip named "message" for messages.
 */
using UnityEngine;

public class MessageManager : Singleton<MessageManager> {
	public AudioClip messageSound = new AudioClip { name = "message" };
}
