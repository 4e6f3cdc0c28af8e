/*
 * Holds the main menu's button and field handlers, which forward each choice to Launcher. Joining
 * and hosting both call Connect and differ only in the flag given to SetHost before it. Count
 * fields are parsed as integers, and text that does not parse is ignored. Start fades out the
 * welcome and loading screens, starts the menu music and resets the mode selection.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class MainMenu : MonoBehaviour
{
    [SerializeField] private Launcher _launcher;
    [SerializeField] private AudioClip _music;

    public void PlayCampaign()
    {
        _launcher.StartCampaign();
    }

    public void PlayOffline()
    {
        _launcher.StartOfflineMode();
    }

    public void JoinGame()
    {
        _launcher.SetHost(false);
        _launcher.Connect();
    }

    public void HostGame()
    {
        _launcher.SetHost(true);
        _launcher.Connect();
    }

    public void SetRoomCode(string code)
    {
        _launcher.SetRoomCode(code);
    }

    public void SetPlayerCount(string count)
    {
        // Non-numeric or empty text leaves the count that Launcher already holds unchanged.
        if (int.TryParse(count, out int playerCount))
        {
            _launcher.SetPlayerCount(playerCount);
        }
    }

    public void SetSpectatorCount(string count)
    {
        if (int.TryParse(count, out int spectatorCount))
        {
            _launcher.SetSpectatorCount(spectatorCount);
        }
    }

    public void SetSingleRaceCourse(TMP_Dropdown dropdown)
    {
        string selectedText = dropdown.options[dropdown.value].text;

        // Only the exact label "Championship" selects the test championship set. Any other label
        // is passed through as a course name.
        if (selectedText == "Championship")
        {
            _launcher.SetTestChampionshipCourses();
        }
        else
        {
            _launcher.SetSingleRaceCourse(selectedText);
        }
    }


    public void SetChampionshipCourses()
    {
        _launcher.SetChampionshipCourses();
    }

    public void SetChampionshipCoursesOffline()
    {
        _launcher.SetChampionshipCoursesOffline();
    }

    public void Quit()
    {
        Application.Quit();
    }

    private void Start()
    {
        // Both LeanTween fades wait 2 seconds before they start.
        LoadingScreen.Instance.FadeOutWelcomeScreen().setDelay(2);
        LoadingScreen.Instance.FadeOut().setDelay(2);

        // Music plays only when a clip is assigned and an AudioManager instance exists.
        if(_music != null && AudioManager.Instance != null)
        {
            AudioManager.PlayMusic(_music);
        }

        ModeSelector.ResetModeSelection();
    }

}
