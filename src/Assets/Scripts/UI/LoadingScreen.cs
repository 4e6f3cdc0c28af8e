/*
 * Runs a persistent full-screen overlay that covers scene changes. FadeIn makes the canvas opaque,
 * starts five staggered fill tweens on images and starts a coroutine that cycles "Loading" dots
 * under the message while the canvas alpha stays above 0.9. On the master client, the load methods
 * wait for the fade-in, fire OnFadedInEvent, destroy networked objects and, half a second later,
 * load the scene through Photon or only on this client. FadeOut reverses the fills and sets alpha
 * to 0 when _fadeImage3 finishes, which ends the dot loop, then fires OnFadedOutEvent. A separate
 * welcome canvas fades in and then loads the main menu scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;                   // To use UnityEvents.

using UnityEngine.SceneManagement;          // To use SceneManager.

using TMPro;                                // To access TextMeshPro related classes.
using UnityEngine.UI;                       // To access UI related classes.
using Photon.Pun;                           // Must be included for each Scene where a photon network is needed.

public class LoadingScreen : MonoBehaviour
{
    [SerializeField] private CanvasGroup _LoadingScreen;
    [SerializeField] private CanvasGroup _welcomeScreen;
    [SerializeField] private TMP_Text    _message;
    /// <summary>
    /// Used only by the welcome screen fades. The loading-screen fills use their own fixed
    /// durations.
    /// </summary>
    [SerializeField] private float       _fadeTime = 2f;
    [SerializeField] private SceneHelper _sceneHelper;

    /// <summary>
    /// These images are tweened through fillAmount and fillClockwise and form the visible
    /// transition. Their sibling order decides which one is drawn on top.
    /// </summary>
    [SerializeField] private Image _fadeImage0;
    [SerializeField] private Image _fadeImage1;
    [SerializeField] private Image _fadeImage2;
    [SerializeField] private Image _fadeImage3;
    [SerializeField] private Image _fadeImage4;

    public static LoadingScreen Instance { get; private set; }
    /// <summary>
    /// Raised after a fade-out of either canvas. OnFadedInEvent is raised after a fade-in, and also
    /// from the load lambdas.
    /// </summary>
    public UnityEvent OnFadedOutEvent;
    public UnityEvent OnFadedInEvent;

    public float FadeTime => _fadeTime;
    public SceneHelper SceneHelper => _sceneHelper;

    //Coroutines
    IEnumerator _animationCoroutine;

    private void Awake()
    {
        // The first instance wins. A later copy, such as one in a newly loaded scene, destroys
        // itself, and the return keeps Instance from being overwritten.
        if (Instance != null) // If another instance of the class already exists delete this instance of it.
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        // Scene loads are started from callbacks on this object, so it must survive them.
        DontDestroyOnLoad(gameObject);

        _LoadingScreen.blocksRaycasts = false;
        _LoadingScreen.alpha = 0;
        _welcomeScreen.alpha = 0;
        _message.text = "";
    }

    //FADE IN
    public LTDescr FadeIn(string message = "")
    {
        Debug.Log(">>>>>>>>>> Fading in loading screen >>>>>>>>>>");
        // The canvas swallows clicks during the transition so the scene behind can't be used.
        _LoadingScreen.blocksRaycasts = true;
        _message.text = message;

        // Only one dot coroutine may write _message at a time.
        if (_animationCoroutine != null)
        {
            StopCoroutine(_animationCoroutine);
        }

        _animationCoroutine = AnimateMessage();
        StartCoroutine(_animationCoroutine);

        // The returned descriptor belongs to _fadeImage4, which has the longest tween (0.75 s), so
        // its completion means every image is filled.
        return FadeInAmination().setOnComplete(AfterFadedIn);
    }

    public void FadeInAndLoad(string sceneToLoad)
    {
        FadeInAndLoad(sceneToLoad, "");
    }

    public void FadeInAndLoadWithSceneMessage(string sceneToLoad)
    {
        FadeInAndLoad(sceneToLoad, _sceneHelper.GetLoadingMessage(sceneToLoad));
    }

    public void FadeInAndLoad(string sceneToLoad, string message)
    {
        _LoadingScreen.blocksRaycasts = true;

        // On any other client, nothing happens here after input is blocked.
        if (PhotonNetwork.IsMasterClient)
        {
            FadeIn(message).setOnComplete(() =>
            {
                OnFadedInEvent?.Invoke();
                PhotonNetwork.DestroyAll();
                // A half-second gap separates destroying the networked objects from loading the
                // next level.
                LeanTween.delayedCall(0.5f, () => 
                {
                    PhotonNetwork.LoadLevel(sceneToLoad);
                    Debug.Log(">>> Loading scene for all: \"" + sceneToLoad + "\"");
                });
            });
        }
    }

    public void FadeInAndLoadLocally(string sceneToLoad, string message)
    {
        _LoadingScreen.blocksRaycasts = true;

        if (PhotonNetwork.IsMasterClient)
        {
            FadeIn(message).setOnComplete(() =>
            {
                OnFadedInEvent?.Invoke();
                PhotonNetwork.DestroyAll();
                LeanTween.delayedCall(0.5f, () => 
                {
                    // The scene loads asynchronously and only on this client.
                    SceneManager.LoadSceneAsync(sceneToLoad);
                });
            });
        }
    }

    //FADE OUT
    public LTDescr FadeOut()
    {
        Debug.Log("<<<<<<<<<< Fading out loading screen <<<<<<<<<<\n<<< " + SceneManager.GetActiveScene().name + "\n<<<<<<<<<< Fading out loading screen <<<<<<<<<<");
        // Input is unblocked as soon as the fade-out starts, not when it ends.
        _LoadingScreen.blocksRaycasts = false;
        return FadeOutAnimation().setOnComplete(AfterFadedOut);
    }

    public LTDescr ShowWelcomeScreen()
    {
        Debug.Log("Fading in welcome screen");
        // Alpha is reset first so the fade always runs the full 0 to 1 over _fadeTime.
        _welcomeScreen.alpha = 0;
        return LeanTween.alphaCanvas(_welcomeScreen, 1, _fadeTime).setOnComplete(() => {
            SceneManager.LoadScene("Main Menu scene");
        });
    }

    public LTDescr FadeOutWelcomeScreen()
    {
        Debug.Log("Fading out welcome screen");
        _welcomeScreen.blocksRaycasts = false;
        return LeanTween.alphaCanvas(_welcomeScreen, 0, _fadeTime).setOnComplete(AfterFadedOut);
    }

    IEnumerator AnimateMessage()
    {
        // The message is captured before the dots are added, so every frame is rebuilt from it and
        // dots never pile up.
        string originalMessage = _message.text;
        _message.text = originalMessage + "\n";

        //Wait until fully faded in.
        while (_LoadingScreen.alpha < 0.9f) { yield return 0; }

        //Animate dots
        int dotCount = 0;
        WaitForSeconds delay = new WaitForSeconds(0.25f);

        // The loop ends once FadeOutAnimation sets the alpha to 0.
        while (_LoadingScreen.alpha > 0.9f)
        {
            yield return delay;

            // Each 0.25 s step moves through one-dot, two-dot, three-dot, then a plain "Loading"
            // that resets the count, so a full cycle takes 1 s. The invisible dots on the left
            // (alpha 00) match the visible ones on the right.
            if (dotCount >= 3)
            {
                _message.text = originalMessage + "\nLoading";
                dotCount = 0;
            }
            else
            {
                if (dotCount == 2)
                {
                    _message.text = originalMessage + "\n<color=#FFFFFF00>...</color>Loading...";
                    dotCount++;
                }
                else if (dotCount == 1)
                {
                    _message.text = originalMessage + "\n<color=#FFFFFF00>..</color>Loading..";
                    dotCount++;
                }
                else if (dotCount == 0)
                {
                    _message.text = originalMessage + "\n<color=#FFFFFF00>.</color>Loading.";
                    dotCount++;
                }
            }
        }
        // Cleared so FadeIn sees that no dot loop is running.
        _animationCoroutine = null;
    }
    private void AfterFadedIn()
    {
        // Stops every running LeanTween tween in the game, not only this object's, before the
        // event fires.
        LeanTween.cancelAll();
        OnFadedInEvent?.Invoke();
    }

    private void AfterFadedOut()
    {
        OnFadedOutEvent?.Invoke();
    }


    
    //Animations
    private LTDescr FadeInAmination()
    {
        // Clockwise settings.
        _fadeImage0.fillClockwise = true;
        _fadeImage1.fillClockwise = true;
        _fadeImage2.fillClockwise = true;
        _fadeImage3.fillClockwise = true;
        _fadeImage4.fillClockwise = true;

        // Order of animation.
        _fadeImage3.transform.SetAsFirstSibling();
        // Each call moves its image to the back of the draw order, so the last call ends furthest
        // back. After these lines the order from back to front is 0, 4, 1, 2, 3.
        _fadeImage2.transform.SetAsFirstSibling();
        _fadeImage1.transform.SetAsFirstSibling();
        _fadeImage4.transform.SetAsFirstSibling();
        _fadeImage0.transform.SetAsFirstSibling();

        // Initial value.
        _LoadingScreen.alpha = 1;

        // Animation.
        LTDescr descr0 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage0.fillAmount = value;
        }, 0, 1, 0.4f);
        // All five tweens start together. Their lengths are 0.4, 0.55, 0.70, 0.725 and 0.75 s,
        // which staggers when each image finishes filling.
        LTDescr descr1 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage1.fillAmount = value;
        }, 0, 1, 0.55f);
        LTDescr descr2 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage2.fillAmount = value;
        }, 0, 1, 0.70f);
        LTDescr descr3 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage3.fillAmount = value;
        }, 0, 1, 0.725f);
        LTDescr descr4 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage4.fillAmount = value;
        }, 0, 1, 0.75f);

        return descr4;
    }
    private LTDescr FadeOutAnimation()
    {
        // Clockwise settings
        _fadeImage0.fillClockwise =  true;
        // _fadeImage0 still fills from 0 to 1 clockwise while the other four drain from 1 to 0
        // counter-clockwise.
        _fadeImage1.fillClockwise = false;
        _fadeImage2.fillClockwise = false;
        _fadeImage3.fillClockwise = false;
        _fadeImage4.fillClockwise = false;

        // Order of animation.
        _fadeImage1.transform.SetAsFirstSibling();
        // After these calls the order from back to front is 4, 0, 3, 2, 1.
        _fadeImage2.transform.SetAsFirstSibling();
        _fadeImage3.transform.SetAsFirstSibling();
        _fadeImage0.transform.SetAsFirstSibling();
        _fadeImage4.transform.SetAsFirstSibling();

        // Animation.
        LTDescr descr0 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage0.fillAmount = value;
        }, 0, 1, 0.4f);
        LTDescr descr1 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage1.fillAmount = value;
        }, 1, 0, 0.55f);
        LTDescr descr2 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage2.fillAmount = value;
        }, 1, 0, 0.7f);
        LTDescr descr3 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage3.fillAmount = value;
        }, 1, 0, 0.725f);
        LTDescr descr4 = LeanTween.value(gameObject, (float value) => 
        {
            _fadeImage4.fillAmount = value;
        }, 1, 0, 0.725f);

        // _fadeImage3 and _fadeImage4 both take 0.725 s, so the canvas hides as the last image
        // drains. The caller's completion handler is attached to descr4.
        descr3.setOnComplete(() =>
        {
            _LoadingScreen.alpha = 0;
        });
        return descr4;
    }
}
