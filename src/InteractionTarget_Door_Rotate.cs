/*
 * Hinged door that swings its "Door" child around Y between ClosedRotation and OpenRotation, with
 * button panels that show the Locked or Unlocked material. Interact toggles the door while it is
 * unlocked. Open and Close set isOpen at once, start a coroutine that moves the shared time value,
 * and play MoveSound and then StopSound. The NavMeshObstacle is enabled while closing and turns
 * off only once the door is fully open.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class InteractionTarget_Door_Rotate : InteractionTarget
{
    bool _isLocked;
    public bool isLocked
    {
        get { return _isLocked; }
        // Every assignment, including the first one in Init, closes an open door, swaps both
        // button materials and raises onInteractableChanged.
        set
        {
            _isLocked = value;
            Interactable = !value;

            if (isOpen)
            {
                // Halts an opening swing before the close coroutine starts, so only one coroutine
                // drives time.
                StopAllCoroutines();
                Close(false);
            }

            if (value)
            {
                UI1.sharedMaterial = Locked;
                UI2.sharedMaterial = Locked;
                if (onInteractableChanged != null)
                    onInteractableChanged();
            }
            else
            {
                UI1.sharedMaterial = Unlocked;
                UI2.sharedMaterial = Unlocked;
                if (onInteractableChanged != null)
                    onInteractableChanged();
            }
        }
    }

    bool isOpen;
    public bool LockedByDefault;
    public float ClosedRotation;
    public float OpenRotation;
    public float speed = 1;

    public Material Locked;
    public Material Unlocked;

    public AudioClip MoveSound;
    public AudioClip StopSound;
    AudioSource Source;
    NavMeshObstacle Obstacle;

    Quaternion QOpen;
    Quaternion QClosed;
    Transform Door;
    MeshRenderer UI1;
    MeshRenderer UI2;

    /// <summary>
    /// Shared 0–1 progress from closed to open. Both coroutines continue from its current value, so
    /// reversing mid-swing moves back from the door's present angle.
    /// </summary>
    float time;
    protected override void Init()
    {
        Obstacle = GetComponent<NavMeshObstacle>();

        var allMixers = new List<AudioMixerGroup>();
        allMixers.AddRange(Resources.FindObjectsOfTypeAll<AudioMixerGroup>());
        Source = this.gameObject.AddComponent<AudioSource>();
        Source.playOnAwake = false;
        Source.outputAudioMixerGroup = allMixers.Find(query => query.name == "Effects");

        // These child paths are fixed: the prefab must contain Door, Button1/UI and Button2/UI.
        Door = transform.FindChild("Door");
        UI1 = transform.FindChild("Button1/UI").GetComponent<MeshRenderer>();
        UI2 = transform.FindChild("Button2/UI").GetComponent<MeshRenderer>();

        QOpen = Quaternion.Euler(0, OpenRotation, 0);
        QClosed = Quaternion.Euler(0, ClosedRotation, 0);

        // Assigned last because the setter writes to UI1 and UI2.
        isLocked = LockedByDefault;
    }

    public override void isPlayer()
    {
        UpdateTarget();
    }

    public override void NotPlayer(Collider other)
    {

    }

    public override void Interact(bool byscript = false)
    {
        if (isLocked)
            return;
        StopAllCoroutines();
        // Reversing goes through Close or Open, which restart the animation from the current time.
        if (isOpen) Close(byscript);
        else Open(byscript);
    }

    void Open(bool byscript = false)
    {
        isOpen = true;
        PlaySound(MoveSound, false);
        // Scripted calls do not refresh the interaction prompt.
        if (!byscript) UpdateTarget();
        StartCoroutine(IEOpen());
    }

    IEnumerator IEOpen()
    {
        while (time < 1f)
        {
            Door.localRotation = Quaternion.Lerp(QClosed, QOpen, time);
            // With speed 2, time goes from 0 to 1 in about half a second.
            time += Time.deltaTime * speed;
            yield return null;
        }
        Door.localRotation = QOpen;
        time = 1;
        yield return null;
        PlaySound(StopSound, false);
        // Agents are blocked until the door has fully opened.
        Obstacle.enabled = false;
    }

    void Close(bool byscript = false)
    {
        isOpen = false;
        PlaySound(MoveSound, false);
        if (!byscript) UpdateTarget();
        StartCoroutine(IEClose());
    }

    IEnumerator IEClose()
    {
        // The obstacle is enabled before the door moves, so the doorway is blocked for the whole
        // close.
        Obstacle.enabled = true;
        while (time > 0)
        {
            Door.localRotation = Quaternion.Lerp(QClosed, QOpen, time);
            time -= Time.deltaTime * speed;
            yield return null;
        }
        Door.localRotation = QClosed;
        time = 0;
        yield return null;
        PlaySound(StopSound, false);
    }

    public override void Drop()
    {

    }

    public void Lock()
    {
        isLocked = true;
    }

    public void Unlock()
    {
        isLocked = false;
    }

    void UpdateTarget()
    {
        SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
        // A locked door gets no new prompt after the old one is cleared.
        if (!isLocked)
            SingletonTemporary<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, isOpen ? "Close" : "Open", true);
    }

    void PlaySound(AudioClip clip, bool loop)
    {
        // Stopping first lets StopSound replace MoveSound.
        Source.Stop();
        Source.clip = clip;
        Source.loop = loop;
        Source.Play();
    }
}
