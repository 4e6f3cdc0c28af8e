/*
 * Builds the 3D boat preview from shop items. It keeps one selected item per category and hides
 * the old item before showing the new one, and ShowPreview receives this preview. Visuals are
 * child objects found by name and reused, or instantiated on first use. The propeller and foil
 * methods place their visuals from the selected hull, so a hull must be in SelectedItems before
 * they run. A hull change re-shows any selected flag, propeller and foil so they follow the new
 * hull's offsets.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopPreview : MonoBehaviour
{
    public Dictionary<ShopItemCategory, ShopItem> SelectedItems { get; } = new Dictionary<ShopItemCategory, ShopItem>();

    public Transform PropellerPoint;
    public Transform FoilPoint;

    private void Start()
    {
        // The widening below runs only when no GameManager instance exists.
        if (GameManager.Instance != null)
        {
            return;
        }
        
        var targetRatio = 16 / 9f;
        var currentRatio = Screen.width / (float)Screen.height;
        
        if (targetRatio < currentRatio)
        {
            // Widens the preview on screens wider than 16:9. For example, 21:9 gives a ratio of
            // about 2.333; divided by 1.778 that is 1.3125, and times 1.25 the scale is about
            // 1.64. Screens at 16:9 or narrower keep their scale.
            transform.localScale = Vector3.one * (currentRatio / targetRatio) * (1.25f);
        }
    }

    public void ShowItem(ShopItem item)
    {
        ShopItemCategory category = item.GetCategory();

        // hide any already displayed item in this category
        if (SelectedItems.ContainsKey(category))
        {
            // Showing the item that is already selected hides it and then shows it again.
            SelectedItems[category].HidePreview(this);
        }

        // update selected items and show the new item
        SelectedItems[category] = item;
        item.ShowPreview(this);
    }


    public void ShowBoat(BoatData boat)
    {
        // get all itemNames from the selected boat and try to get the corresponding items from the shop
        foreach (ShopItemCategory category in System.Enum.GetValues(typeof(ShopItemCategory)))
        {
            // get the itemName from the boat
            string itemName = boat.GetByCategory(category);

            // try to get the item from the shop
            if (itemName != "" && ShopManager.Instance.TryGetItemByName(itemName, out ShopItem item))
            {
                // if found, show it in the preview
                ShowItem(item);
            }
        }
    }

    public void SetFlag(Sprite sprite)
    {
        // A Sticker child is required; the minimap flag visualizer is optional.
        GetComponentInChildren<Sticker>().SetMaterialTexture(sprite.texture);
        if (GetComponentInChildren<MinimapFlagVisualizer>() != null)
        {
            GetComponentInChildren<MinimapFlagVisualizer>().InitializeWithSprite(sprite);
        }
    }

    public void EnableOrInstantiateHull(GameObject prefab, string name, HullShopItem hull)
    {
        // Reuses an existing child with this name if there is one.
        Transform tf = transform.Find(name);
        if (tf == null)
        {
            GameObject newVisual = Instantiate(prefab, transform.position, Quaternion.identity, transform);
            // The child is created with identity world rotation, so rotating it by the preview's
            // yaw lines it up with the parent; pitch and roll are not copied.
            newVisual.transform.RotateAround(transform.position, Vector3.up, transform.eulerAngles.y);
            newVisual.name = name;

            tf = newVisual.transform;
        }
        tf.localPosition = hull.HullOffset;   
        tf.gameObject.SetActive(true);

        if (PropellerPoint != null)
        {
            // For example, HullOffset (0, 0.2, 0) and PropellerPosition (0, 0, -3) put the anchor
            // at (0, 0.2, -3).
            PropellerPoint.localPosition = hull.PropellerPosition + hull.HullOffset;
            PropellerPoint.localRotation = Quaternion.Euler(hull.PropellerRotation);
        }

        if (FoilPoint != null)
        {
            // FoilPoint gets FoilOffset alone, while the foil visual in EnableOrInstantiateFoil
            // adds HullOffset as well.
            FoilPoint.localPosition = hull.FoilOffset;
        }

        if (SelectedItems.TryGetValue(ShopItemCategory.Flag, out ShopItem flagItem))
        {
            flagItem.ShowPreview(this);
        }

        if (SelectedItems.TryGetValue(ShopItemCategory.Propeller, out ShopItem propItem))
        {
            propItem.ShowPreview(this);
        }

        if (SelectedItems.TryGetValue(ShopItemCategory.Foil, out ShopItem foilItem))
        {
            foilItem.ShowPreview(this);
        }
    }

    public void EnableOrInstantiatePropeller(GameObject prefab, string name)
    {
        var visual = transform.Find(name);
        if (visual == null)
        {
            GameObject newVisual = Instantiate(prefab, transform);
            newVisual.name = name;
            visual = newVisual.transform;
        }
        visual.gameObject.SetActive(true);

        // The indexer and cast need a HullShopItem under Hull, or this throws.
        var currHull = (HullShopItem)SelectedItems[ShopItemCategory.Hull];

        visual.localPosition = currHull.PropellerPosition + currHull.HullOffset;
        visual.localEulerAngles = currHull.PropellerRotation;
    }

    public void EnableOrInstantiateFoil(GameObject prefab, string name)
    {
        var visual = transform.Find(name);
        if (visual == null)
        {
            GameObject newVisual = Instantiate(prefab, transform);
            newVisual.name = name;
            visual = newVisual.transform;
        }
        var currHull = (HullShopItem)SelectedItems[ShopItemCategory.Hull];
        visual.gameObject.SetActive(true);
        visual.localPosition = currHull.HullOffset + currHull.FoilOffset;
    }

    public void DisableVisual(string name)
    {
        // A child that does not exist is ignored. Visuals are only deactivated, so the Enable
        // methods find them by name again.
        var visual = transform.Find(name);
        if (visual != null)
        {
            visual.gameObject.SetActive(false);
        }
    }

    public void SetPaintableMaterial(Color materialColor)
    {
        // Passing true includes inactive children, so visuals hidden now already carry the colour
        // when they are enabled again.
        foreach (var paintable in GetComponentsInChildren<Paintable>(true))
        {
            paintable.SetMaterialColor(materialColor);
        }
    }

    // draw placement gizmos for the boat
    private void OnDrawGizmos()
    {
        // Runs only outside play mode. The matrix puts the cube and axes in the preview's local
        // space.
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.green;
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.DrawCube(Vector3.zero, new Vector3(2, 1, 8));

            // forward vector
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(Vector3.zero, Vector3.forward * 5);

            // up vector
            Gizmos.color = Color.green;
            Gizmos.DrawLine(Vector3.zero, Vector3.up * 1.5f);

            // right vector
            Gizmos.color = Color.red;
            Gizmos.DrawLine(Vector3.zero, Vector3.right * 2);
        }
    }
}
