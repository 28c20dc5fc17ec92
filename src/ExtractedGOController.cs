/*
 * Only stores a scene key string on its GameObject.
 */
using UnityEngine;

public class ExtractedGOController : MonoBehaviour
{
    public string sourceSceneKey;
}
