/*
 * Holds the scene list a portal writes and the loading scene reads, plus a per-scene background
 * lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The destination scenes the loading scene takes the player to next, and each destination's
/// background.
/// </summary>
[CreateAssetMenu(fileName = "DestinationSettings", menuName = "ScriptableObjects/DestinationSettings", order = 1)]
public class DestinationSettings : ScriptableObject
{
    [SerializeField] private List<DestinationInformation> destinations = new List<DestinationInformation>();
    [SerializeField] private List<string> destinationScenes = new List<string>();

    public List<string> Scenes => destinationScenes;

    public void DestinationScenes(List<string> scenes)
    {
        // Copies the list, so later changes to the caller's list do not reach the stored one.
        destinationScenes = new List<string>(scenes);
    }

    public DestinationInformation? DestinationInfo(string sceneId)
    {
        // Returns the first entry whose sceneId matches, or null when none does, which is why the
        // return type is a nullable struct.
        foreach (var destination in destinations)
        {
            if (destination.sceneId == sceneId)
                return destination;
        }
        return null;
    }
}

[Serializable]
public struct DestinationInformation
{
    public string sceneId;
    public Sprite destinationBackground;
}
