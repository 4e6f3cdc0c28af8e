using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Comparable to the PartSelector MonoBehaviour, but implemented for ScriptableObject BoatProperties:
/// previews a part of one category on the BoatPreview, then confirms or cancels it.
/// </summary>
public class PartSelectorSO : MonoBehaviour
{
	[SerializeField]
	private BuildingManager.PartCategory _category;

	/// <summary>The buttons of the parts, one for each part of the category.</summary>
	[SerializeField]
	private Button[] _buttons;

	private BoatPropertiesSO[] _properties;

	/// <summary>The index of the previewed part.</summary>
	public int SelectedTear { get; private set; }

	/// <summary>The index of the confirmed part.</summary>
	public int ConfirmedTear { get; private set; }

	public int ButtonCount => _buttons.Length;

	private void Awake()
	{
		_properties = BuildingManagerSO.Instance.GetPropertiesOfCategory(_category);
		ConfirmedTear = Array.IndexOf(_properties, BuildingManagerSO.Instance.GetSelectedProperty(_category));
		SelectedTear = ConfirmedTear;
	}

	public void SetSelectedTier(int tier)
	{
		SetSelectedTier(tier, false);
	}

	public void SetSelectedTier(int tier, bool withoutInfocard)
	{
		SelectedTear = tier;
		BuildingManagerSO.Instance.Boat.ShowProperty(_category, tier);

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
		BuildingManagerSO.Instance.SetProperty(_category, _properties[ConfirmedTear]);
		InfoCard.Instance.ShowOverview();
	}

	public void CancelSelection()
	{
		SelectedTear = ConfirmedTear;
		BuildingManagerSO.Instance.Boat.ShowProperty(_category, ConfirmedTear);
		InfoCard.Instance.ShowOverview();
	}
}
