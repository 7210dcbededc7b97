/*
 * Holds one download's address, callback, progress state and received text, bytes or texture; the
 * code only stores these fields, and its two delegate types give the callback signatures.
 */
using UnityEngine;

public class NetJob {
	public byte[] resultBytes;
	public Texture2D resultTexture;
	public State state;
	public bool error = false;
	public string url = string.Empty;
	public string result = string.Empty;
	public string callbackText = string.Empty;
	public bool downloadingTexture = false;
	/// <summary>
	/// Typed as System.Delegate so either ResultHandler or ResultTextureHandler fits, and the
	/// invoker must pass arguments matching the stored type.
	/// </summary>
	public System.Delegate callbackFunction;

	/// <summary>
	/// Leaves callbackText empty, and state starts at LOADING because that is the enum's zero
	/// value.
	/// </summary>
	public NetJob(string url, System.Delegate callbackFunction) {
		this.url = url;
		this.callbackFunction = callbackFunction;
	}

	public NetJob(string url, System.Delegate callbackFunction, string callbackText) {
		this.url = url;
		this.callbackFunction = callbackFunction;
		this.callbackText = callbackText;
	}

	public delegate void ResultHandler(bool success, string result, byte[] resultsBytes, string callbackText);
	public delegate void ResultTextureHandler(bool success, Texture2D resultTexture, string callbackText);

	public enum State {
		LOADING,
		COMPLETE
	}
}
