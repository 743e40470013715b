// Stand-in for the first-person kit's two classes that the interactables use; no registry serves
// the kit.
using System.Collections.Generic;
using UnityEngine;

// An object the player can use: the prompt it shows, and activate() when the player uses it.
public class FPEInteractableActivateScript : MonoBehaviour
{
    public string interactionString = string.Empty;

    public virtual void Awake() { }

    public virtual void activate() { }
}

// The player's inventory, held by the interaction manager object.
public class FPEInventoryManagerScript : MonoBehaviour
{
    public enum eInventoryItems { KEYCARD, TOOLBOXKEY }

    private readonly Dictionary<eInventoryItems, int> items = new Dictionary<eInventoryItems, int>();

    public void addInventoryItem(eInventoryItems item)
    {
        items[item] = hasInventoryItem(item) + 1;
    }

    // How many of the item are held.
    public int hasInventoryItem(eInventoryItems item)
    {
        int count;
        return items.TryGetValue(item, out count) ? count : 0;
    }
}
