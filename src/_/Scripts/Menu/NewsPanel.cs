/*
 * Fetches news from GameServer at Start and shows one item at a time: a title, a text and a
 * banner. The news list and the sprite list are parallel, matched by index. With more than one
 * item, a LeanTween value fills a timer image from 0 to 1 over _timeBeforeNextNews seconds, calls
 * RenderNext at the end and repeats without end. ShowStaticNews pushes an item to the front, and
 * Pause and Resume forward to that tween.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class NewsPanel : MonoBehaviour
{
    [SerializeField] private TMP_Text _titleText;
    [SerializeField] private TMP_Text _newsText;
    [SerializeField] private Image _bannerImage;
    [SerializeField] private Image _timerImage;
    [SerializeField] private Button _showNewsButton;
    [SerializeField] private float _timeBeforeNextNews = 10f;
    private List<NewsDTO> _availableNews = new();
    private List<Sprite> _newsSprites = new();
    private int _selectedNews;
    private LTDescr _animation;

    void Start()
    {
        // These placeholder values stay until a callback arrives. The layout is rebuilt so the
        // text rectangle fits the cleared text.
        _titleText.text = "News";
        _newsText.text = "";
        _bannerImage.sprite = null;
        LayoutRebuilder.ForceRebuildLayoutImmediate(_newsText.rectTransform);

        Debug.Log("Trying to get news...");
        // Initialize and HideIfEmpty are the two callbacks handed to GameServer.GetNews.
        StartCoroutine(GameServer.GetNews(Initialize, HideIfEmpty));
    }

    public void Pause()
    {
        if (_animation != null)
        {
            _animation.pause();
        }
    }

    public void Resume()
    {
        if (_animation != null)
        {
            _animation.resume();
        }
    }

    public void ShowStaticNews(NewsDTO news, Sprite image)
    {
        // Inserting at index 0 in both lists keeps them aligned. The timer is not restarted, so if
        // it is running the next tick moves to index 1.
        _availableNews.Insert(0, news);
        _newsSprites.Insert(0, image);

        _selectedNews = 0;
        RenderNews();
    }

    private void Initialize(NewsDTO[] news, List<Texture2D> images)
    {
        Debug.Log("Render news: " + news);

        // A null or empty result hides the panel unless static news was already added.
        if (news == null || news.Length == 0)
        {
            Debug.Log("No news available");
            HideIfEmpty();
            return;
        }

        _availableNews.AddRange(news);
        // Each texture becomes a full-size sprite with a centred pivot. RenderNews uses the same
        // index in both lists, so images needs at least as many entries as news.
        foreach (Texture2D tex in images)
        {
            _newsSprites.Add(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
        }

        RenderNews();
        StartAnimation();
    }

    private void HideIfEmpty()
    {
        // The panel is hidden only when nothing is stored, so static news added earlier keeps it
        // visible.
        if(_availableNews == null || _availableNews.Count == 0)
        {
            HideNews();
        }
    }

    public void HideNews()
    {
        gameObject.SetActive(false);
        _showNewsButton?.gameObject.SetActive(false);
    }

    private void RenderNews()
    {
        _titleText.text = _availableNews[_selectedNews].title;
        _newsText.text = _availableNews[_selectedNews].content;
        _bannerImage.sprite = _newsSprites[_selectedNews];

        LayoutRebuilder.ForceRebuildLayoutImmediate(_newsText.rectTransform);
    }

    private void RenderNext()
    {
        // The index wraps to the start: with 3 items, index 2 moves to 3, which is reset to 0.
        _selectedNews++;
        if(_selectedNews >= _availableNews.Count)
        {
            _selectedNews = 0;
        }
        RenderNews();
    }

    private void SetTimerFill(float fillAmount)
    {
        _timerImage.fillAmount = fillAmount;
    }

    private void StartAnimation()
    {
        _selectedNews = 0;
        // A single item gets no timer and stays on screen. The tween is kept in _animation so
        // Pause and Resume can reach it.
        if (_availableNews.Count > 1)
        {
            _animation = LeanTween.value(gameObject, SetTimerFill, 0f, 1f, _timeBeforeNextNews).setOnComplete(RenderNext).setRepeat(-1);
        }
    }
}
