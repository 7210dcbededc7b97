/*
 * Runs web downloads for scripts that are not MonoBehaviours or may go away before the reply: each
 * LoadURL makes a NetJob and fetches it through WWW in a coroutine on this persistent object, then
 * calls the job's handler with the outcome.
 */
using System.Collections;
using UnityEngine;

public class NetConnection : MonoBehaviour {
	public static NetConnection Instance;

	void Awake() {
		Instance = this;
	}

	public void LoadURL(string url, NetJob.ResultHandler callback) {
		StartCoroutine(RunJob(new NetJob(url, callback)));
	}

	/// <summary>
	/// On an error the handler gets false with the job's empty text and null bytes.
	/// </summary>
	IEnumerator RunJob(NetJob job) {
		WWW download = new WWW(job.url);
		yield return download;

		job.error = !string.IsNullOrEmpty(download.error);
		if (!job.error) {
			job.result = download.text;
			job.resultBytes = download.bytes;
		}
		job.state = NetJob.State.COMPLETE;

		((NetJob.ResultHandler)job.callbackFunction)(!job.error, job.result, job.resultBytes, job.callbackText);
	}
}
