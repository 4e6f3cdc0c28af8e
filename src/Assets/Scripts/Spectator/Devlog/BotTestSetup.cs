/*
 * Disables the scene's player spawner on Awake, then spawns one bot prefab at this object's pose,
 * initialized with a null owner.
 */
using UnityEngine;

public class BotTestSetup : MonoBehaviour
{
    private void Awake()
    {
        (FindObjectOfType(typeof(PlayerSpawner)) as PlayerSpawner).gameObject.SetActive(false);
    }

    [SerializeField]
    private SpawnData _spawnData;

    private void Start()
    {
        GameObject bot = Instantiate(_spawnData.botPrefab, transform.position, transform.rotation);
        bot.GetComponent<BoatOwnerProperties>().Initialize(null);
    }
}
