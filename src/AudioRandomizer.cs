/*
 * On Awake, varies the sibling AudioSource: volume within a fifth either way, pitch between 0.8
 * and 1.2, and a random start point in its clip.
 */
using UnityEngine;

public class AudioRandomizer : MonoBehaviour
{
    void Awake()
    {
        AudioSource _thisSource = gameObject.GetComponent<AudioSource>();
        _thisSource.volume = Random.Range(_thisSource.volume - (_thisSource.volume/5), _thisSource.volume + (_thisSource.volume / 5));
        _thisSource.pitch = Random.Range(0.8f, 1.2f);
        _thisSource.time = Random.Range(0.0f, _thisSource.clip.length);
    }
}
