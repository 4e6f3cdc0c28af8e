using System.Collections.Generic;

/// <summary>
/// Keeps the bots of a game and the controllers that drive their boats.
/// </summary>
public interface IBotManager
{
    List<Bot> WrapBots();
    void RegisterBot(Bot bot, BotController controller);
    void RemoveBot(Bot bot);
    BotController GetController(Bot bot);
    void InitializeBotsAfterMasterClientChanged();
}
