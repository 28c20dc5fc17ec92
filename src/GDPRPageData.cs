/*
 * Holds a GDPR page's title and multi-line description text as an editable asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GDPRPageData", menuName = "ScriptableObjects/GDPR Page Data")]
public class GDPRPageData : ScriptableObject
{
    [Header("Page Content")]
    public string titleText;

    [TextArea(5, 15)]
    public string descriptionText;
}
