/*
 * Keeps a door shut until unlock is called: activating it while locked blanks its prompt, and once
 * unlocked fires the parent Animator's OpenDoor trigger.
 */
using UnityEngine;


public class BackPassageDoorInteractable : FPEInteractableActivateScript 
{
    private bool isLocked = true;
    
    public override void Awake() {
        base.Awake();
    }
    
    public override void activate() {
        if(!isLocked) {
            this.gameObject.GetComponentInParent<Animator>().SetTrigger("OpenDoor");
        } else {
            interactionString = string.Empty;
        }
    }
    public void unlock() {
        isLocked = false;
        interactionString = "open";
    }
}
