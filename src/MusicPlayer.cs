/*
 * Plays a sequence of clips without gaps by alternating two AudioSources. Start creates the
 * mixer-routed sources and expands Roll into Playlist. SequencePlayer schedules each next clip on
 * the idle source to start when the current one ends. With hasIntro, the first IntroLenth entries
 * play once before the loop repeats from there. Update pauses playback while timeScale is near
 * zero and reschedules on resume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;

public class MusicPlayer : MonoBehaviour
{
    public bool hasIntro;
    public int IntroLenth;
    public Sequencer[] Roll;
    [HideInInspector]
    public List<AudioClip> Playlist = new List<AudioClip>();

    public int Layers = 2;

    List<AudioSource> Sources = new List<AudioSource>();
    AudioSource Audio1;
    AudioSource Audio2;
    bool paused;
    bool firsttime = true;

    void Start()
    {
        // Loading the Audio resources makes their mixer groups visible to FindObjectsOfTypeAll
        // below.
        Resources.LoadAll("Audio");

        List<AudioMixerGroup> Groups = new List<AudioMixerGroup>();
        Groups.AddRange(Resources.FindObjectsOfTypeAll<AudioMixerGroup>());
        AudioMixer master = Groups.Find(query => query.name == "Master").audioMixer;
        master.SetFloat("Sounds", PlayerDataManager.SoundLevel);
        master.SetFloat("Music", PlayerDataManager.MusicLevel);

        for (int i=0;i<Layers;i++)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            source.spatialBlend = 0;
            source.outputAudioMixerGroup = Groups.Find(query => query.name == "Layer" + (i + 1));
            source.playOnAwake = false;
            source.loop = false;
            Sources.Add(source);
        }

        Audio1 = Sources[0];
        // Only the first two sources play, so Layers must be at least 2.
        Audio2 = Sources[1];

        Playlist.Clear();

        foreach (Sequencer Row in Roll)
        {
            for(int i=0;i<Row.RepeatCount;i++)
            {
                // Each row repeats its clip RepeatCount times, so A×2 and B×1 give A, A, B.
                Playlist.Add(Row.Sample);
            }
        }

        StartCoroutine(SequencePlayer());
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    IEnumerator SequencePlayer()
    {
        yield return new WaitForSeconds(0.5f);

        int index = 0;
        Audio1.clip = Playlist[index];

        if (index == 0 && firsttime)
        {
            Audio1.Play();
            firsttime = false;
        }

        while (true)
        {
            Audio2.clip = Playlist[GetIndex(index + 1)];

            // Scheduling on the DSP clock at the current clip's remaining time lets the next clip
            // start without a frame-timing gap.
            Audio2.PlayScheduled(AudioSettings.dspTime + Audio1.clip.length - Audio1.time);

            yield return new WaitForSeconds(Audio1.clip.length);

            Audio1 = Audio1 == Sources[0] ? Sources[1] : Sources[0];
            Audio2 = Audio1 == Sources[0] ? Sources[1] : Sources[0];

            // The net effect is one step forward. From the last index it wraps through GetIndex;
            // otherwise the assigned value is the index after the first increment, so 1 becomes 2.
            index= index++ >= Playlist.Count-1 ? GetIndex(index):index++;
        }
    }

    int GetIndex(int index)
    {
        // For example, five entries with IntroLenth 2 play 0, 1, 2, 3, 4 and then 2, 3, 4
        // repeatedly.
        if (index > Playlist.Count - 1)
        {
            if (hasIntro)
            {
                return IntroLenth;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return index;
        }
    }

    void Update()
    {
        if (!paused && Time.timeScale < 0.1f && Audio1 != null && Audio2 != null)
        {
            Audio1.Pause();
            Audio2.Stop();

            paused = true;
        }

        // On resume the next clip is rescheduled, because the pending one was stopped on pause.
        if (paused && Time.timeScale > 0.1f && Audio1 != null && Audio2 != null && Audio1.clip != null)
        {
            Audio1.UnPause();
            Audio2.PlayScheduled(AudioSettings.dspTime + Audio1.clip.length - Audio1.time);

            paused = false;
        }
    }

    [System.Serializable]
    public struct Sequencer
    {
        public AudioClip Sample;
        public int RepeatCount;
    }
}
