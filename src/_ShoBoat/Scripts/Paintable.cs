using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// Changes the color of the owner to the selected option.
/// It's possible to set the color of the preview to the selected option.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class Paintable : MonoBehaviour, IOwnerInitialized
{
	[SerializeField]
	private ColorCollection _colorOptions;

	[SerializeField, Tooltip("If offline, use this color index")]
	private int _defaultIndex;

	[SerializeField]
	private BoatOwnerProperties boatOwnerProperties;

	public MeshRenderer MeshRenderer { get; private set; }
	public Material Material;

	private void Awake()
	{
		MeshRenderer = GetComponent<MeshRenderer>();
		// Reading .material gives this renderer its own material copy, so color changes affect
		// only this mesh.
		Material = MeshRenderer.material;
	}

	public void SetMaterialColor(Color materialColor)
	{
		Material.color = materialColor;
	}

	[System.Obsolete("Color is no longer initialized through the owner, it is handled by the ShoBoatBulder class using the SetMaterial method")]
	public void OnOwnerInitialized(IPlayer owner)
	{
		if(boatOwnerProperties == null)
		{
			// Falls back to a parent lookup when the field isn't set in the inspector.
			boatOwnerProperties = GetComponentInParent<BoatOwnerProperties>();
		}

		int colorIndex = 0;
		// Offline there are no player properties, so the default index is used.
		if (PhotonNetwork.IsConnected)
		{
			try
			{
				var hashtable = owner.CustomProperties;
				if (hashtable.ContainsKey(_colorOptions.PropertyKey))
				{
					// The stored value must be an int. ColorSelector stores the index as an int.
					colorIndex = (int)hashtable[_colorOptions.PropertyKey];
				}
				else
				{
					colorIndex = _defaultIndex;
				}
			}
			catch
			{
				//If no custom values, it will throw error related to dictionary null
				colorIndex = _defaultIndex;
				Material.color = _colorOptions.Options[colorIndex];
			}
		}
		else
		{
			colorIndex = _defaultIndex;
		}

		Material.color = _colorOptions.Options[colorIndex];
	}

	private void OnDestroy()
	{
		// The material copy made in Awake isn't freed with the object, so it is destroyed here.
		Destroy(Material);
	}
}
