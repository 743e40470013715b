/*
 * Drives the example scene's interactables through Scene.Run and Scene.Step, then checks their
 * prompts, played sounds and animator triggers. Played and Triggers clear whatever they read, so
 * each check sees only what the latest action produced. AssertKeyRules holds the shared locked,
 * unlock and open sequence for the keycard door and the toolbox.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The three interactables in the example's scene, driven as the player and the engine drive them.
public class SceneTests
{
    private static string Played(Scene scene, string name)
    {
        var audio = scene.interactables[name].GetComponent<AudioSource>();
        // Clip names are joined with commas, so two sounds played in one step would read as "a,b".
        string sounds = string.Join(",", audio.played.Select(c => c.name));
        audio.played.Clear();
        return sounds;
    }

    private static string Triggers(Scene scene, string name)
    {
        // The Animator is looked up in the interactable's parents, so triggers are read from an
        // animator above it.
        var animator = scene.interactables[name].gameObject.GetComponentInParent<Animator>();
        string triggers = string.Join(",", animator.triggers);
        animator.triggers.Clear();
        return triggers;
    }

    // Use without the item, take it, then use twice: locked, unlock prompt, unlocked, opened.
    private static void AssertKeyRules(Scene scene, string name, string item)
    {
        scene.Run("use", name);
        scene.Step();
        Assert.Equal("It's locked.", scene.interactables[name].interactionString);
        Assert.Equal("doorLockedSound", Played(scene, name));

        scene.Run("take", item);
        scene.Step();
        Assert.Equal("Unlock", scene.interactables[name].interactionString);

        scene.Run("use", name);
        scene.Step();
        Assert.Equal("Open", scene.interactables[name].interactionString);
        Assert.Equal("doorUnlockSound", Played(scene, name));
        // Unlocking plays the unlock sound but fires no trigger; only the next use opens.
        Assert.Equal("", Triggers(scene, name));

        scene.Run("use", name);
        scene.Step();
        Assert.Equal("OpenDoor", Triggers(scene, name));
        Assert.Equal("doorOpenSound", Played(scene, name));
    }

    [Fact]
    public void KeycardDoorUnlocksWithTheKeycardThenOpens()
    {
        using var scene = new Scene();
        AssertKeyRules(scene, "BasementDoor", "KEYCARD");
    }

    [Fact]
    public void ToolboxOpensWithItsKeyAndNotTheKeycard()
    {
        using var scene = new Scene();
        scene.Run("take", "KEYCARD");
        scene.Step();
        // Taking the keycard leaves the toolbox prompt empty, so the keycard does not count for
        // it.
        Assert.Equal("", scene.interactables["Toolbox"].interactionString);
        AssertKeyRules(scene, "Toolbox", "TOOLBOXKEY");
    }

    [Fact]
    public void BackPassageDoorOpensOnlyAfterUnlock()
    {
        using var scene = new Scene();
        // The lock state is set directly on the interactable instead of through an item.
        scene.interactables["BackPassageDoor"].interactionString = "locked";
        scene.Run("use", "BackPassageDoor");
        scene.Step();
        // Using the door while it is locked clears the prompt and fires no trigger.
        Assert.Equal("", scene.interactables["BackPassageDoor"].interactionString);
        Assert.Equal("", Triggers(scene, "BackPassageDoor"));

        // Unlock returns null and sets the prompt to "open" at once, with no Step needed.
        Assert.Null(scene.Run("unlock", "BackPassageDoor"));
        Assert.Equal("open", scene.interactables["BackPassageDoor"].interactionString);
        scene.Run("use", "BackPassageDoor");
        scene.Step();
        Assert.Equal("OpenDoor", Triggers(scene, "BackPassageDoor"));
    }
}
