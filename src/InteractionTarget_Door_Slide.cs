/*
 * Sliding double door. Opening moves DoorLeft to local y = yopen and DoorRight to y = -yopen,
 * keeping x and z, and closing returns both to their starting positions. A lock property drives
 * the button materials and onInteractableChanged, and one 0–1 time value is shared by the open and
 * close coroutines. The NavMeshObstacle is off only while the door is fully open. Scripted
 * Interact calls get past the lock. A positive CallDelay makes the first opening wait with the
 * buttons on the Wait material before the doors move.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;


public class InteractionTarget_Door_Slide : InteractionTarget
{
    bool _isLocked;
    public bool isLocked
    {
        get { return _isLocked; }
        set
        {
            _isLocked = value;
            Interactable = !value;

            if (isOpen)
            {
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
    public float speed = 1;
    public float yclosed = 0.1f;
    public float yopen = -1.2f;
    /// <summary>
    /// Seconds to wait on the first opening. IEOpen counts it down to zero and it is not restored,
    /// so later openings start at once.
    /// </summary>
    public float CallDelay;

    public Material Locked;
    public Material Unlocked;
    public Material Wait;

    public AudioClip MoveSound;
    public AudioClip StopSound;
    AudioSource Source;
    NavMeshObstacle Obstacle;


    Transform DoorLeft;
    Transform DoorRight;
    MeshRenderer UI1;
    MeshRenderer UI2;

    Vector3 DoorLeftPosClosed;
    Vector3 DoorLeftPosOpen;
    Vector3 DoorRightPosClosed;
    Vector3 DoorRightPosOpen;

    float time;

    protected override void Init()
    {
        Obstacle = GetComponent<NavMeshObstacle>();

        
        var allMixers = new List<AudioMixerGroup>();
        allMixers.AddRange(Resources.FindObjectsOfTypeAll<AudioMixerGroup>());
        Source = this.gameObject.AddComponent<AudioSource>();
        // Unlike the move and stop sounds, playOnAwake is left at its default here.
        Source.outputAudioMixerGroup = allMixers.Find(query => query.name == "Effects");

        DoorLeft = transform.FindChild("Doors/DoorLeft");
        DoorRight = transform.FindChild("Doors/DoorRight");
        UI1 = transform.FindChild("Button1/UI").GetComponent<MeshRenderer>();
        UI2 = transform.FindChild("Button2/UI").GetComponent<MeshRenderer>();

        DoorLeftPosClosed = DoorLeft.localPosition;
        DoorRightPosClosed = DoorRight.localPosition;
        DoorLeftPosOpen = new Vector3(DoorLeftPosClosed.x, yopen, DoorLeftPosClosed.z);
        // The signs are opposite: with yopen -1.2, DoorLeft ends at y -1.2 and DoorRight at y 1.2.
        DoorRightPosOpen = new Vector3(DoorRightPosClosed.x, -yopen, DoorRightPosClosed.z);

        // Assigned after UI1 and UI2 are found, because the setter swaps their materials.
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
        // byscript lets a scripted call open or close a locked door, which the player cannot do.
        if (isLocked && !byscript)
            return;
        StopAllCoroutines();
        if (isOpen) Close(byscript);
        else Open(byscript);
    }

    void Open(bool byscript = false)
    {
        isOpen = true;
        // The move sound loops through any call delay and the slide, until PlaySound(StopSound,
        // false) replaces it.
        PlaySound(MoveSound, true);
        if (!byscript) UpdateTarget();
        StartCoroutine(IEOpen());
    }

    IEnumerator IEOpen()
    {
        // For example, a CallDelay of 3 keeps the buttons on Wait and Interactable false for about
        // three seconds of frames, then restores Unlocked before the slide begins.
        if(CallDelay > Mathf.Epsilon)
        {
            Interactable = false;
            UI1.sharedMaterial = Wait;
            UI2.sharedMaterial = Wait;
            if (onInteractableChanged != null)
                onInteractableChanged();
            while (CallDelay > 0)
            {
                CallDelay -= Time.deltaTime;
                yield return null;
            }
            // Set to exactly 0, so the prompt stops offering "Call" and later openings skip the
            // wait.
            CallDelay = 0;
            Interactable = true;
            UI1.sharedMaterial = Unlocked;
            UI2.sharedMaterial = Unlocked;
            if (onInteractableChanged != null)
                onInteractableChanged();
        }
        while (time < 1f)
        {
            DoorLeft.localPosition = Vector3.Lerp(DoorLeftPosClosed, DoorLeftPosOpen, time);
            DoorRight.localPosition = Vector3.Lerp(DoorRightPosClosed, DoorRightPosOpen, time);
            // With speed 1, the slide takes about one second after any delay.
            time += Time.deltaTime * speed;
            yield return null;
        }
        DoorLeft.localPosition = DoorLeftPosOpen;
        DoorRight.localPosition = DoorRightPosOpen;
        time = 1;
        yield return null;
        PlaySound(StopSound, false);
        // Agents can path through only after both doors have finished opening.
        Obstacle.enabled = false;
    }

    void Close(bool byscript = false)
    {
        isOpen = false;
        PlaySound(MoveSound, true);
        if (!byscript) UpdateTarget();
        StartCoroutine(IEClose());
    }

    IEnumerator IEClose()
    {
        // The obstacle is enabled before the doors start to close.
        Obstacle.enabled = true;
        while (time > 0)
        {
            DoorLeft.localPosition = Vector3.Lerp(DoorLeftPosClosed, DoorLeftPosOpen, time);
            DoorRight.localPosition = Vector3.Lerp(DoorRightPosClosed, DoorRightPosOpen, time);
            time -= Time.deltaTime * speed;
            yield return null;
        }
        DoorLeft.localPosition = DoorLeftPosClosed;
        DoorRight.localPosition = DoorRightPosClosed;
        time = 0;
        yield return null;
        PlaySound(StopSound, false);
    }

    void UpdateTarget()
    {
        SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
        if (!isLocked)
            SingletonTemporary<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, isOpen ? "Close" : CallDelay > Mathf.Epsilon ? "Call" : "Open", true);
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

    void PlaySound(AudioClip clip, bool loop)
    {
        // Stopping first cuts off the looping move sound when the stop sound starts.
        Source.Stop();
        Source.clip = clip;
        Source.loop = loop;
        Source.Play();
    }

}
