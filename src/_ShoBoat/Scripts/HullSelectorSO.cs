/*
 * Handles the hull choice on a PartSelectorSO and keeps the foil selection, the foils button and
 * the color preview consistent with the chosen hull.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PartSelectorSO))]
public class HullSelectorSO : MonoBehaviour
{
	[SerializeField]
	private FoilSelectorSO _foilSelector;

	[SerializeField]
	private Button _foilsButton;

	[SerializeField]
	private ColorSelector _colorSelector;

	private PartSelectorSO _partSelector;
	private HullPropertiesSO[] _properties;

	private void Awake()
	{
		_partSelector = GetComponent<PartSelectorSO>();
		_properties = (HullPropertiesSO[])BuildingManagerSO.Instance.GetPropertiesOfCategory(BuildingManager.PartCategory.Hull);
		// The starting hull is the last entry, which matches the default BuildingManagerSO picks,
		// so the foils button follows whether that hull supports foils.
		_foilsButton.interactable = _properties[^1].SupportsFoils;

	}

	public void SetSelectedTier(int tier)
	{
		_partSelector.SetSelectedTier(tier);
		// A hull without foil support forces the last foil tier silently, with no info card; with
		// 3 foil buttons that is tier 2.
		if (!_properties[tier].SupportsFoils)
		{
			int lastTier = _foilSelector.FoilCount - 1;
			_foilSelector.SetSelectedTierSilent(lastTier);
		}
		else
		{
			// Let's ensure the player can't "crash" between hulls that support foils and hulls that don't.
			_foilSelector.CancelSelection();
		}
		// The hull's meshes change, so the color preview must collect its materials again.
		_colorSelector.RefreshTarget();
	}

	public void ConfirmSelection()
	{
		_partSelector.ConfirmSelection();
		_foilSelector.ConfirmSelection();
		// The button follows the confirmed hull, not the previewed one.
		_foilsButton.interactable = _properties[_partSelector.ConfirmedTear].SupportsFoils;
	}

	public void CancelSelection()
	{
		_partSelector.CancelSelection();
		_foilSelector.CancelSelection();
		_foilsButton.interactable = _properties[_partSelector.ConfirmedTear].SupportsFoils;
	}
}
