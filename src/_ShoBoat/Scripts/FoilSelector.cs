/*
 * Wraps the PartSelector for foils and keeps the foil models on the hull in step with it. It uses
 * the hull list from BuildingManager's boat preview and the tier chosen on _hullSelector. Each
 * hull holds one foil visual for each foil tier.
 */
using UnityEngine;

[RequireComponent(typeof(PartSelector))]
public class FoilSelector : MonoBehaviour
{
	[SerializeField]
	private PartSelector _hullSelector;

	private PartSelector _partSelector;

	private HullProperties[] _hullProperties;

	private void Awake()
	{
		_partSelector = GetComponent<PartSelector>();
		_hullProperties = (HullProperties[])BuildingManager.Instance.Boat.GetPropertiesOfCategory(BuildingManager.PartCategory.Hull);
	}

	public void SetSelectedTier(int tier)
	{
		SetSelectedTier(tier, false);
	}

	public void SetSelectedTierSilent(int tier)
	{
		SetSelectedTier(tier, true);
	}

	public void SetSelectedTier(int tier, bool withoutInfocard)
	{
		// _partSelector is only set in Awake, so calls that arrive before then do nothing.
		if (_partSelector == null)
		{
			return;
		}

		// HullProperties changes don't have a callback, so we need to manually deactivate foils from the previously selected hull.
		_hullProperties[_hullSelector.SelectedTear].FoilVisuals[_partSelector.SelectedTear].SetActive(false);
		_partSelector.SetSelectedTier(tier, withoutInfocard);
		// The new foil is shown on the hull that is selected now, at the new tier.
		_hullProperties[_hullSelector.SelectedTear].FoilVisuals[tier].SetActive(true);
	}

	public void ConfirmSelection()
	{
		if (_partSelector == null)
		{
			return;
		}

		_partSelector.ConfirmSelection();
	}

	public void CancelSelection()
	{
		if (_partSelector == null)
		{
			return;
		}

		// Hides the previewed foil, lets the part selector cancel, and then shows the foil at the
		// confirmed tier.
		_hullProperties[_hullSelector.SelectedTear].FoilVisuals[_partSelector.SelectedTear].SetActive(false);
		_partSelector.CancelSelection();
		_hullProperties[_hullSelector.SelectedTear].FoilVisuals[_partSelector.ConfirmedTear].SetActive(true);
	}
}
