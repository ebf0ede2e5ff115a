/*
 * Drops pooled coins onto the playfield on a timer and takes them back afterwards. Spawn runs for
 * as long as the object lives, starting from Start. After a five second wait, each round it picks
 * a random child of this object, reparents it to the enclosing Canvas, places it at a random x
 * between the walls and sends it down toward the kill floor. Reset and ResetAll put coins back
 * under this object as inactive children, which refills the pool that Spawn draws from.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinPoolHandler : MonoBehaviour
{
    GameManager gm;
    private static CoinPoolHandler instance;

    private CoinPoolHandler()
    { }

    public static CoinPoolHandler Instance
    {
        get { return instance; }
    }

    // Use this for initialization

    private void Awake()
    {
        // Instance is assigned here, so it is null for any caller that runs before this Awake.
        instance = this;
    }

    void Start()
    {
        StartCoroutine(Spawn());
    }

    public IEnumerator Spawn()
    {
        yield return new WaitForSeconds(5f);

        PlayerData pd = PlayerData.Instance;
        gm = GameManager.Instance;

        Canvas c = GetComponentInParent<Canvas>();

        while (true)
        {
            // Counting by enumerating the transform gives the number of coins currently held in
            // the pool; with zero, nothing spawns this round.
            int count = 0;
            foreach (Transform obj in this.transform)
            {
                count++;
            }

            if (count > 0 && !pd.isDead())
            {
                // The x range is inset by propBounds from each wall; e.g. walls at -5 and 5 with
                // propBounds 1 give a random x in [-4, 4].
                float leftBound = gm.leftWall.transform.position.x + gm.propBounds;
                float rightBound = gm.rightWall.transform.position.x - gm.propBounds;

                float randomx = Random.Range(leftBound, rightBound);
                int rand_index = Random.Range(0, count);

                GameObject go = transform.GetChild(rand_index).gameObject;

                // Reparenting takes the coin out of this transform, so it leaves the count until
                // Reset returns it.
                go.transform.parent = c.transform;
                go.transform.position = new Vector3(randomx, this.transform.position.y, this.transform.position.z);

                MoveDownScript mds = go.GetComponent<MoveDownScript>();
                mds.setDestinationTarget(new Vector3(go.transform.position.x, gm.killFloor.transform.position.y, go.transform.position.z));
                mds.lineMove();

                go.SetActive(true);
            }

            // The interval follows GameManager.curDelay, so a change there applies from the next
            // wait; curDelay 2 gives one coin every 0.8 seconds.
            yield return new WaitForSeconds(gm.curDelay * 0.4f);
        }
    }

    void relocateObj(Vector3 prev_position, GameObject curGO, float distance)
    {

        bool flag = false;
        Vector3 new_pos = Vector3.zero;

        // New x positions at the pool's height are drawn until one lies farther than distance from
        // prev_position.
        while (!flag)
        {
            float leftBound = gm.leftWall.transform.position.x + gm.propBounds;
            float rightBound = gm.rightWall.transform.position.x - gm.propBounds;

            float randomx = Random.Range(leftBound, rightBound);
            new_pos = new Vector3(randomx, this.transform.position.y, this.transform.position.z);

            if (Vector3.Distance(prev_position, new_pos) > distance)
                flag = true;

        }
        curGO.transform.position = new_pos;
    }

    public void Reset(Transform ts)
    {
        // Moving, reparenting and deactivating puts the coin back among the pool's children for
        // Spawn to pick again; DOPause halts tweens running on the transform.
        ts.position = this.transform.position;
        ts.transform.parent = this.transform;
        ts.gameObject.SetActive(false);
        ts.DOPause();
    }


    // put all objects inside of pool
    public void ResetAll()
    {
        // Every object tagged Coin is returned, whether it is falling or already pooled.
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject coin in coins)
        {
            Reset(coin.transform);
        }
    }
}
