/*
 * Marks a field with the one shop item category it belongs to.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
public class ShopItemPropertyAttribute : Attribute
{
    public ShopItemCategory Category { get; }

    public ShopItemPropertyAttribute(ShopItemCategory category)
    {
        Category = category;
    }
}
