/*
 * Gives one contract for every kind of game participant. Race code uses it to read and write
 * names, mode, place and rank, penalties, checkpoints, rounds, finish and disqualification, start
 * time, battery and boat data. It also exposes a Photon Hashtable of custom properties, with two
 * separate setters for changing that table.
 */
using ExitGames.Client.Photon;

/// <summary>
/// A participant of a game: a Photon player, a bot, or a recorded result.
/// </summary>
public interface IPlayer
{
    string NickName { get; }
    string UserID { get; }
    bool IsLocal { get; }
    int LogoIndex { get; }
    int FlagIndex { get; }
    Hashtable CustomProperties { get; }

    bool IsSpectator();
    void SetToSpectator();
    bool IsPlayer();
    void SetToPlayer();

    int GetPlace();
    void SetPlace(int place);
    int GetRank();
    void SetRank(int rank);
    void DeleteRankAndPlace();
    void SetPlayerNumber(int number);

    void SetCustomProperties(Hashtable updatedProperties);
    void SetCustomPropertiesLocal(Hashtable updatedProperties);

    int GetPenalty();
    void SetPenalty(int amount);
    int GetCurrentCheckpoint();
    string GetCheckpointString();
    void UpdateCheckpoint(int index, string comparableForm);
    int GetRound();
    void SetRound(int round);
    bool GetFinished();
    void SetFinished(bool isFinished);
    bool GetDisqualified();
    void SetDisqualified(bool isDisqualified);
    double GetStartTime();
    void SetStartTime(double startTime);
    int GetBatteryPercentage();
    void SetBatteryPercentage(int batteryPercentage);

    BoatData GetBoatData();
    void SetBoatData(BoatData boat);
    int GetMultiplayerFlagIndex();
}
