/*
 * Exposes a Transform assigned in the Inspector as a read-only ParentTransform.
 */
using UnityEngine;

public class WardrobeRootProperty : MonoBehaviour
{
    [SerializeField] private Transform parentTransform;
    public Transform ParentTransform => parentTransform;
}
