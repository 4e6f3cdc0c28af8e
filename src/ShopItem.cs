/*
 * Defines the common base for shop item assets: display and unlock data shared by all items, plus
 * abstract hooks each item type fills in for its category, preview and properties. It also builds
 * a description listing an item's properties against another item's. An extension class reads each
 * category's display name from its enum attribute by reflection.
 */
using System;
using System.Reflection;
using System.Text;
using UnityEngine;

public abstract class ShopItem : ScriptableObject
{
    public string DisplayName;
    public string UniqueId;
    public string UnlockGroup;
    public string Description;
    public bool IncludedInStandard; // Whether this item should be included in standard boat configuration.
    
    public int UnlockPrice;
    public float RandomWeight = 1;
    
    public Sprite Icon;

    public abstract ShopItemCategory GetCategory();
    public abstract void ShowPreview(ShopPreview preview);
    public abstract void HidePreview(ShopPreview preview);
    public abstract void ShowInfo(ShopItemScrollSelector itemSelector);
    public abstract NamedValue[] GetProperties();

    /// <summary>
    /// Appends the description, then one line per property. Both items' GetProperties must return
    /// the same number of properties in the same order, because they are matched by index. The same
    /// UniqueId prints plain values; otherwise each line is the other item's property compared with
    /// this one's. A category mismatch is only logged.
    /// </summary>
    public virtual string GetDescriptionComparedTo(ShopItem other)
    {
        if (GetCategory() != other.GetCategory())
        {
            Debug.LogError($"ShopItem/GetDescriptionComparedTo: Trying to compare items of different categories!");
        }

        NamedValue[] selfProp = GetProperties();
        NamedValue[] otherProp = other.GetProperties();

        StringBuilder builder = new StringBuilder();
        
        builder.AppendLine(Description);

        for (int i = 0; i < selfProp.Length; i++)
        {
            if (UniqueId == other.UniqueId)
            {
                builder.AppendLine(selfProp[i].ToString());

                continue;
            }
            
            builder.AppendLine(otherProp[i].GetComparedString(selfProp[i]));
        }

        return builder.ToString();
    }

    public static readonly NamedValue UsableOnAllHullsProperty = new NamedValue(
        "Can be used on", 1f, "", true,
        (value) => { return "All hulls"; });

    /// <summary>
    /// The label is resolved when the value is formatted, so it names whichever hull is confirmed
    /// at that moment.
    /// </summary>
    public static readonly NamedValue UsableOnSpecificHullsProperty = new NamedValue(
        "Can be used on", 0f, "", true,
        (value) => { return ShopManager.Instance.ConfirmedItems[ShopItemCategory.Hull].DisplayName; });
}

public static class ShopItemCategoryExtensions
{
    /// <summary>
    /// Ignores its receiver and returns the same array for every category.
    /// </summary>
    public static ShopItemCategory[] GetHullSpecificCategories(this ShopItemCategory category)
    {
        return HullShopItem.HullSpecificCategories;
    }

    /// <summary>
    /// The category must carry ShopItemCategoryAttribute; otherwise the attribute is null and
    /// reading DisplayName throws.
    /// </summary>
    public static string GetDisplayName(this ShopItemCategory category)
    {
        ShopItemCategoryAttribute attribute = category.GetAttribute();
        
        return attribute.DisplayName;
    }

    static ShopItemCategoryAttribute GetAttribute(this ShopItemCategory category)
    {
        return (ShopItemCategoryAttribute)Attribute.GetCustomAttribute(category.ForValue(), typeof(ShopItemCategoryAttribute));
    }

    static MemberInfo ForValue(this ShopItemCategory category)
    {
        return typeof(ShopItemCategory).GetField(Enum.GetName(typeof(ShopItemCategory), category));
    }
}
