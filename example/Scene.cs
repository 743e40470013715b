using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The engine's part for the interactables: builds the scene, runs the player's actions and steps
// one frame after each.
internal sealed class Scene : IDisposable
{
    public readonly FPEInventoryManagerScript inventory;
    public readonly Dictionary<string, FPEInteractableActivateScript> interactables = new Dictionary<string, FPEInteractableActivateScript>();
    private readonly List<GameObject> objects = new List<GameObject>();

    public Scene()
    {
        inventory = Create("FPEInteractionManager", null).AddComponent<FPEInventoryManagerScript>();
        Add<BasementDoorInteractable>("BasementDoor");
        Add<ToolboxInteractable>("Toolbox");
        Add<BackPassageDoorInteractable>("BackPassageDoor");
    }

    private GameObject Create(string name, GameObject parent)
    {
        GameObject obj = new GameObject(name);
        if (parent != null) obj.transform.SetParent(parent.transform);
        objects.Add(obj);
        return obj;
    }

    // The interactable under a parent that holds its Animator, with its AudioSource and a blank
    // placeholder clip for each clip field, named after the field.
    private void Add<T>(string name) where T : FPEInteractableActivateScript, new()
    {
        GameObject parent = Create(name + "Frame", null);
        parent.AddComponent<Animator>();
        GameObject obj = Create(name, parent);
        obj.AddComponent<AudioSource>();
        T script = obj.AddComponent<T>();
        foreach (FieldInfo field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(script, AudioClip.Create(field.Name, 0, 1, 44100, false));
        }
        interactables[name] = script;
    }

    // One engine frame: every behaviour's Update.
    public void Step()
    {
        foreach (GameObject obj in objects)
        {
            foreach (Component component in obj.GetComponents())
            {
                if (component is MonoBehaviour) component.SendMessage("Update");
            }
        }
    }

    // Runs one action ("take ITEM", "use OBJECT" or "unlock OBJECT"); returns an error, or null.
    public string Run(string verb, string target)
    {
        FPEInteractableActivateScript script;
        switch (verb)
        {
            case "take":
                FPEInventoryManagerScript.eInventoryItems item;
                if (!Enum.TryParse(target, out item) || !Enum.IsDefined(item)) return "no item named " + target;
                inventory.addInventoryItem(item);
                return null;
            case "use":
                if (!interactables.TryGetValue(target, out script)) return "no object named " + target;
                script.activate();
                return null;
            case "unlock":
                if (!interactables.TryGetValue(target, out script)) return "no object named " + target;
                BackPassageDoorInteractable door = script as BackPassageDoorInteractable;
                if (door == null) return target + " has no unlock()";
                door.unlock();
                return null;
        }
        return "unknown action " + verb;
    }

    // Prompt, sounds played and triggers set since the last report, for each interactable.
    public IEnumerable<string> Report()
    {
        foreach (KeyValuePair<string, FPEInteractableActivateScript> pair in interactables)
        {
            AudioSource audio = pair.Value.GetComponent<AudioSource>();
            Animator animator = pair.Value.gameObject.GetComponentInParent<Animator>();
            List<string> sounds = audio.played.ConvertAll(c => c == null ? "(none)" : c.name);
            yield return string.Format("  {0,-16} prompt=\"{1}\" sound={2} trigger={3}", pair.Key, pair.Value.interactionString,
                sounds.Count == 0 ? "-" : string.Join(",", sounds), animator.triggers.Count == 0 ? "-" : string.Join(",", animator.triggers));
            audio.played.Clear();
            animator.triggers.Clear();
        }
    }

    public void Dispose()
    {
        foreach (GameObject obj in objects) UnityEngine.Object.Destroy(obj);
    }
}
