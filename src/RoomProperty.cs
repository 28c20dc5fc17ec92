/*
 * Holds a networked room's settings: mode, name, auto-connect, player count and offline flag, with
 * setters for the name and the offline state.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "RoomProperty", menuName = "ScriptableObjects/RoomProperty", order = 1)]
public class RoomProperty : ScriptableObject
{
    public enum GameMode
    {
        Shared,
        Private
    }

    [Header("Room configuration")]
    [SerializeField] private GameMode gameMode;
    [SerializeField] private string roomName = "SampleFusion";
    [SerializeField] private bool connectOnStart = true;
    [Tooltip("Set it to 0 to use the DefaultPlayers value, from the Global NetworkProjectConfig (simulation section)")]
    [SerializeField] private int playerCount;
    [SerializeField] private bool isOffline;

    public GameMode GameModeType => gameMode;
    public string RoomName => roomName;
    public bool ConnectOnStart => connectOnStart;
    public int PlayerCount => playerCount;
    public bool IsOffline => isOffline;

    /// <summary>
    /// The setter changes the shared asset, so every object referencing it sees the new name.
    /// </summary>
    public void SetSessionName(string value)
    {
        roomName = value;
    }

    /// <summary>
    /// Passing true marks the room as offline.
    /// </summary>
    public void SetRoomStatus(bool state)
    {
        isOffline = state;
    }
}
