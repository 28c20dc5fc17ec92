/*
 * A ScriptableObject asset, created from the ScriptableObjects menu, that holds two scene names
 * set in the Inspector. The first is the destination; the second sits in a nested serializable
 * class. This code only reads both names, through getter methods.
 */
using System;
using UnityEngine;

/// <summary>
/// Names a destination scene and the scene connected to it (loaded additively).
/// </summary>
[CreateAssetMenu(fileName = "SceneLabelsData", menuName = "ScriptableObjects/SceneLabelsData", order = 1)]
public class SceneLabelsData : ScriptableObject
{
    [SerializeField] private string firstDestinationSceneName;
    [SerializeField] private ConnectedDestinationsData connectedDestinations = new ConnectedDestinationsData();

    public ConnectedDestinationsData ConnectedDestinations => connectedDestinations;

    public string FirstDestinationSceneName() => firstDestinationSceneName;

    [Serializable]
    public class ConnectedDestinationsData
    {
        [SerializeField] private string secondDestinationSceneName;

        public string SecondDestinationSceneName() => secondDestinationSceneName;
    }
}
