/*
 * Builds Bot objects from the serialized templates and keeps a registry that maps each Bot to its
 * BotController. Controllers register themselves when their owner initializes and remove
 * themselves on destroy. After a master client change, every registered controller is
 * reinitialized.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotManager : MonoBehaviour, IBotManager
{
    [SerializeField]
    private List<BotTemplate> _botTemplates = new List<BotTemplate>();

    private Dictionary<Bot, BotController> _instances = new Dictionary<Bot, BotController>();

    public List<Bot> WrapBots()
    {
        List<Bot> bots = new List<Bot>();
        foreach (var template in _botTemplates)
        {
            // Each bot is numbered by its list position, so the third template gets 2.
            bots.Add(new Bot(template, bots.Count));
        }
        return bots;
    }

    public void RegisterBot(Bot bot, BotController controller)
    {
        // Dictionary.Add throws if the same bot is registered twice.
        _instances.Add(bot, controller);
    }

    public void RemoveBot(Bot bot)
    {
        _instances.Remove(bot);
    }

    public BotController GetController(Bot bot)
    {
        // The indexer throws KeyNotFoundException for an unregistered bot.
        return _instances[bot];
    }

    public void InitializeBotsAfterMasterClientChanged()
    {
        foreach (KeyValuePair<Bot, BotController> item in _instances)
        {
            item.Value.InitializeAfterMasterClientChanged();
        }
    }
}
