/*
 * Drives one podium block on the results screen. An init call stores the block's laid-out local
 * position and parks it at a start marker, and ShowPodium later writes the name and starts a
 * coroutine that tweens it back. When the rise finishes, the main particles and sound fire and the
 * flag scales up from the zero scale set in Start; meanwhile the cup bounces and tilts, firing
 * secondary particles on each repeat.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Podium: MonoBehaviour
{
    [SerializeField]
    private RectTransform _podium;
    [SerializeField]
    private TMP_Text _nameText;
    [SerializeField]
    private Image     _logoImage;
    [SerializeField]
    private Transform _cup;
    [SerializeField]
    private ParticleSystem[] _cupParticles;
    [SerializeField]
    private ParticleSystem[] _cupParticlesSecondary;
    [SerializeField]
    private Transform _startPosition;
    [SerializeField]
    private AudioClip _shootSound;
    [SerializeField]
    private AudioClip _congratulationSound;

    [SerializeField]
    private int _position = 1; // 1, 2 or 3

    private Vector3 originalPosition = Vector3.zero;

    private string _playerName = "";

    private void OldStart()
    {
        if (string.IsNullOrEmpty(_playerName))
        {
            gameObject.SetActive(false);
            return;
        }

        originalPosition = _podium.localPosition;
        _podium.localPosition = _startPosition.localPosition;

        Debug.Log($"{_position}. player is [{_playerName}]");
    }

    private void Start()
    {
        _logoImage.transform.localScale = Vector3.zero;
    }

    [System.Obsolete("Flag index is no longer supported, use InitWithPlayerNameAndFlag and the sprite directly instead.")]
    public void InitWithPlayerNameAndLogo(string playerName, int logoIndex)
    {
        _playerName = playerName;

        // Each init reads the current local position as the rise target, so it must run once,
        // before anything else moves _podium.
        originalPosition = _podium.localPosition;
        _podium.localPosition = _startPosition.localPosition;

        _logoImage.sprite = SaveManager.Instance.ShopInventory.GetFlagItems()[logoIndex].Icon;
    }

    public void InitWithPlayerNameAndFlag(string playerName, string flagName)
    {
        _playerName = playerName;

        originalPosition = _podium.localPosition;
        _podium.localPosition = _startPosition.localPosition;

        _logoImage.sprite = SaveManager.Instance.ShopInventory.GetFlagByName(flagName).Icon;
    }

    public void ShowPodium()
    {
        _nameText.text = _playerName;
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        // Lower places rise first: position 3 waits 0 s, position 2 waits 2 s, and position 1
        // waits 4 s.
        yield return new WaitForSeconds((3 - _position) * 2);

        float durationUp = 1f;
        LeanTween.moveLocal(_podium.gameObject, originalPosition, durationUp).setEaseOutQuart().setOnComplete(() =>
            {
                PlayMainParticles();
                ShowFlag();
            });

        // Starts 0.5 s into the rise; the ping-pong count is 1 + _position, so third place bounces
        // four times, and setOnCompleteOnRepeat calls PlaySecondaryParticles on every repeat
        // rather than once.
        LeanTween.moveLocalY(_cup.gameObject, _cup.localPosition.y + 40, 1).setDelay(durationUp - 0.5f).setEaseInBounce().setLoopPingPong(1 + _position).setOnCompleteOnRepeat(true).setOnComplete(PlaySecondaryParticles);
        LeanTween.rotateZ(_cup.gameObject, 10, 1).setDelay(durationUp - 0.5f).setEaseInBounce().setLoopPingPong(1 + _position);

        if (_position == 1)
        {
            // Only first place gets the congratulation sound, 2 s after its own rise begins.
            LeanTween.delayedCall(2, () =>
                   {
                       AudioManager.PlaySoundEffect(_congratulationSound, 1.1f);
                   });
        }
    }

    public void PlayMainParticles()
    {
        AudioManager.PlaySoundEffect(_shootSound, 3.0f);
        foreach(var particle in _cupParticles)
            particle.Play();
    }

    private void ShowFlag()
    {
        // Pairs with Start, which shrinks the logo to zero so it stays hidden until the rise
        // completes.
        LeanTween.scale(_logoImage.gameObject, Vector3.one, 0.4f).setEaseOutCubic();
    }

    public void PlaySecondaryParticles()
    {
        foreach (var particle in _cupParticlesSecondary)
            particle.Play();
    }

    [ContextMenu("Try Animation")]
    public void TestAnimation()
    {
        StartCoroutine(Animate());
    }
}
