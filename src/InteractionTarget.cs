/*
 * Base for trigger-driven interactables: Start waits for the gameplay loader before calling the
 * subclass Init, trigger entry dispatches to isPlayer or NotPlayer, and both trigger exit and
 * clearing Interactable tell the InteractionManager to drop this target.
 */
using UnityEngine;
using System.Collections;
using Action = System.Action;

public abstract class InteractionTarget : MonoBehaviour {

    bool _Interactable;
    public Action onInteractableChanged;
    public float TimeToFill;

    protected abstract void Init();

    public abstract void isPlayer();

    public abstract void NotPlayer(Collider other);

    public abstract void Interact(bool byscript = false);

    public abstract void Drop();

    public bool Interactable
    {
        get
        {
            return _Interactable;
        }
        set
        {
            _Interactable = value;
            // Turning interaction off releases this object as the manager's target before
            // listeners hear of the change.
            if (!value)
            {
                SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
            }
            if(onInteractableChanged != null)
            {
                onInteractableChanged();
            }
        }
    }

    private IEnumerator Start()
    {
        while (!SingletonTemporary<LoadGameplayComponent>.GetInstance().isLoaded)
        {
            yield return null;
        }
        Init();
    }

    private void OnTriggerEnter(Collider other)
    {
        // A Player-tagged collider that arrives while not Interactable also goes to NotPlayer.
        if (other.tag == "Player" && Interactable)
        {
            isPlayer();
        }
        else
        {
            NotPlayer(other);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
        }
    }
}
