/*
 * Raises difficulty on a fixed cooldown for as long as the scene runs, and skips the changes while
 * the player is dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManagerScript : MonoBehaviour
{

    PlayerData pd;
    SpawningPoolHandler sph;

    [SerializeField]
    private float coolDown;
    [SerializeField]
    private float deltaSpawn;
    [SerializeField]
    private float deltaSpeed;
    [SerializeField]
    private float timeScale;

    // Use this for initialization
    void Start()
    {
        pd = PlayerData.Instance;
        sph = SpawningPoolHandler.Instance;

        StartCoroutine(AddDifficultyPerTick(coolDown));
    }

    public IEnumerator AddDifficultyPerTick(float cooldown)
    {
        GameManager gm = GameManager.Instance;

        while (true)
        {
            // Each tick while alive adds half of deltaSpeed to the player's speed and 0.022 to
            // GameManager.speedX.
            if (!pd.isDead())
            {
                // Speed up
                pd.addSpeed(deltaSpeed * 0.5f);

                // Speed multiplier for horizontal movement
                gm.speedX += 0.022f;

                // Spawn delay
                if (gm.curDelay + deltaSpawn > gm.maxDelay)
                {
                    // curDelay changes only while the result stays above maxDelay. For example,
                    // curDelay 2 with deltaSpawn -0.1 and maxDelay 1 gives 1.9, and the changes
                    // stop once the next value would reach 1 or lower.
                    gm.curDelay += deltaSpawn;
                }


            }

            yield return new WaitForSeconds(cooldown);
        }
    }
}
