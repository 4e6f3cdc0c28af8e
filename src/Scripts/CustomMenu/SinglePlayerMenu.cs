/*
 * Each time the menu is enabled, it switches the main menu's championship courses to offline and
 * leaves only the single race button usable.
 */
using UnityEngine;
using UnityEngine.UI;

public class SinglePlayerMenu : MonoBehaviour
{
    [SerializeField]
    private MainMenu _mainMenu;
    [SerializeField]
    private Button _championshipButton;
    [SerializeField]
    private Button _singleRaceButton;

    private void OnEnable()
    {
        _mainMenu.SetChampionshipCoursesOffline();
        _championshipButton.interactable = false;
        _singleRaceButton.interactable = true;
    }
}
