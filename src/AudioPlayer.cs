/*
 * Plays named or randomly chosen clips from the Clips list through a small pool of AudioSources
 * that Awake adds to this object, all routed to the mixer group named by MixerLayer. Each public
 * play method sets CurrentClip and hands it to PlayCurrentClip, which rotates through the pool so
 * a new sound can start while the previous one is still playing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class AudioPlayer : MonoBehaviour
{
    public enum AudioSpread
    {
        _2D,
        _3D
    }

    public string MixerLayer = "ZombieSound";
    public AudioSpread Spread = AudioSpread._3D;
    public List<AudioClip> Clips;

    /// <summary>
    /// Scratch list reused by GetRandomClip and cleared on each call, so matches from an earlier
    /// key never carry over.
    /// </summary>
    List<AudioClip> FilteredClips = new List<AudioClip>();

    /// <summary>
    /// Pool index for the next play; it wraps to 0 once it reaches Sources.Count.
    /// </summary>
    int currentplay;

    List<AudioSource> Sources = new List<AudioSource>();
    AudioSource CurrentSource;
    AudioClip CurrentClip;
    const int Layers = 2;

    void Awake()
    {
        var allMixers = new List<AudioMixerGroup>();
        allMixers.AddRange(Resources.FindObjectsOfTypeAll<AudioMixerGroup>());
        for (int i = 0; i < Layers; i++)
        {
            var newsource = gameObject.AddComponent<AudioSource>();
            if (Spread == AudioSpread._2D)
                newsource.spatialBlend = 0;
            if (Spread == AudioSpread._3D)
                newsource.spatialBlend = 1;
            // List.Find yields null when no group has that name, which leaves the source without a
            // mixer group.
            newsource.outputAudioMixerGroup = allMixers.Find(query => query.name == MixerLayer);
            newsource.playOnAwake = false;
            newsource.loop = false;
            Sources.Add(newsource);
        }
    }

    public void PlaySound(string clipname)
    {
        CurrentClip = GetClip(clipname);
        if (CurrentClip == null)
            return;
        // GetClip returns null for an unknown name, so nothing is played and the rotation index is
        // not advanced.
        PlayCurrentClip();
    }

    public void PlaySoundRandom()
    {
        CurrentClip = Clips[Utils.RandomRange(0,Clips.Count - 1)];
        PlayCurrentClip();
    }

    public void PlaySoundRandomFiltered(string key)
    {
        CurrentClip = GetRandomClip(key);
        PlayCurrentClip();
    }

    void PlayCurrentClip()
    {
        if (CurrentClip == null)
            return;
        // With Layers = 2 the sources are used in the order 0, 1, 0, 1 and so on, so a third
        // overlapping sound restarts source 0 and cuts off what it was playing.
        if (currentplay >= Sources.Count)
            currentplay = 0;
        CurrentSource = Sources[currentplay];
        CurrentSource.clip = CurrentClip;
        CurrentSource.Play();
        currentplay++;
    }

    AudioClip GetClip(string clipname)
    {
        for (int i = 0; i < Clips.Count; i++)
        {
            if (Clips[i].name == clipname)
            {
                return Clips[i];
            }
        }
        return null;
    }

    AudioClip GetRandomClip(string key)
    {
        FilteredClips.Clear();
        for (int i = 0; i < Clips.Count; i++)
        {
            // This is a substring match, so the key "Hit" selects both "Hit1" and "BigHit".
            if (Clips[i].name.Contains(key))
            {
                FilteredClips.Add(Clips[i]);
            }
        }
        if (FilteredClips.Count == 0)
        {
            // On no match this logs an error and returns null, and PlayCurrentClip then plays
            // nothing.
            Debug.LogError("Cannot play " + key, this);
            return null;
        }
        return FilteredClips[Utils.RandomRange(0, FilteredClips.Count - 1)];
    }
}
