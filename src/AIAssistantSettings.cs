/*
 * An empty settings asset that can be created from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AIAssistantSettings", menuName = "ScriptableObjects/AIAssistantSettings", order = 1)]
public class AIAssistantSettings : ScriptableObject
{
}
