using System;
using UnityEngine;

/// <summary>
/// Selects the part of one category on the boat of the building scene: previews a part, then confirms or cancels it.
/// </summary>
public class PartSelector : MonoBehaviour
{
	[SerializeField]
	private BuildingManager.PartCategory _category;

	private BoatProperty[] _properties;

	/// <summary>The index of the previewed part.</summary>
	public int SelectedTear { get; private set; }

	/// <summary>The index of the confirmed part.</summary>
	public int ConfirmedTear { get; private set; }

	private void Awake()
	{
		_properties = BuildingManager.Instance.Boat.GetPropertiesOfCategory(_category);
		ConfirmedTear = Array.IndexOf(_properties, BuildingManager.Instance.GetSelectedProperty(_category));
		SelectedTear = ConfirmedTear;
	}

	public void SetSelectedTier(int tier)
	{
		SetSelectedTier(tier, false);
	}

	public void SetSelectedTier(int tier, bool withoutInfocard)
	{
		SelectedTear = tier;
		_properties[tier].gameObject.SetActive(true);

		if (withoutInfocard)
		{
			return;
		}

		if (tier == ConfirmedTear)
		{
			InfoCard.Instance.ShowCardWithDetails(_properties[tier]);
		}
		else
		{
			InfoCard.Instance.ShowComparison(_properties[ConfirmedTear], _properties[tier]);
		}
	}

	public void ConfirmSelection()
	{
		ConfirmedTear = SelectedTear;
		BuildingManager.Instance.SetProperty(_category, _properties[ConfirmedTear]);
		InfoCard.Instance.ShowOverview();
	}

	public void CancelSelection()
	{
		SelectedTear = ConfirmedTear;
		_properties[ConfirmedTear].gameObject.SetActive(true);
		InfoCard.Instance.ShowOverview();
	}
}
