/*
 * Runs the in-race HUD: one scene-wide Instance, per-frame ticking of child ICustomUpdate
 * elements, and wiring to the local boat or spectator. Each Initialize passes the boat or
 * spectator to child indicators and touch controls, inactive ones included, and subscribes
 * ShowMenu to the matching static menu event, which OnDestroy removes again. Results go to the
 * scoreboard, an inspector MonoBehaviour cast to IScoreDisplay on each access.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(RectTransform))]
public class HUD : MonoBehaviour
{
    [SerializeField]
    private Stopwatch _stopWatch;
    [SerializeField]
    [Tooltip("The race's IScoreDisplay")]
    private MonoBehaviour _scoreboard;
    [SerializeField]
    private PauseMenu _pauseMenu;
    [SerializeField]
    private GameObject _opponentsPanel;
    [SerializeField]
    private TMP_Text _localPlayerText;
    [SerializeField]
    private TMP_Text _opponentText;

    public static HUD Instance { get; private set; }

    public Stopwatch StopWatch => _stopWatch;
    /// <summary>
    /// The cast runs on every access, so a component that is not an IScoreDisplay throws
    /// InvalidCastException at first use, not when the scene loads.
    /// </summary>
    public IScoreDisplay Scoreboard => (IScoreDisplay)_scoreboard;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // Children are searched again every frame, so elements added or removed at runtime are
        // picked up; inactive children are skipped because includeInactive is not passed.
        foreach (ICustomUpdate element in GetComponentsInChildren<ICustomUpdate>())
        {
            element.CustomUpdate(Time.deltaTime);
        }
    }

    private void OnDestroy()
    {
        // Both handlers are removed whichever Initialize ran; removing a handler that was never
        // added does nothing.
        BoatInputHandler.ShowMenuEvent -= ShowMenu;
        Spectator.ShowMenuEvent -= ShowMenu;

        // Instance is cleared only while it still points here, so a newer HUD that already ran
        // Awake keeps it.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Connects the HUD to the local player's boat.
    /// </summary>
    public void Initialize(Boat boat)
    {
        foreach (SpeedIndicator indicator in GetComponentsInChildren<SpeedIndicator>(true))
        {
            indicator.Initialize(boat);
        }
        foreach (SuperchargeIndicator indicator in GetComponentsInChildren<SuperchargeIndicator>(true))
        {
            indicator.Initialize(boat);
        }
        foreach (TouchInputHandler touchInput in GetComponentsInChildren<TouchInputHandler>(true))
        {
            touchInput.Initialize(boat);
        }

        // Each call adds ShowMenu again, so calling Initialize twice makes one menu event call
        // Show twice.
        BoatInputHandler.ShowMenuEvent += ShowMenu;
    }

    /// <summary>
    /// Connects the HUD to the local spectator.
    /// </summary>
    public void Initialize(Spectator spectator)
    {
        foreach (TouchInputHandler touchInput in GetComponentsInChildren<TouchInputHandler>(true))
        {
            touchInput.Initialize(spectator);
        }
        foreach (TouchJoystick joystick in GetComponentsInChildren<TouchJoystick>(true))
        {
            joystick.Initialize(spectator);
        }

        Spectator.ShowMenuEvent += ShowMenu;
    }

    public void RegisterResult(IPlayer player, PlayerResult result)
    {
        Scoreboard.AddPlayerResult(player, result);
    }

    public void ShowScoreboard()
    {
        Scoreboard.Show();
    }

    /// <summary>
    /// Shows the names of the two players racing against each other, with their places.
    /// </summary>
    public void ShowOpponents(string localName, string opponentName, int localPlace, int opponentPlace)
    {
        _localPlayerText.text = $"{localPlace}. {localName}";
        _opponentText.text = $"{opponentPlace}. {opponentName}";
        _opponentsPanel.SetActive(true);
    }

    private void ShowMenu()
    {
        _pauseMenu.Show();
    }
}
