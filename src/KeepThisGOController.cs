using UnityEngine;

/// <summary>
/// Marks an object of an additive scene that SceneStoreHandler keeps when it strips the scene.
/// </summary>
public class KeepThisGOController : MonoBehaviour
{
}
