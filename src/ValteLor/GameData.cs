/*
 * Base definition asset; its master ID is the asset's name, so renaming the asset changes the ID
 * that saved records point to.
 */
using UnityEngine;

namespace ValteLor
{
    public abstract class GameData : ScriptableObject, IMasterID, IItemName, IDescription
    {
        [SerializeField] protected string itemName;
        [SerializeField, TextArea] private string description;
        
        public string MasterID => name;
        public string ItemName => itemName;
        public string Description => description;
    }
}
