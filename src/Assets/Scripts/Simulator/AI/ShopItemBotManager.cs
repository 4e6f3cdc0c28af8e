/*
 * Keeps the same Bot-to-BotController registry as BotManager, but wraps bots from
 * ShopItemBotTemplate assets. The template list can be replaced at runtime, and the rebuilt bots
 * are then handed to PlayerUtility.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemBotManager : MonoBehaviour, IBotManager
{
    [SerializeField]
    private List<ShopItemBotTemplate> _botTemplates = new List<ShopItemBotTemplate>();

    private Dictionary<Bot, BotController> _instances = new Dictionary<Bot, BotController>();

    public List<Bot> WrapBots()
    {
        List<Bot> bots = new List<Bot>();
        foreach (var template in _botTemplates)
        {
            // Each bot is numbered by its list position, so the first template gets 0.
            bots.Add(new Bot(template, bots.Count));
        }
        return bots;
    }

    public void RegisterBot(Bot bot, BotController controller)
    {
        _instances.Add(bot, controller);
    }

    public void RemoveBot(Bot bot)
    {
        _instances.Remove(bot);
    }

    public BotController GetController(Bot bot)
    {
        // The indexer throws KeyNotFoundException for a bot that was never registered or has
        // already been removed.
        return _instances[bot];
    }

    public void InitializeBotsAfterMasterClientChanged()
    {
        foreach (KeyValuePair<Bot, BotController> item in _instances)
        {
            item.Value.InitializeAfterMasterClientChanged();
        }
    }

    /// <summary>
    /// Replaces every template and rewraps them, so bot numbers restart from 0 in the given order,
    /// then passes the new list to PlayerUtility.
    /// </summary>
    public void SetBots(ShopItemBotTemplate[] templates)
    {
        _botTemplates.Clear();
        _botTemplates.AddRange(templates);
        var bots = WrapBots();
        PlayerUtility.Instance.SetBots(bots);
    }
}
