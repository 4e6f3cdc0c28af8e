/*
 * Each time the host menu is enabled, it loads the championship courses into the main menu,
 * disables the championship button and leaves the single-race button clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class HostGameMenu : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private UnityEngine.UI.Button _championshipButton;
    [SerializeField]
    private UnityEngine.UI.Button _singleRaceButton;
    [SerializeField]
    private MainMenu _mainMenu;

    #endregion

    private void OnEnable()
    {
        _mainMenu.SetChampionshipCourses();
        _championshipButton.interactable = false;
        _singleRaceButton.interactable = true;
    }
}
