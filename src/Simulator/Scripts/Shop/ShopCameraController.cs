using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls the camera system used in the Shop.
/// There is a default camera, which is kept by default.
/// When selecting an item in a category, the prefab camera for that category is used in stead of the default.
/// </summary>
public class ShopCameraController : MonoBehaviour
{
    [SerializeField] private GameObject _defaultCamera;
    [SerializeField] private GameObject _photoCamera;
    [SerializeField] private List<ShopItemCategoryTag> _categoryCameras;

    [SerializeField] private float _delayBeforeTransition = 1f;

    /// <summary>
    /// Handle of the pending delayed switch. It is null until the first request.
    /// </summary>
    private LTDescr _activeDelay = null;

    private void Start()
    {
        SetDefaultState();
    }

    /// <summary>
    /// Each mode request cancels any pending switch, so only the latest request takes effect once
    /// _delayBeforeTransition seconds have passed.
    /// </summary>
    public void SetDefaultState()
    {
        if (_activeDelay != null)
            LeanTween.cancel(_activeDelay.id);
        
        _activeDelay = LeanTween.delayedCall(_delayBeforeTransition, () =>
        {
            ResetState();
        });
    }

    public void SetPhotoMode()
    {
        if (_activeDelay != null)
            LeanTween.cancel(_activeDelay.id);
        
        _activeDelay = LeanTween.delayedCall(_delayBeforeTransition, () =>
        {
            ResetState();
            _photoCamera.SetActive(true);
        });
    }

    public void SetItemView(ShopItemCategory category)
    {
        if (_activeDelay != null)
            LeanTween.cancel(_activeDelay.id);
        
        _activeDelay = LeanTween.delayedCall(_delayBeforeTransition, () =>
        {
            // The default camera stays enabled and every camera tagged with this category is
            // turned on alongside it. If none matches, only the default camera is active.
            ResetState();

            foreach (var camera in _categoryCameras)
            {
                if (camera.CategoryTag == category)
                {
                    camera.gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// Common base for every mode: the default camera is on, and the photo and category cameras are
    /// off.
    /// </summary>
    private void ResetState()
    {
        _defaultCamera.SetActive(true);
        _photoCamera.SetActive(false);
        foreach (var camera in _categoryCameras)
        {
            camera.gameObject.SetActive(false);
        }
    }
}
