/*
 * Applies a wardrobe item to an avatar either as material changes on renderers or as a spawned
 * prefab. The provider passes each item to the first configured property whose category matches.
 * MaterialProperty sets a hex color or the texture of a sprite on matching materials. MeshProperty
 * replaces the previous instance under a parent.
 */
using UnityEngine;

public class AvatarAppearanceProvider : MonoBehaviour
{
    [Header("Material Properties")]
    public MaterialProperty[] materialProperties;

    [Header("Mesh Properties")]
    public MeshProperty[] meshProperties;

    public void ApplyMaterial(WardrobeItem.WardrobeCategory categoryName, WardrobeItem item)
    {
        foreach (MaterialProperty property in materialProperties)
        {
            // Only the first matching entry is used; later entries with the same category are
            // ignored, and no match does nothing.
            if (property.categoryName == categoryName)
            {
                property.ApplyItem(item);
                return;
            }
        }
    }

    public void ApplyMesh(WardrobeItem.WardrobeCategory categoryName, WardrobeItem item)
    {
        foreach (MeshProperty property in meshProperties)
        {
            // The string must equal the enum member's name exactly, e.g. "Top", or the mesh is
            // never applied.
            if (property.categoryName == categoryName.ToString())
            {
                property.Apply(item);
                return;
            }
        }
    }
}

[System.Serializable]
public class MaterialProperty
{
    [Header("Category")]
    public WardrobeItem.WardrobeCategory categoryName;

    [Header("Material Filter")]
    public string materialNameContains = "Std_Skin";

    [Header("Targets")]
    public Renderer[] targetRenderers;

    [Header("Apply Settings")]
    public bool useBaseMapTexture;

    public void ApplyItem(WardrobeItem item)
    {
        if (item == null)
        {
            return;
        }

        foreach (Renderer renderer in targetRenderers)
        {
            if (renderer == null)
            {
                continue;
            }

            // renderer.materials gives this renderer its own material copies; the array is
            // assigned back after editing.
            Material[] materials = renderer.materials;

            foreach (Material mat in materials)
            {
                if (mat == null)
                {
                    continue;
                }

                if (!mat.name.Contains(materialNameContains))
                {
                    continue;
                }

                if (useBaseMapTexture)
                {
                    ApplyBaseMap(mat, item.BaseMapTexture);
                }
                else
                {
                    Color color;

                    // A hex string that cannot be parsed leaves the material's color unchanged.
                    if (ColorUtility.TryParseHtmlString(item.HexColor, out color))
                    {
                        ApplyColor(mat, color);
                    }
                }
            }

            renderer.materials = materials;
        }
    }

    private void ApplyColor(Material mat, Color color)
    {
        // Shaders without _BaseColor are left untouched.
        if (mat.HasProperty("_BaseColor"))
        {
            mat.SetColor("_BaseColor", color);
        }
    }

    private void ApplyBaseMap(Material mat, Sprite sprite)
    {
        if (sprite == null)
        {
            return;
        }

        Texture2D tex = sprite.texture;

        if (tex == null)
        {
            return;
        }

        // _BaseMap is tried first and _MainTex second; the sprite's whole texture is used, not
        // just the sprite's rectangle.
        if (mat.HasProperty("_BaseMap"))
        {
            mat.SetTexture("_BaseMap", tex);
        }
        else if (mat.HasProperty("_MainTex"))
        {
            mat.SetTexture("_MainTex", tex);
        }
    }
}

[System.Serializable]
public class MeshProperty
{
    [Header("Category")]
    public string categoryName;

    [Header("Spawn Parent")]
    public Transform parent;

    [Header("Wardrobe Items")]
    public WardrobeItem[] items;

    /// <summary>
    /// Tracks the spawned object and its item, so applying the same item again does nothing.
    /// </summary>
    private GameObject currentInstance;

    private WardrobeItem currentItem;

    public void Apply(WardrobeItem item)
    {
        if (item == null || item.ItemPrefab == null)
        {
            Debug.LogWarning("WardrobeItem or ItemPrefab is null for category " + categoryName);
            return;
        }

        if (currentInstance != null && currentItem == item)
        {
            return;
        }

        if (currentInstance != null)
        {
            // Unity destroys the old instance at the end of the frame, so for that frame it sits
            // beside the new one.
            Object.Destroy(currentInstance);
        }

        currentInstance = Object.Instantiate(item.ItemPrefab, parent);
        currentItem = item;

        // Resets the local transform so the prefab lines up with the parent.
        currentInstance.transform.localPosition = Vector3.zero;
        currentInstance.transform.localRotation = Quaternion.identity;
        currentInstance.transform.localScale = Vector3.one;
    }
}
