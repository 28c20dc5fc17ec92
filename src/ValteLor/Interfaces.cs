/*
 * Six read-only interfaces, each exposing a single property: two string IDs, a name, a
 * description, an icon sprite and a sprite array.
 */
using UnityEngine;

namespace ValteLor
{
    public interface IMasterID
    {
        string MasterID { get; }
    }

    public interface IInstanceID
    {
        string InstanceID { get; }
    }

    public interface IItemName
    {
        string ItemName { get; }
    }

    public interface IDescription
    {
        string Description { get; }
    }

    public interface IIcon
    {
        Sprite Icon { get; }
    }

    public interface ISprites
    {
        Sprite[] Sprites { get; }
    }
}
