/*
 * Drives a lockable toolbox door whose prompt switches to Unlock once the inventory holds the
 * toolbox key. Activation opens, unlocks or reports locked, and plays a matching clip through the
 * object's AudioSource.
 */
using UnityEngine;

public class ToolboxInteractable : FPEInteractableActivateScript {

    public AudioClip doorOpenSound;
    public AudioClip doorLockedSound;
    public AudioClip doorUnlockSound;
    /// <summary>
    /// Starts true and only activate clears it; nothing here sets it back, so an unlocked toolbox
    /// stays unlocked.
    /// </summary>
    bool isLocked = true;

    public override void Awake ()
    {
        base.Awake();
    }
    
    void Update () {
        // Runs every frame but changes the prompt only while locked, so the Open text set in
        // activate survives after unlocking.
        if (GameObject.Find("FPEInteractionManager").GetComponent<FPEInventoryManagerScript>().hasInventoryItem(FPEInventoryManagerScript.eInventoryItems.TOOLBOXKEY) > 0 && isLocked == true)
        {
            interactionString = "Unlock";
        }
    }

    public override void activate ()
    {
     	//call this function to activate the behavior of this object!
                if (isLocked == false)
                {
                    // Checked before the unlock branch, so the use that unlocks does not also open
                    // the door; a second use opens it.
                    this.gameObject.GetComponentInParent<Animator>().SetTrigger("OpenDoor");
                    this.gameObject.GetComponent<AudioSource>().clip = doorOpenSound;
                    this.gameObject.GetComponent<AudioSource>().Play(); 
                }

                 if (GameObject.Find("FPEInteractionManager").GetComponent<FPEInventoryManagerScript>().hasInventoryItem(FPEInventoryManagerScript.eInventoryItems.TOOLBOXKEY) > 0)//make sure we have the tool box key
                 {
                    if (isLocked == true)
                        {
                            isLocked = false;
                            interactionString = "Open";
                            this.gameObject.GetComponent<AudioSource>().clip = doorUnlockSound;
                            this.gameObject.GetComponent<AudioSource>().Play();

                        }
                    }
                 else if (isLocked == true)
                 {
                    // Without the key, each use while locked sets this prompt and plays the locked sound.
                    interactionString = "It's locked.";
                     this.gameObject.GetComponent<AudioSource>().clip = doorLockedSound;
                     this.gameObject.GetComponent<AudioSource>().Play();
                 }
     }
}
