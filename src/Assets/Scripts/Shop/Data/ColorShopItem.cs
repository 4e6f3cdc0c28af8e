/*
 * Paint colour shop asset. Previewing it applies MaterialColor to the preview's paintable
 * material, and its icon in the info panel is tinted with the same colour. Hiding the preview does
 * nothing.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Color item", menuName = "Simulator/Shop items/Color item")]
public class ColorShopItem : ShopItem
{
    public Color MaterialColor = Color.magenta;
    
    public override ShopItemCategory GetCategory()
    {
        return ShopItemCategory.Color;
    }

    public override void HidePreview(ShopPreview preview)
    {
    }

    public override void ShowPreview(ShopPreview preview)
    {
        preview.SetPaintableMaterial(MaterialColor);
    }

    public override void ShowInfo(ShopItemScrollSelector itemSelector)
    {
        itemSelector.SetIcon(Icon, MaterialColor);
        itemSelector.SetDescription(Description);
    }

    public override NamedValue[] GetProperties()
    {
        return new NamedValue[]
        {
            UsableOnAllHullsProperty,
        };
    }
}
