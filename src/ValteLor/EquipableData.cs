/*
 * Base for equippable definitions, which must expose an icon sprite.
 */
using UnityEngine;

namespace ValteLor
{
    public abstract class EquipableData : GameData, IIcon
    {
        public abstract Sprite Icon { get; }
    }
}
