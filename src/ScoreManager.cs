/*
 * Five times a second, adds the player's speed, rounded to a whole number, to the score while the
 * player is alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    private PlayerData pd;
    [SerializeField] private float coolDown;
    // Start is called before the first frame update
    void Start()
    {
        pd = PlayerData.Instance;
        StartCoroutine(AddScorePerTick());
    }
    /// <summary>
    /// Runs for the object's lifetime; at speed 2.6 each tick adds 3, which makes 15 per second.
    /// </summary>
    public IEnumerator AddScorePerTick()
    {
        while (true)
        {
            if (!pd.isDead())
            {
                pd.addScore(Mathf.RoundToInt(pd.getSpeed()));
            }
            yield return new WaitForSeconds(0.2f);
        }
    }
}
