/*
 * Selectable view that shows the subclass's icon and name; unloading clears the sprite so no stale
 * image lingers.
 */
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ValteLor
{
    public abstract class ItemViewSelectableIcon<T> : ItemViewSelectable<T>
    {
        [SerializeField] protected Image image;
        [SerializeField] protected TextMeshProUGUI itemName;

        protected override void SetupVisuals()
        {
            image.sprite = Icon;
            itemName.text = ItemName;
        }

        protected override async Task UnloadAsync()
        {
            await base.UnloadAsync();
            // Runs after the base has already cleared Data.
            image.sprite = null;
        }
    }
}
