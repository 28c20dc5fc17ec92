/*
 * Defines an NPC as an asset: name, id, lines of dialogue and the origin area it belongs to.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NPCProperty", menuName = "ScriptableObjects/NPCProperty", order = 1)]
public class NPCProperty : ScriptableObject
{
    public enum NpcOrigin
    {
        Lobby,
        Malta,
        Genova,
        MCC
    }

    [Header("Properties")]
    [SerializeField] private string npcName = "DefaultName";
    [SerializeField] private int npcID;
    [SerializeField] private string[] npcDialogue;

    public NpcOrigin npcOrigin = NpcOrigin.Lobby;

    public string NPCName => npcName;
    public int NPCId => npcID;
    /// <summary>
    /// Returns the serialized array itself, so a caller that changes its elements changes the
    /// asset.
    /// </summary>
    public string[] NPCDialogue => npcDialogue;
}
