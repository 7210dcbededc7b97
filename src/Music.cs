/*
 * Plays music on the attached AudioSource, scaling its volume by the global
 * MusicManager.MusicVolume against the source volume captured in Awake. Playback can be delayed by
 * delayStart seconds. While enabled, the component checks every second whether playback has
 * stopped, switches between the first two cycle clips and restarts.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class Music : MonoBehaviour
{
	private AudioSource audioSource;
	public AudioClip[] cycleClips = new AudioClip[0];
	public float delayStart = 0.0f;

	private float maxVolume = 1f;
	/// <summary>
	/// Starts at -1 so the first Update applies the volume.
	/// </summary>
	private float previousMusicVolume = -1f;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		maxVolume = audioSource.volume;
		audioSource.volume = 0;
	}

	void OnEnable()
	{
		audioSource = GetComponent<AudioSource>();
		if (delayStart > 0f)
		{
			audioSource.playOnAwake = false;
			audioSource.Stop();
		}
	}

	IEnumerator Start()
	{
		if (cycleClips != null && cycleClips.Length > 0)
			StartCoroutine(CycleClips());

		if (delayStart > 0f)
		{
			yield return new WaitForSeconds(delayStart);

			audioSource.time = 0f;
			audio.Play();
		}
	}

	public void SetMusicToTime(float time)
	{
		audioSource.time = time;
	}

	void Update()
	{
		if (MusicManager.MusicVolume != previousMusicVolume)
		{
			previousMusicVolume = MusicManager.MusicVolume;
			audioSource.volume = Mathf.Lerp(0f, maxVolume, previousMusicVolume);
		}
	}

	IEnumerator CycleClips()
	{
		while (enabled)
		{
			yield return new WaitForSeconds(1.0f);

			if (audioSource.isPlaying == false)
			{
				// With one clip, 1 % 1 is 0, so the same clip replays. A clip matching neither
				// entry replays unchanged.
				if (audioSource.clip == cycleClips[0])
				{
					audioSource.clip = cycleClips[1 % cycleClips.Length];
				}
				else if (audioSource.clip == cycleClips[1 % cycleClips.Length])
				{
					audioSource.clip = cycleClips[0];
				}

				audioSource.Play();
			}
		}
	}
}
