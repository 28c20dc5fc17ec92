/*
 * Defines an equippable accessory asset that carries its icon, the body slot it occupies and the
 * prefab spawned on the avatar when it is worn.
 */
using UnityEngine;

namespace ValteLor
{
    [CreateAssetMenu(fileName = "AccessoryData", menuName = "SpeechToEngWordGame/Data/Avatar/AccessoryData")]
    public class AccessoryData : EquipableData
    {
        /// <summary>
        /// Slot kinds; the equipped set keeps at most one accessory per kind.
        /// </summary>
        public enum ItemType
        {
            Center,
            Beak,
            WingsEnd,
            Tail
        }
        
        [SerializeField] private Sprite icon;
        [SerializeField] private ItemType itemType;
        [SerializeField] private GameObject prefabObject;

        public override Sprite Icon => icon;
        public ItemType Itemtype => itemType;
        public GameObject PrefabObject => prefabObject;
    }
}
