/*
 * Routes named string messages to parameterless callbacks held in a static dictionary, so every
 * receiver registered under a name runs when that name is sent.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageManager {
	
	public delegate void ReceiveMessage();
	
	public static Dictionary<string, ReceiveMessage> callbacks = new Dictionary<string, ReceiveMessage>();
	
	public static void RegisterReceiver(string message, ReceiveMessage callback) {
		if (!callbacks.ContainsKey(message)) {
			callbacks[message] = callback;
		} else {
			callbacks[message] += callback;
		}
	}
	
	public static void UnregisterReceiver(string message, ReceiveMessage callback) {
		if (!callbacks.ContainsKey(message)) {
			return;
		}
		
		// Removing the last delegate leaves the key mapped to null, which SendMessage checks
		// before invoking.
		callbacks[message] -= callback;
	}
	
	public static void SendMessage(string message) {
		ReceiveMessage deleg;
		if (callbacks.TryGetValue(message, out deleg)) {
			if (deleg != null) {
				deleg();
			}
		}
	}
}
