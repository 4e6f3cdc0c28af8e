/*
 * Switches a scene between two opposite object sets: primary objects active with secondary ones
 * inactive, or the reverse. Start applies the primary set, so the scene begins in that state
 * whatever the objects' saved active flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecondaryCourseHelper : MonoBehaviour
{
    #region Variables

    [SerializeField]
    private List<GameObject> _primaryObjects = new List<GameObject>();

    [SerializeField]
    private List<GameObject> _secondaryObjects = new List<GameObject>();
    
    #endregion


    private void Start()
    {
        SetPrimaryStates();
    }

    public void SetPrimaryStates()
    {
        foreach (GameObject item in _primaryObjects)
        {
            item.SetActive(true);
        }

        foreach (GameObject item in _secondaryObjects)
        {
            item.SetActive(false);
        }
    }

    public void SetSecondaryStates()
    {
        foreach (GameObject item in _primaryObjects)
        {
            item.SetActive(false);
        }

        foreach (GameObject item in _secondaryObjects)
        {
            item.SetActive(true);
        }
    }
}
