using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PartSelector))]
public class HullSelector : MonoBehaviour
{
	[SerializeField]
	private FoilSelector _foilSelector;

	[SerializeField]
	private Button _foilsButton;

	[SerializeField]
	private ColorSelector _colorSelector;

	private PartSelector _partSelector;
	private HullProperties[] _properties;

	private void Awake()
	{
		_partSelector = GetComponent<PartSelector>();
		_properties = (HullProperties[])BuildingManager.Instance.Boat.GetPropertiesOfCategory(BuildingManager.PartCategory.Hull);
	}

	public void SetSelectedTier(int tier)
	{
		// The foil selector reaches only the foils of the hull selected now, so the previous hull's foils are hidden here.
		foreach (GameObject foil in _properties[_partSelector.SelectedTear].FoilVisuals)
		{
			foil.SetActive(false);
		}
		// Called after hiding, because it changes SelectedTear.
		_partSelector.SetSelectedTier(tier);
		if (!_properties[tier].SupportsFoils)
		{
			// A hull without foils silently gets its last foil entry. Example: 3 visuals gives
			// tier 2.
			int lastTier = _properties[tier].FoilVisuals.Length - 1;
			_foilSelector.SetSelectedTierSilent(lastTier);
		}
		else
		{
			// Let's ensure the player can't "crash" between hulls that support foils and hulls that don't.
			_foilSelector.CancelSelection();
		}
		// The new hull's Paintables are collected again, so they show the preview color.
		_colorSelector.RefreshTarget();
	}

	public void ConfirmSelection()
	{
		_partSelector.ConfirmSelection();
		_foilSelector.ConfirmSelection();
		// The foils button is usable only while the confirmed hull supports foils.
		_foilsButton.interactable = _properties[_partSelector.ConfirmedTear].SupportsFoils;
	}

	public void CancelSelection()
	{
		foreach (GameObject foil in _properties[_partSelector.SelectedTear].FoilVisuals)
		{
			foil.SetActive(false);
		}
		// The foils are hidden before the cancel because it changes SelectedTear.
		_partSelector.CancelSelection();
		_foilSelector.CancelSelection();
		_foilsButton.interactable = _properties[_partSelector.ConfirmedTear].SupportsFoils;
	}
}
