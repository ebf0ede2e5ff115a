/*
 * Keeps inactive props as children of this object. After a 7 s start delay it repeatedly activates
 * a random one while the player is alive. Static props fall straight down from a random x between
 * the walls, and the three latest are spread apart when closer than 0.6 units. Moving props start
 * and end at fixed points chosen by name. Reset and ResetAll return props to the pool by parenting
 * them here, and the time between spawns follows GameManager.curDelay.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class SpawningPoolHandler : MonoBehaviour
{
    static SpawningPoolHandler instance;
    private GameManager gm;

    /// <summary>
    /// The three latest static props, with g1 the newest; they are used only for spacing checks.
    /// </summary>
    private GameObject g1;
    private GameObject g2;
    private GameObject g3;

    [SerializeField] private Transform cometStart;
    [SerializeField] private Transform cometEnd;
    [SerializeField] private Transform cowStart;
    [SerializeField] private Transform cowEnd;
    [SerializeField] private Transform metStart;
    [SerializeField] private Transform metEnd;

    public static SpawningPoolHandler Instance
    {
        get
        {
            return instance;
        }
    }


    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(spawn());
    }

    /// <summary>
    /// Adds value only when the sum would be above maxDelay.
    /// </summary>
    public void addDelay(float value)
    {
        if (gm.curDelay + value > gm.maxDelay)
        {
            gm.curDelay += value;
        }
    }

    /// <summary>
    /// Returns each active prop tagged StaticProp or MovingProp to the pool and restores the
    /// starting spawn delay; FindGameObjectsWithTag finds only active objects.
    /// </summary>
    public void ResetAll()
    {
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("StaticProp"))
        {
            p.SetActive(false);
            p.transform.position = transform.position;
            p.transform.parent = transform;
        }
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("MovingProp"))
        {
            p.SetActive(false);
            p.transform.position = transform.position;
            p.transform.parent = transform;
        }

        gm.curDelay = gm.startDelay;
    }

    /// <summary>
    /// Making the prop a child here again lets spawn pick it.
    /// </summary>
    public void Reset(Transform ts)
    {
        ts.position = transform.position;
        ts.transform.parent = transform;
        ts.gameObject.SetActive(false);
        ts.DOPause();
    }

    public IEnumerator spawn()
    {
        yield return new WaitForSeconds(7f);
        gm = GameManager.Instance;
        PlayerData pd = PlayerData.Instance;
        while (true)
        {
            int count = 0;

            // Counting children on every pass picks up props taken out or returned since the last
            // one.
            foreach (Transform p in transform)
            {
                count++;
            }

            if (count > 0 && !pd.isDead())
            {
                int rand = Random.Range(0, count);
                GameObject go = transform.GetChild(rand).gameObject;
                // The prop leaves the pool by moving under the nearest Canvas at or above it, so
                // it is no longer a spawn candidate.
                GameObject canvas = go.GetComponentInParent<Canvas>().gameObject;
                go.transform.parent = canvas.transform;

                // propBounds keeps the random x that far inside each wall.
                float minLim = gm.leftWall.position.x + gm.propBounds;
                float maxLim = gm.rightWall.transform.position.x - gm.propBounds;
                float rand_pos = Random.Range(minLim, maxLim);


                switch (go.tag)
                {
                    case "StaticProp":
                        go.transform.position =
                            new Vector3(rand_pos, transform.position.y, transform.position.z);
                        MoveDownScript mdsStatic = go.GetComponent<MoveDownScript>();
                        mdsStatic.setDestinationTarget(new Vector3(go.transform.position.x,
                            gm.killFloor.transform.position.y, go.transform.position.z));
                        mdsStatic.lineMove();
                        g1 = go;

                        // Among the three latest static props, a pair closer than 0.6 units has
                        // one member moved: g1 away from g2, g2 away from g3, and g3 away from g1.
                        if (g2 != null)
                        {
                            if (Vector3.Distance(g1.transform.position, g2.transform.position) < 0.6f)
                            {
                                relocateObj(g2.transform.position, g1, 0.6f);
                            }

                            if (g3 != null)
                            {
                                if (Vector3.Distance(g2.transform.position, g3.transform.position) < 0.6f)
                                {
                                    relocateObj(g3.transform.position, g2, 0.6f);
                                }

                                if (Vector3.Distance(g3.transform.position, g1.transform.position) < 0.6f)
                                {
                                    relocateObj(g1.transform.position, g3, 0.6f);
                                }
                            }
                            // Shifts the history: the old g2 becomes g3 here, and g1 becomes g2
                            // below.
                            g3 = g2;
                        }

                        g2 = g1;
                        break;
                    case "MovingProp":
                        MoveDownScript mdsMoving = go.GetComponent<MoveDownScript>();
                        if (go.name.Contains("Meteor"))
                        {
                            go.transform.position = metStart.transform.position;
                            mdsMoving.setDestinationTarget(metEnd.transform.position);
                            mdsMoving.curveMove();
                        }

                        if (go.name.Contains("Comet"))
                        {
                            go.transform.position = cometStart.position;
                            mdsMoving.setSpeed(15);
                            mdsMoving.setDestinationTarget(cometEnd.position);
                            mdsMoving.lineMove();
                        }

                        if (go.name.Contains("Allien"))
                        {
                            mdsMoving.setSpeed(15);
                            float distance = Vector3.Distance(cowEnd.transform.position, cowStart.transform.position);
                            // The cow sound waits a fifth of distance over movingObstacleSpd: 10
                            // units at speed 5 gives 2, so a 0.4 s delay.
                            float turnaround = distance / gm.movingObstacleSpd;
                            
                            SoundManager sm = SoundManager.Instance;
                            StartCoroutine(sm.PlayOneShotWithDelay(sm.cow, turnaround*0.2f, sm.soundSource));
                            
                            go.transform.position = cowStart.transform.position;
                            mdsMoving.setDestinationTarget(cowEnd.transform.position);
                            mdsMoving.lineMove();
                        }

                        break;
                }

                // Activated only after its position and movement are set.
                go.SetActive(true);
            }

            // Waits a random time between half and one and a half times curDelay, so curDelay 2
            // gives 1 to 3 s; this also happens when nothing was spawned.
            float delay = Random.Range(gm.curDelay * 0.5f, gm.curDelay * 1.5f);
            yield return new WaitForSeconds(delay);
        }
    }


    /// <summary>
    /// Draws random positions until one lies more than distance from prev_position, then moves
    /// curGO there; the y offset above this object reuses the x limits.
    /// </summary>
    private void relocateObj(Vector3 prev_position, GameObject curGO, float distance)
    {
        gm = GameManager.Instance;
        Vector3 cur_position;
        bool relocflag = false;
        cur_position = Vector3.zero;
        while (!relocflag)
        {
            float minLim = gm.leftWall.transform.position.x + gm.propBounds;
            float maxLim = gm.rightWall.transform.position.x - gm.propBounds;
            float rand_posx = Random.Range(minLim, maxLim);
            float rand_posy = Random.Range(minLim, maxLim);

            cur_position =
                new Vector3(rand_posx, transform.position.y + rand_posy , transform.position.z);
            if (Vector3.Distance(prev_position, cur_position) > distance)
            {
                relocflag = true;
            }
        }
        curGO.transform.position = cur_position;
    }
}
