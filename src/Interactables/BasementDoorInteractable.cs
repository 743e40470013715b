/*
 * Keeps a door locked until the player holds a keycard. While one is held, the prompt becomes
 * Unlock. Activating then unlocks the door with a sound, and only a later activation opens it,
 * because the open branch is checked before isLocked is cleared.
 */
using UnityEngine;


public class BasementDoorInteractable : FPEInteractableActivateScript {
    
    public AudioClip doorOpenSound;
    public AudioClip doorLockedSound;
    public AudioClip doorUnlockSound;
    private bool isLocked = true;
    
    public override void Awake() {
        base.Awake();
    }
    
    /// <summary>
    /// Runs every frame and finds the inventory by object name; it only changes the prompt and
    /// never unlocks the door.
    /// </summary>
    private void Update() {
        if (GameObject.Find("FPEInteractionManager").GetComponent<FPEInventoryManagerScript>().hasInventoryItem(FPEInventoryManagerScript.eInventoryItems.KEYCARD) > 0) {
            if(isLocked) {
                interactionString = "Unlock";
            }
        }
    }
    
    public override void activate() {
        if(!isLocked) {
            this.gameObject.GetComponentInParent<Animator>().SetTrigger("OpenDoor");
            this.gameObject.GetComponent<AudioSource>().clip = doorOpenSound;
            this.gameObject.GetComponent<AudioSource>().Play();
        }
        if (GameObject.Find("FPEInteractionManager").GetComponent<FPEInventoryManagerScript>().hasInventoryItem(FPEInventoryManagerScript.eInventoryItems.KEYCARD) > 0) {
            if(isLocked) {
                isLocked = false;
                interactionString = "Open";
                this.gameObject.GetComponent<AudioSource>().clip = doorUnlockSound;
                this.gameObject.GetComponent<AudioSource>().Play();
            }
        } else if(isLocked) {
            interactionString = "It's locked.";
            this.gameObject.GetComponent<AudioSource>().clip = doorLockedSound;
            this.gameObject.GetComponent<AudioSource>().Play();
        }
    }
}
