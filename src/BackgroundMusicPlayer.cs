/*
 * Adds an AudioSource at start that loops the assigned clip as 2D music through the mixer group
 * named "Music", starting from a random offset in the clip, then fades it in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class BackgroundMusicPlayer : Singleton<BackgroundMusicPlayer>
{
	public AudioClip Music;

	private IEnumerator Start()
	{
		var Mixer = new List<AudioMixerGroup>();
		Mixer.AddRange(Resources.FindObjectsOfTypeAll<AudioMixerGroup>());
		var Source = gameObject.AddComponent<AudioSource>();
		Source.outputAudioMixerGroup = Mixer.Find(query => query.name == "Music");
		Source.clip = Music;
		Source.spatialBlend = 0;
		Source.bypassEffects = true;
		Source.bypassListenerEffects = true;
		Source.bypassReverbZones = true;

		Source.time = Random.Range(0f, Source.clip.length);
		Source.loop = true;

		Source.volume = 0;
		Source.Play();
		yield return new WaitForSeconds(.5f);
		while (Source.volume < 1)
		{
			// Rises by a third of the frame time each frame, so from 0 the volume reaches 1 after
			// about three seconds of scaled time.
			Source.volume += Time.deltaTime/3;
			yield return null;
		}
	}
}
