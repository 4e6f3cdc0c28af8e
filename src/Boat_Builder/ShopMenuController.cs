/*
 * Switches the shop between a shop view and a photo view. In each mode the active button hides
 * itself and shows the other one, the camera controller changes state, and every listed side panel
 * is hidden or shown. The buttons are wired in Awake, and both methods are public, so they can
 * also be called directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenuController : MonoBehaviour
{
    [SerializeField] private List<HideableSidePanel> hideableSidePanels;

    [SerializeField] private Button _shopViewButton;
    [SerializeField] private Button _photoViewButton;
    [SerializeField] private ShopCameraController _cameraController;

    private void Awake()
    {
        _photoViewButton.onClick.AddListener(SetPhotoView);
        _shopViewButton.onClick.AddListener(SetShopView);
    }

    public void SetPhotoView()
    {
        _photoViewButton.gameObject.SetActive(false);
        _shopViewButton.gameObject.SetActive(true);
        _cameraController.SetPhotoMode();
        foreach (var panel in hideableSidePanels)
        {
            panel.Hide();
        }

    }

    public void SetShopView()
    {
        _shopViewButton.gameObject.SetActive(false);
        _photoViewButton.gameObject.SetActive(true);
        _cameraController.SetDefaultState();
        foreach (var panel in hideableSidePanels)
        {
            panel.Show();
        }
    }
}
