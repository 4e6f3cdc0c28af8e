/*
 * Cycles through sprites endlessly from a random start. _currentImage fades out while _nextImage
 * already holds the following sprite. A coroutine repeats this forever, waiting the fade time plus
 * the hold time between steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slideshow : MonoBehaviour
{
    [SerializeField]
    private Image _currentImage = default;
    [SerializeField]
    private Image _nextImage = default;
    [SerializeField]
    private Sprite[] _sprites = default;
    [SerializeField]
    private float _fadeDuration = 3f;
    [SerializeField]
    private float _timeBetweenFades = 3f;

    private int _currentIndex = 0;

    private void Start()
    {
        _currentIndex = Random.Range(0, _sprites.Length);
        StartCoroutine(Animate());
    }

    private System.Collections.IEnumerator Animate()
    {
        // No alpha time on first image
        _currentImage.sprite = _sprites[_currentIndex];
        yield return new WaitForSeconds(_timeBetweenFades);

        // Created once and reused for every step.
        WaitForSeconds delay = new WaitForSeconds(_fadeDuration + _timeBetweenFades);
        while (true)
        {
            _currentImage.sprite = _sprites[_currentIndex];
            // Restores full alpha with zero duration, now showing the sprite that _nextImage
            // showed before.
            _currentImage.CrossFadeAlpha(1, 0, false);

            _currentIndex++;
            // Wraps around, so with 3 sprites index 2 advances to 0.
            if (_currentIndex >= _sprites.Length)
            {
                _currentIndex = 0;
            }
            _nextImage.sprite = _sprites[_currentIndex];
            _currentImage.CrossFadeAlpha(0, _fadeDuration, false);

            yield return delay;
        }
    }
}
