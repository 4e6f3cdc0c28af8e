/*
 * Holds a shop item category set in the Inspector, exposed read-only.
 */
using UnityEngine;

public class ShopItemCategoryTag : MonoBehaviour
{
    [SerializeField]
    private ShopItemCategory _categoryTag;

    public ShopItemCategory CategoryTag
    {
        get
        {
            return _categoryTag;
        }
    }
}
