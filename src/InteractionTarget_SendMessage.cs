/*
 * One-shot interaction target. When used, it sends Message to Receiver, can advance the
 * ScriptEditor step, and asks the main camera to play InteractSound by name. It then clears itself
 * from the InteractionManager and destroys its GameObject.
 */
using UnityEngine;


public class InteractionTarget_SendMessage : InteractionTarget
{
    public string text;
    public GameObject Receiver;
    public string Message;
    public bool InteractableByDefault = true;
    public AudioClip InteractSound;
    public bool NextScriptStep;

    protected override void Init()
    {
        Interactable = InteractableByDefault;
    }

    public override void isPlayer()
    {
        // Offers the configured text as the prompt each time the player is in range.
        SingletonTemporary<InteractionManager>.GetInstance().SetTarget(this, TimeToFill, text, true);
    }

    public override void NotPlayer(Collider other)
    {

    }

    public override void Interact(bool byscript = false)
    {
        if (Receiver != null)
            Receiver.SendMessage(Message);

        if(NextScriptStep)
            SingletonTemporary<ScriptEditor>.GetInstance().NextStep();

        if(InteractSound != null)
            Camera.main.SendMessage("PlaySound", InteractSound.name);

        SingletonTemporary<InteractionManager>.GetInstance().ClearTarget(this);
        // Destroying the object makes the target single-use.
        Destroy(gameObject);
    }

    public override void Drop()
    {

    }

    public void Enable()
    {
        Interactable = true;
    }

    public void Disable()
    {
        Interactable = false;
    }
}
