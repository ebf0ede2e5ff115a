/*
 * Keeps the player's health, speed, coins, score and the freeze, shield and dead flags behind a
 * static instance set in Awake, so other scripts must not read Instance before then. Hits and
 * heals change health and start GUIHandler health updates, and a hit that leaves health at 9 or
 * less starts the death sequence. That sequence stops the run, clears both spawn pools, shows the
 * game over panel and stores a new high score. The displayed score adds ten points per whole coin
 * to the whole part of score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
public class PlayerData : MonoBehaviour
{
    [SerializeField] private int health;
    [SerializeField] private int max_health;
    [SerializeField] private float speed;
    [SerializeField] private float startspeed;
    [SerializeField] private float coins;
    [SerializeField] private float score;
    [SerializeField] public Text txtCurrentScore;
    [SerializeField] public Text txtFinalScore;
    [SerializeField] public Text txtInstaScore;
    [SerializeField] public Text txtHex;
    [SerializeField] private bool freezed;
    [SerializeField] private bool dead;
    [SerializeField] private bool shielded;
    [SerializeField] private GameObject playerDeadGUI;
    [SerializeField] private GameObject shieldAura;
    [SerializeField] private Transform playerStartPos;

    private GUIHandler guihandler;
    /// <summary>
    /// Set by the last PlayerData to run Awake; no other instance is checked.
    /// </summary>
    static PlayerData instance;

    public static PlayerData Instance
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
        guihandler = GUIHandler.Instance;
    }

    public void setFreezed(bool _freezed)
    {
        freezed = _freezed;
    }

    public GameObject getShieldAura()
    {
        return shieldAura;
    }
    public bool isFreezed()
    {
        return freezed;
    }

    /// <summary>
    /// Shows or hides the aura object together with the flag.
    /// </summary>
    public void setShielded(bool _shielded)
    {
        shieldAura.SetActive(_shielded);
        this.shielded = _shielded;
    }
    public bool isShielded()
    {
        return shielded;
    }

    /// <summary>
    /// While shielded, a hit only plays the blocked sound and costs no health.
    /// </summary>
    public void getHit()
    {
        SoundManager sm = SoundManager.Instance;
        Animator an = GetComponent<Animator>();
        if (!shielded)
        {
            Handheld.Vibrate();
            sm.soundSource.PlayOneShot(sm.hit);
            transform.DOShakePosition(0.2f, 20, 10, fadeOut: true);
            an.Play("Impact");
            health--;
            StartCoroutine(guihandler.UpdateHealth(-1));

            // Death starts once health drops to 9 or below.
            if (health <= 9)
            {
                StartCoroutine(playerDead());
            }
        }
        else
        {
            sm.soundSource.PlayOneShot(sm.blocked);
        }
    }

    public void setHealth(int _health)
    {
        health = _health;
        StartCoroutine(guihandler.UpdateHealth(0));
    }

    public float getSpeed()
    {
        return speed;
    }

    public void setSpeed(float _speed)
    {
        speed = _speed;
    }

    public void addSpeed(float deltaSpeed)
    {
        speed += deltaSpeed;
    }

    /// <summary>
    /// Does nothing at max_health, so a heal never goes past it; otherwise it shows the heal toast
    /// and adds one point.
    /// </summary>
    public void addHealth()
    {
        if (health < max_health)
        {
            GUIHandler gh = GUIHandler.Instance;
            StartCoroutine(gh.showToast(gh.panelHeal, 5f, 0f));
            health++;
            StartCoroutine(guihandler.UpdateHealth(1));
        }
    }

    public int getHealth()
    {
        return health;
    }

    public int getMaxHealth()
    {
        return max_health;
    }

    public void addCoins(float  value)
    {
        coins += value;
    }

    public float getCoins()
    {
        return coins;
    }

    public void setCoins(float value)
    {
        coins = value;
    }


    /// <summary>
    /// Sets dead and freezed first so other scripts stop reacting, hides the sprites and plays the
    /// particles, and after 2 s switches to game over music and tears the run down.
    /// </summary>
    public IEnumerator playerDead()
    {
        SoundManager sm = SoundManager.Instance;
        sm.soundSource.PlayOneShot(sm.deathblast);
        dead = true;
        freezed = true;
        Animator an = GetComponent<Animator>();
        an.SetBool("moveLeft", false);
        an.SetBool("moveRight", false);
        an.Play("Fly");
        foreach (SpriteRenderer scr in GetComponentsInChildren<SpriteRenderer>())
        {
            scr.enabled = false;
        }
        foreach (ParticleSystem ps in transform.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }

        yield return new WaitForSeconds(2f);
        sm.musicSource.Stop();
        sm.musicSource.PlayOneShot(sm.gameOverMusic);

        speed = 1f;
        SpawningPoolHandler spawningPool = SpawningPoolHandler.Instance;
        Debug.Log("reset all");
        spawningPool.ResetAll();
        CoinPoolHandler cph = CoinPoolHandler.Instance;
        cph.ResetAll();
        GUIHandler gh = GUIHandler.Instance;
        gh.openGameOverPanel();
        int highscore = PlayerPrefs.GetInt("Player Highscore");
        // Only whole coins and whole score points count: score 120.7 with 4.9 coins gives 120 + 4
        // * 10 = 160.
        int dec_coins = (int)coins;
        int rez = (int)score + dec_coins * 10;
        txtFinalScore.text = "ТЫ НАБРАЛ " + rez + " БАЛЛОВ";
        txtInstaScore.text = "Я НАБРАЛ \n" + rez.ToString() + "\nБАЛЛОВ";
        int hexValue = (rez + 432) * 274;

        // Shown as lowercase hexadecimal.
        txtHex.text = hexValue.ToString("x");
        // Only a strictly greater result replaces the stored high score; PlayerPrefs.GetInt
        // returns 0 for a missing key.
        if (rez > highscore)
        {
            PlayerPrefs.SetInt("Player Highscore", rez);
        }
    }

    public bool isDead()
    {
        return dead;
    }

    public void setDead(bool _dead)
    {
        dead = _dead;
    }

    public void resetSpeed()
    {
        speed = startspeed;
    }

    public void resetScore()
    {
        score = 0.3f;
        coins = 0.2f;
        txtCurrentScore.text = "0";
    }

    public Vector3 getStartPos()
    {
        return playerStartPos.position;
    }

    /// <summary>
    /// Adds to score and redraws the label using the same formula as the final result.
    /// </summary>
    public void addScore (int delta)
    {
        score += delta;
        int dec_coins = (int)coins;
        int rez = (int)score + dec_coins * 10;
        txtCurrentScore.text = rez.ToString();
    }

}
