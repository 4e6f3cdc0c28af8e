using UnityEngine;

/// <summary>
/// Unlocks the campaign maps the player has earned enough medals for, with their unlock groups,
/// and adds a reward to the reward popup for each.
/// </summary>
public class UnlockManager : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The campaign maps that can be unlocked with medals")]
    private MapData[] _maps;

    [SerializeField]
    private string _rewardTitle = "New map unlocked";
    [SerializeField]
    private string _rewardText = "You can now race on this map.";

    public void UnlockEarnedAchievements()
    {
        foreach (MapData map in _maps)
        {
            if (SaveManager.Instance.IsMapUnlocked(map.UniqueName))
            {
                continue;
            }

            if (SaveManager.Instance.TryUnlockMap(map))
            {
                Debug.Log($"UnlockManager: Map {map.UniqueName} unlocked");
                RewardPopup.Instance.AddCustomReward(map.MapSprite, _rewardText, _rewardTitle);
            }
        }
    }
}
