/*
 * Abstract base for scoreboards: takes player results, fades in or out over a given time (1 by
 * default), and lets callers listen for an all-players-ready list of strings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Cinemachine;
using TMPro;
using UnityEngine.Events;
using Photon.Pun;

public abstract class IScoreDisplay : MonoBehaviour
{
    public abstract void AddPlayerResult(IPlayer player, PlayerResult result);

    public abstract void Show(float fadeTime = 1);

    public abstract void Hide(float fadeTime = 1);

    public abstract void Toggle(float fadeTime = 1);

    public abstract void CheckItemCount();

    public abstract void AddAllPlayersReadyListener(UnityAction<List<string>> listener);
}
