/*
 * Asset data for one assistant dialogue: an ID, a display type, per-language description entries,
 * optional key/value placeholder pairs and button label overrides. DialogueFlow links each asset
 * to a previous, a next and an optional asset, so dialogues form a graph of asset references that
 * code can walk through DialogueFlowData. All these references are set in the Inspector, and
 * nothing here checks them.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AIAssistantData", menuName = "ScriptableObjects/AIAssistantData", order = 1)]
public class AIAssistantData : ScriptableObject
{
    [SerializeField] private string dialogueID;
    public bool excludeFromLanguagePagination = false;
    /// <summary>
    /// Any of its three links may be left unassigned, in which case the matching property returns
    /// null.
    /// </summary>
    [SerializeField] private DialogueFlow dialogueFlow;

    public string DialogueID => dialogueID;
    public DialogueFlow DialogueFlowData => dialogueFlow;

    public enum DialogueType
    {
        timed,
        action
    }
    public DialogueType dialogueType;

    public enum LocalizationLanguage
    {
        English,
        Italian,
        Russian,
        French
    }

    [System.Serializable]
    public class LocalizedDialogueDescription
    {
        public string dialogueID;

        public LocalizationLanguage language;

        public bool excludeFromLanguageChoices = false;

        [TextArea(3, 3)]
        public string dialogueDescription;
    }
    /// <summary>
    /// Each entry carries its own dialogueID and language, so several entries can share one
    /// language; nothing here enforces one entry per language.
    /// </summary>
    public List<LocalizedDialogueDescription> LocalizedDialogueDescriptions = new List<LocalizedDialogueDescription>();

    [Header("UI")]
    public bool EnableSpecialActionBar;

    [Header("Dialogue Variables (optional placeholders)")]
    [SerializeField] private List<DialogueVariable> variables = new List<DialogueVariable>();
    public List<DialogueVariable> Variables => variables;

    [Header("Button Labels (Optional Overrides)")]
    [SerializeField] private string previousLabel = "Previous";
    [SerializeField] private string nextLabel = "Next";
    [SerializeField] private string optionalLabel = "Optional";

    public string PreviousLabel => previousLabel;
    public string NextLabel => nextLabel;
    public string OptionalLabel => optionalLabel;
}

[System.Serializable]
public class DialogueFlow
{
    [SerializeField] private AIAssistantData previousDialogue;
    [SerializeField] private AIAssistantData nextDialogue;
    [SerializeField] private AIAssistantData optionalDialogue;

    public AIAssistantData PreviousDialogue => previousDialogue;
    public AIAssistantData NextDialogue => nextDialogue;
    public AIAssistantData OptionalDialogue => optionalDialogue;
}

[System.Serializable]
public class DialogueVariable
{
    public string key;
    public string value;
}
