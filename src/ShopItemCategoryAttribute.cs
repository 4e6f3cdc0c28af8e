/*
 * Attaches a display name to an enum field, read back through
 * ShopItemCategoryExtensions.GetDisplayName.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
class ShopItemCategoryAttribute : Attribute
{
    public string DisplayName { get; private set; }

    internal ShopItemCategoryAttribute(string displayName)
    {
        DisplayName = displayName;
    }
}
