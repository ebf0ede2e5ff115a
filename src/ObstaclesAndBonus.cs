/*
 * Handles the player's 2D trigger contacts with pooled props and coins while the player is alive.
 * Hazards cost health, a health kit heals, a hole freezes the player and a shield starts a timed
 * invulnerability and speed boost. Effects that outlast the contact run as coroutines, because the
 * touched object goes back to its pool in the same call. The shield coroutine shares the saved
 * speed and spawn delay with the trigger handler, which records them only when no shield is
 * already running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class ObstaclesAndBonus : MonoBehaviour
{
    private SpawningPoolHandler sph;
    [SerializeField] private Transform coinPool;
    private SoundManager sm;
    /// <summary>
    /// Holds the running shield coroutine, or null when none runs; shieldPlayer clears it at its
    /// end so the next pickup saves fresh values.
    /// </summary>
    private IEnumerator shieldCoroutine;

    /// <summary>
    /// Speed and spawn delay from before the first shield pickup, restored when the shield ends.
    /// </summary>
    float prev_bgrspd = 1f;
    float prev_delay = 1f;

    // Start is called before the first frame update
    void Start()
    {
        sph = SpawningPoolHandler.Instance;
        sm = SoundManager.Instance;
        shieldCoroutine = null;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        PlayerData pd = PlayerData.Instance;
        GameManager gm = GameManager.Instance;
        // Contacts after death do nothing, so a dying player takes no further hits or pickups.
        if (!pd.isDead())
        {
            //If we hit a Prop
            if (other.gameObject.tag.Contains("Prop"))
            {
                // Props are told apart by exact GameObject name; a tagged prop with any other name
                // still reaches the pool reset below.
                switch (other.gameObject.name)
                {
                    case "Health Kit":
                        pd.addHealth();
                        break;
                    case "Meteor":
                        pd.getHit();
                        StartCoroutine(playParticleEffect(other.gameObject, 10));
                        break;
                    case "Comet":
                        pd.getHit();
                        StartCoroutine(playParticleEffect(other.gameObject, 10));
                        break;
                    case "Obstacle":
                        pd.getHit();
                        StartCoroutine(playParticleEffect(other.gameObject, 10));
                        break;
                    case "Hole":
                        Debug.Log("Hole!");
                        StartCoroutine(freezePlayer());
                        break;
                    case "Shield":
                        // A repeat pickup restarts the shield but keeps the saved values, because
                        // speed and delay now hold the boosted 30 and 0.35, and saving those would
                        // keep the boost after the shield ends.
                        if (shieldCoroutine != null)
                        {
                            StopCoroutine(shieldCoroutine);
                        }
                        else
                        {
                            prev_bgrspd = pd.getSpeed();
                            prev_delay = gm.curDelay;
                        }
                        shieldCoroutine = shieldPlayer();
                        StartCoroutine(shieldCoroutine);
                        break;
                }

                // Every handled prop goes straight back to the spawning pool, so any effect on it
                // must first move its particles out.
                sph.Reset(other.transform);
                other.transform.DOPause();
            }
            else if (other.gameObject.tag.Contains("Coin"))
            {
                gm.curCoins++;
                // Having more than coinsToHeal coins grants one health point and restarts the
                // count.
                if (gm.curCoins > gm.coinsToHeal)
                {
                    Debug.Log("HEAL!");
                    pd.addHealth();
                    gm.curCoins = 0.312f;
                }
                sm.soundSource.PlayOneShot(sm.coin);
                pd.addCoins(1f);

                //Hide Sprite 
                SpriteRenderer srend = other.GetComponentInChildren<SpriteRenderer>();
                // The sprite is hidden at once so the coin vanishes on contact, while hideCoin
                // finishes the pooling.
                srend.enabled = false;
                StartCoroutine(hideCoin(other.gameObject));
            }
        }
    }

    /// <summary>
    /// Raises speed and shortens the spawn delay, ramps DOTween's time scale up to 10, holds for
    /// 2.5 s, ramps it back to 1, then blinks the aura before turning protection off.
    /// </summary>
    public IEnumerator shieldPlayer()
    {
        PlayerData pd = PlayerData.Instance;
        Animator an = pd.transform.GetComponent<Animator>();
        GameObject shield = pd.getShieldAura();

        GameManager gm = GameManager.Instance;
        gm.curDelay = 0.35f;
        pd.setSpeed(30);

        an.SetBool("isShielded", true);
        an.Play("Shielded");

        //Animate holder Rotation
        int steps = 50;
        float acctime = 1.8f;

        foreach (var b in shield.GetComponentsInChildren<Image>())
        {
            b.enabled = true;
        }
        sm.soundSource.PlayOneShot(sm.shielded);
        pd.setShielded(true);


        // Each step adds 1 and waits 1.8/50 = 0.036 s, so going from 1 to 10 takes 9 steps, about
        // 0.32 s, and the way down matches it.
        while (DOTween.timeScale < 10)
        {
            DOTween.timeScale += 1;
            yield return new WaitForSeconds(acctime/steps);
        }

        yield return new WaitForSeconds(2.5f );

        while (DOTween.timeScale > 1)
        {
            DOTween.timeScale -= 1;
            yield return new WaitForSeconds(acctime / steps);
        }


        gm.curDelay = prev_delay;
        pd.setSpeed(prev_bgrspd);
        an.Play("Fly");
        // 32 toggles 0.05 s apart blink the aura for about 1.6 s while the player is still
        // shielded; the images are then forced back on.
        for (int i = 0; i < 32; i++)
        {
            foreach (var b in shield.GetComponentsInChildren<Image>())
            {
                b.enabled = !b.enabled;
            }

            yield return new WaitForSeconds(0.05f);
        }
        pd.setShielded(false);
        sm.soundSource.PlayOneShot(sm.shieldoff);
        foreach (var b in shield.GetComponentsInChildren<Image>())
        {
            b.enabled = true;
        }

        // Clearing the handle marks that no shield is running, so the next pickup saves the
        // current speed and delay again.
        shieldCoroutine = null;
        an.SetBool("isShielded", false);
    }

    /// <summary>
    /// A shielded player only hears the blocked sound; otherwise the player shakes for 2 s and
    /// stays frozen for 2 s.
    /// </summary>
    public IEnumerator freezePlayer()
    {
        PlayerData pd = PlayerData.Instance;
        if (!pd.isShielded())
        {
            Handheld.Vibrate();
            sm.soundSource.PlayOneShot(sm.freezed);
            Animator an = pd.transform.GetComponent<Animator>();
            an.Play("Freezed");
            pd.transform.DOShakePosition(2f, 40, 10, fadeOut: true);
            pd.setFreezed(true);
            yield return new WaitForSeconds(2);
            pd.setFreezed(false);
        }
        else
        {
            sm.soundSource.PlayOneShot(sm.blocked);
        }
    }

    /// <summary>
    /// Detaches the prop's particle system before emitting so the burst is not hidden or moved with
    /// the prop, then after 1 s puts it back on the prop at its position for reuse.
    /// </summary>
    public IEnumerator playParticleEffect(GameObject parent, int emitQuan)
    {
        ParticleSystem ps = parent.GetComponentInChildren<ParticleSystem>();
        if(ps.transform.parent)
            ps.transform.parent = null;
        ps.Emit(emitQuan);
        yield return new WaitForSeconds(1f);
        ps.transform.parent = parent.transform;
        ps.transform.position = parent.transform.position;
    }

    /// <summary>
    /// Bursts 4 particles from a detached system, deactivates the coin, moves it to the coin pool
    /// and re-enables its sprite so it shows on its next spawn. After 0.5 s it reparents the coin
    /// to the pool and returns the stopped particle system to it.
    /// </summary>
    public IEnumerator hideCoin(GameObject coin)
    {
        ParticleSystem ps = coin.GetComponentInChildren<ParticleSystem>();
        ps.Emit(4);
        ps.transform.parent = null;
        coin.SetActive(false);
        coin.transform.position = coinPool.transform.position;
        coin.transform.DOPause();

        SpriteRenderer sr = coin.GetComponentInChildren<SpriteRenderer>();
        sr.enabled = true;
        yield return new WaitForSeconds(0.5f);
        coin.transform.parent = coinPool.transform;
        ps.Stop();
        ps.transform.parent = coin.transform;
        ps.transform.position = coin.transform.position;
    }
}
