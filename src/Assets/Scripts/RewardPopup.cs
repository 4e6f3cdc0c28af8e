/*
 * Shows queued rewards one at a time in a popup. Callers enqueue items, including money rewards
 * with the currency suffix, and ShowNextReward dequeues one, fills the panel and scales it in. The
 * Continue button scales the panel out and then calls ShowNextReward again; once the queue is
 * empty, the popup hides itself and runs the stored after-last-reward action.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardItem
{
    public string header;
    public Sprite image;
    public string text;
}

public class RewardPopup : MonoBehaviour
{
    public static RewardPopup Instance { get; private set; }

    [SerializeField] private string _currency = "";

    [SerializeField]
    private GameObject _rewardPanel;
    [SerializeField]
    private TMP_Text _headerTest;
    [SerializeField]
    private Image _image;
    [SerializeField]
    private TMP_Text _text;

    [SerializeField]
    private Button _continueButton;

    [SerializeField]
    private Sprite _moneyIcon;
    [SerializeField]
    private AudioClip _rewardSound;

    private Queue<RewardItem> _rewardQueue = new Queue<RewardItem>();
    private Action _actionAfterLastReward = null;

    void Awake()
    {
        // Set in Awake so other components can queue rewards from their Start; Start then hides
        // the popup, and the queue keeps filling while it is inactive.
        Instance = this;
    }

    void Start()
    {
        _continueButton.onClick.AddListener(OnContinueClicked);
        gameObject.SetActive(false);
    }

    public void AddCustomReward(RewardItem item)
    {
        _rewardQueue.Enqueue(item);
    }

    public void AddCustomReward(Sprite image, string text, string title)
    {
        AddCustomReward(new RewardItem()
        {
            header = title,
            image = image,
            text = text,
        });
    }

    public void AddCustomReward(Sprite image, string text)
    {
        AddCustomReward(new RewardItem()
        {
            header = "Reward",
            image = image,
            text = text
        });
    }

    public void SetActionAfterLastReward(Action action)
    {
        _actionAfterLastReward = action;
    }

    public void AddMoneyReward(int amount)
    {
        // Zero or negative amounts queue nothing, so a run that earned no money shows no money
        // page.
        if (amount <= 0)
            return;

        AddCustomReward(_moneyIcon, $"{amount} {_currency}");
    }

    public void ShowNextReward()
    {
        if (_rewardQueue.Count == 0)
        {
            gameObject.SetActive(false);
            // The action is kept rather than cleared, so each later call on an empty queue runs it
            // again.
            _actionAfterLastReward?.Invoke();
        }
        else
        {
            RewardItem item = _rewardQueue.Dequeue();
            _headerTest.text = item.header;
            _image.sprite = item.image;
            _text.text = item.text;

            if (item.text.Contains("\n"))
            {
                _text.alignment = TextAlignmentOptions.Justified;
            }
            else
            {
                _text.alignment = TextAlignmentOptions.Center;
            }
            FadeInAnimation();
        }
    }

    private LTDescr FadeInAnimation()
    {
        gameObject.SetActive(true);
        _continueButton.interactable = true;
        _rewardPanel.transform.localScale = Vector3.zero;
        AudioManager.PlaySoundEffect(_rewardSound, 1f);
        return LeanTween.scale(_rewardPanel, Vector3.one, 0.5f).setEaseInExpo();
    }

    private LTDescr FadeOutAnimation()
    {
        _rewardPanel.transform.localScale = Vector3.one;
        return LeanTween.scale(_rewardPanel, Vector3.zero, 0.5f).setEaseInExpo();
    }

    private void OnContinueClicked()
    {
        // Disabling the button stops a second click during the 0.5 s scale-out from chaining
        // another ShowNextReward; FadeInAnimation re-enables it.
        _continueButton.interactable = false;
        FadeOutAnimation().setOnComplete(ShowNextReward);
    }
}
