/*
 * Holds Inspector-assigned references to a scroll view's parent and its content container, exposed
 * read-only.
 */
using UnityEngine;

public class NetworkChatMessageContainer : MonoBehaviour
{
    [SerializeField] private Transform scrollViewParent;
    [SerializeField] private Transform contentContainer;

    public Transform ScrollViewParent => scrollViewParent;
    public Transform ContentContainer => contentContainer;
}
