using UnityEngine;

/// <summary>
/// Trigger at the bottom that sends falling props and coins back to their pools.
/// </summary>
public class ObstacleKillAreaScript : MonoBehaviour {
    [SerializeField]
    private Transform propPool;

    [SerializeField]
    private Transform coinPool;

    // This trigger works when props or coins are touched
    // So that they are return to original position
    private void OnTriggerStay2D(Collider2D other)
    {
        // The tag is matched with Contains, so any tag with "Prop" or "Coin" in it is returned to
        // its pool.
        if (other.gameObject.tag.Contains("Prop"))
        {
            SpawningPoolHandler sph = SpawningPoolHandler.Instance;
            sph.Reset(other.transform);
        }
        if (other.gameObject.tag.Contains("Coin"))
        {
            CoinPoolHandler cph = CoinPoolHandler.Instance;
            cph.Reset(other.transform);
        }
    }
}
