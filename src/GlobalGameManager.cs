/*
 * Keeps one copy alive across scene loads and builds the plain C# services once, in the Awake of
 * that copy.
 */
using UnityEngine;

/// <summary>
/// The persistent singleton every scene reaches: the player's, room's and session's data assets and
/// the game-wide services created here.
/// </summary>
public class GlobalGameManager : MonoBehaviour
{
    public static GlobalGameManager Instance { get; private set; }

    [SerializeField] private PlayerProperty playerProperty;
    [SerializeField] private RoomProperty roomProperty;
    [SerializeField] private SessionDataSettings sessionDataSettings;
    [SerializeField] private ChatNotificationEffect chatNotificationEffect;

    public PlayerProperty PlayerProperty => playerProperty;
    public RoomProperty RoomProperty => roomProperty;
    public SessionDataSettings SessionDataSettings => sessionDataSettings;

    public APICall APICall { get; private set; }
    public ChatController ChatController { get; private set; }
    public GameManager GameManager { get; private set; }
    public NetworkGameObjectManager NetworkGameObjectManager { get; private set; }
    public InputActionManager InputActionManager { get; private set; }

    private void Awake()
    {
        // A later copy, such as one in a newly loaded scene, destroys itself and returns before
        // creating services, so the first instance's services stay the only ones.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        APICall = new APICall();
        // The chat controller gets the notification effect assigned in the inspector; the other
        // services take no arguments.
        ChatController = new ChatController(chatNotificationEffect);
        GameManager = new GameManager();
        NetworkGameObjectManager = new NetworkGameObjectManager();
        InputActionManager = new InputActionManager();
    }
}
