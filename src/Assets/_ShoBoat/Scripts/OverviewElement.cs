/*
 * Each time the element is enabled, it shows the selected part of one category from
 * BuildingManagerSO as a slider position and as the name from its card. It does nothing when no
 * manager instance exists yet.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static BuildingManager;

public class OverviewElement : MonoBehaviour
{
    [SerializeField]
    private PartCategory _propertyKey;

    [SerializeField]
    private Slider _slider;

    [SerializeField]
    private TMP_Text _text;

    private void OnEnable()
    {
        BuildingManagerSO manager = BuildingManagerSO.Instance;
        if (manager == null)
        {
            return;
        }

        BoatPropertiesSO boatProperty = manager.GetSelectedProperty(_propertyKey);
		int highestTier = BuildingManagerSO.Instance.GetHighestTierOfCategory(_propertyKey);

		if (_slider != null)
        {
            // Tier 3 is the fallback when nothing is selected. The slider runs in reverse: with
            // highestTier 3, tier 1 gives the value 3 and tier 3 gives the value 1.
            int currentTier = 3;
            if(boatProperty != null)
            {
                currentTier = boatProperty.Tier;
            }
            _slider.maxValue = highestTier; 
			_slider.value = highestTier + 1 - currentTier;
        }

        if (_text != null)
        {
            string text = "none";
            if(boatProperty != null)
            {
                var infoCard = boatProperty._infoCardDetails;
                if (infoCard != null)
                {
                    text = infoCard._name;
                }
            }

            _text.text = text;
        }
    }
}
