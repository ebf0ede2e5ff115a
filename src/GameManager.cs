/*
 * Holds shared playfield references and tuning values that the spawners, the difficulty ticker and
 * the GUI read, exposed through a static Instance set in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour {

    public Transform leftWall;
    public Transform rightWall;
    public Transform coinPool;
    public Transform propPool;
    public Transform killFloor;
    public float staticObstacleSpd;
    public float staticStartSpd;
    public float movingObstacleSpd;
    public float playerBounds;
    public float propBounds;
    public float maxDelay;
    public float curDelay;
    public float startDelay;
    public float coinsToHeal;
    public float curCoins;
    public float speedX;

    private static GameManager instance;
    private GameManager() { }

    public static GameManager Instance
    {
        get { return instance; }
    }

    // Use this for initialization
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reset is static and goes through instance, so Awake must have run first. It restores both
    /// time scales, the horizontal speed multiplier, player health, score, speed and position, and
    /// the obstacle speed. It also re-enables every player sprite renderer, ready for a new round.
    /// </summary>
    public static void Reset()
    {
        instance.curCoins = 0.312f;

        Time.timeScale = 1;
        DOTween.timeScale = 1;
        Instance.speedX = 1;

        PlayerData playerData = PlayerData.Instance;
        playerData.setHealth(playerData.getMaxHealth());
        playerData.resetScore();
        playerData.resetSpeed();

        instance.staticObstacleSpd = instance.staticStartSpd;
        SpriteRenderer[] renderers = playerData.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in renderers)
        {
            sr.enabled = true;
        }
        playerData.gameObject.transform.position = playerData.getStartPos();
    }
}
