/*
 * Drives one info panel in the build scene that shows a single boat part, compares two parts, or
 * shows the overview panel. Every method that shows something switches _cardPanel and
 * _overviewPanel so that at most one of them is visible. Awake stores the component in the static
 * Instance and hides both panels, and BuildingManagerSO.Start then calls ShowOverview. The
 * BoatProperty overloads read the currency from BuildingManager.Instance and the BoatPropertiesSO
 * overloads read it from BuildingManagerSO.Instance, so each overload needs its own manager in the
 * scene. The detail text is the card asset's fixed text followed by one line for each NamedValue
 * that GetProperties returns.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoCard : MonoBehaviour
{
    public static InfoCard Instance;

    [SerializeField]
    private GameObject _cardPanel;
    [SerializeField]
    private TMP_Text _itemNameText;
    [SerializeField]
    private TMP_Text _descriptionText;
    [SerializeField]
    private TMP_Text _detailsText;
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private GameObject _overviewPanel;

	private void Awake()
	{
		Instance = this;
        _cardPanel.SetActive(false);
        _overviewPanel.SetActive(false);
	}

	/// <summary>
	/// Shows the info card with data from the provided boat property asset.
	/// </summary>
	/// <param name="values">Boat property asset</param>
	public void ShowCardWithDetails(BoatProperty values)
	{
		// Without a card asset there is nothing to show, so the card is hidden rather than left
		// showing the previous part.
		if (values._infoCardAsset is null)
		{
			Debug.Log($"Info card asset for {values.name} is null.");
			HideCard();
			return;
		}

		_cardPanel.SetActive(true);
		_overviewPanel.SetActive(false);
		string itemName = values._infoCardAsset._name;
		string details = values._infoCardAsset._details;
		Sprite icon = values._infoCardAsset._icon;

		_icon.sprite = icon;
		_itemNameText.text = itemName;
		_descriptionText.text = $"Price: {values.Price}{BuildingManager.Instance.Currency}";

		// Each property becomes its own line, and a newline is added only when text already
		// exists, so an empty _details with two properties gives two lines and no leading blank
		// line.
		foreach (var val in values.GetProperties())
		{
			if (details != "")
			{
				details += "\n";
			}
			details += val.ToString();
		}

		_detailsText.text = details;
	}

	/// <summary>
	/// Shows the info card with data from the provided boat property asset.
	/// </summary>
	/// <param name="values">Boat property asset</param>
	public void ShowCardWithDetails(BoatPropertiesSO values)
	{
		if (values._infoCardDetails == null)
		{
			Debug.Log($"Info card asset for {values.name} is null.");
			HideCard();
			return;
		}

		_cardPanel.SetActive(true);
		_overviewPanel.SetActive(false);
		string itemName = values._infoCardDetails._name;
		string details = values._infoCardDetails._details;
		Sprite icon = values._infoCardDetails._icon;

		_icon.sprite = icon;
		_itemNameText.text = itemName;
		// The price line uses the currency of the SO manager, so Price 250 with "€" shows as
		// "Price: 250€".
		_descriptionText.text = $"Price: {values.Price}{BuildingManagerSO.Instance.Currency}";

		foreach (var val in values.GetProperties())
		{
			if (details != "")
			{
				details += "\n";
			}
			details += val.ToString();
		}

		_detailsText.text = details;
	}

	/// <summary>
	/// Show the info card using the provided values.
	/// </summary>
	/// <param name="cardDetails">The name, description, details and icon to show.</param>
	public void ShowCard(InfoCardAsset cardDetails)
	{
		_cardPanel.SetActive(true);
		_overviewPanel.SetActive(false);

		_icon.sprite = cardDetails._icon;
		_itemNameText.text = cardDetails._name;
		_descriptionText.text = cardDetails._description;
		_detailsText.text = cardDetails._details;
	}

	/// <summary>
	/// Shows a comparison between the two provided boat parts.
	/// </summary>
	/// <param name="oldProperty">The first item to compare.</param>
	/// <param name="newProperty">The second item to compare.</param>
	public void ShowComparison(BoatProperty oldProperty, BoatProperty newProperty)
	{
		// Unlike ShowCardWithDetails, a missing asset only logs and returns, so the card keeps
		// whatever it was showing.
		if (newProperty._infoCardAsset is null)
		{
			Debug.Log($"Info card asset for {newProperty.name} is null.");
			return;
		}
		string name = newProperty._infoCardAsset._name;
		string details = newProperty._infoCardAsset._details;
		Sprite icon = newProperty._infoCardAsset._icon;

		_cardPanel.SetActive(true);
		_overviewPanel.SetActive(false);

		_icon.sprite = icon;
		_itemNameText.text = name;

		NamedValue oldPrice = new NamedValue("Price", oldProperty.Price, BuildingManager.Instance.Currency, true);
		NamedValue newPrice = new NamedValue("Price", newProperty.Price, BuildingManager.Instance.Currency, true);

		// GetComparedString on the old price, given the new price, produces the whole price line
		// of the comparison.
		_descriptionText.text = oldPrice.GetComparedString(newPrice) ;

		NamedValue[] oldValues = oldProperty.GetProperties();
		NamedValue[] newValues = newProperty.GetProperties();

		// Values are paired by position, so newValues needs at least as many entries as oldValues,
		// and both must list their properties in the same order.
		for (int i = 0; i < oldValues.Length; i++)
		{
			NamedValue oldValue = oldValues[i];
			NamedValue newValue = newValues[i];

			if (details != "")
			{
				details += "\n";
			}

			details += oldValue.GetComparedString(newValue);
		}


		_detailsText.text = details;
	}

	/// <summary>
	/// Shows a comparison between the two provided boat parts.
	/// </summary>
	/// <param name="oldProperty">The first item to compare.</param>
	/// <param name="newProperty">The second item to compare.</param>
	public void ShowComparison(BoatPropertiesSO oldProperty, BoatPropertiesSO newProperty)
	{
		if (newProperty._infoCardDetails == null)
		{
			Debug.Log($"Info card asset for {newProperty.name} is null.");
			return;
		}
		string name = newProperty._infoCardDetails._name;
		string details = newProperty._infoCardDetails._details;
		Sprite icon = newProperty._infoCardDetails._icon;

		_cardPanel.SetActive(true);
		_overviewPanel.SetActive(false);

		_icon.sprite = icon;
		_itemNameText.text = name;

		NamedValue oldPrice = new NamedValue("Price", oldProperty.Price, BuildingManagerSO.Instance.Currency, true);
		NamedValue newPrice = new NamedValue("Price", newProperty.Price, BuildingManagerSO.Instance.Currency, true);

		_descriptionText.text = oldPrice.GetComparedString(newPrice);

		NamedValue[] oldValues = oldProperty.GetProperties();
		NamedValue[] newValues = newProperty.GetProperties();

		// The pairing works the same way as in the BoatProperty overload: each line compares the
		// old value at index i with the new value at the same index.
		for (int i = 0; i < oldValues.Length; i++)
		{
			NamedValue oldValue = oldValues[i];
			NamedValue newValue = newValues[i];

			if (details != "")
			{
				details += "\n";
			}

			details += oldValue.GetComparedString(newValue);
		}


		_detailsText.text = details;
	}

	/// <summary>
	/// Hides the card.
	/// </summary>
	public void HideCard()
	{
		_cardPanel.SetActive(false);
        _overviewPanel.SetActive(false);
    }

	/// <summary>
	/// Shows the overview panel in place of the part card. BuildingManagerSO.Start calls this once
	/// when the scene starts.
	/// </summary>
	public void ShowOverview()
    {
        _cardPanel.SetActive(false);
        _overviewPanel.SetActive(true);

    }
}
