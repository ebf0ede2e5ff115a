/*
 * Drives the in-game interface: the start, pause, game-over, sharing and rules panels, the
 * tutorial hints, the countdown, the health bar and the sound toggle. Start wires the button
 * listeners once, and Update maps the Escape key onto the same actions by checking open panels in
 * a fixed order. Pressing start launches coroutines that show tutorial toasts and run
 * startAcceleration. That coroutine boosts and then slows the player, restores the earlier speed
 * and clears the dead flag. Other components reach the coroutines and panel methods through the
 * static Instance set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GUIHandler : MonoBehaviour
{
    [SerializeField]
    private Button btnRetry;
    [SerializeField]
    private Button btnShare;
    [SerializeField]
    private Button btnStart;
    [SerializeField]
    private Button btnMenu;
    [SerializeField]
    private Button btnContinue;
    [SerializeField]
    private Button btnExit;
    [SerializeField]
    private Button btnRules;
    [SerializeField]
    private Button btnSoundOnOff;
    [SerializeField]
    private Button btnExitAgreements;
    [SerializeField]
    private Text txtCurrentScore;
    [SerializeField]
    private Text txtTimer;
    [SerializeField]
    private NativeShare ns;
    [SerializeField]
    private Image healthBar;
    [SerializeField]
    private Sprite imgsoundOFF;
    [SerializeField]
    private Sprite imgsoundON;
    [SerializeField]
    private GameObject panelGameOver;
    [SerializeField]
    private GameObject panelRuntimeGUI;
    [SerializeField]
    private GameObject panelInstagram;
    [SerializeField]
    private GameObject panelMenu;
    [SerializeField]
    private GameObject panelTutorLeft;
    [SerializeField]
    private GameObject panelTutorRight;
    [SerializeField]
    private GameObject imgHandLeft;
    [SerializeField]
    private GameObject imgHandRight;
    [SerializeField]
    private GameObject panelAgreements;

    public GameObject panelHeal;

    private CaptureAndSave snapshot;
    private PlayerData pd;

    private bool soundOn = true;

    private static GUIHandler instance;
    private GUIHandler() { }

    public static GUIHandler Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        // Instance stays null until this Awake runs, so other scripts must not read it earlier.
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        // References
        pd = PlayerData.Instance;

        // Retry switches the music back to the menu clip, resets game state through
        // GameManager.Reset and shows the start button again. The menu button is hidden, so
        // pausing is unavailable until the next start.
        btnRetry.onClick.AddListener(() =>
        {
            btnMenu.gameObject.SetActive(false);

            SoundManager sm = SoundManager.Instance;
            sm.musicSource.Stop();
            sm.musicSource.clip = sm.menuMusic;
            sm.musicSource.Play();

            GameManager.Reset();
            openGameStartPanel();

        });

        // Sharing swaps to the Instagram panel and then hands an empty caption to NativeShare.
        btnShare.onClick.AddListener(() => 
        {
            openInstagramPanel();
            makeScreenshot();
        });

        btnStart.onClick.AddListener(() =>
        {
            // The three hints are scheduled together with start delays of 1, 2.5 and 4 seconds.
            // Each toast lasts 1.5 seconds and its hand blinks six times at 0.25 second intervals,
            // so consecutive hints end just as the next begins and the two uses of panelTutorLeft
            // never overlap.
            StartCoroutine(showToast(panelTutorLeft, 1.5f, 1f));
            StartCoroutine(blink(imgHandLeft, 0.25f, 6, 1f));

            StartCoroutine(showToast(panelTutorRight, 1.5f, 2.5f));
            StartCoroutine(blink(imgHandRight, 0.25f, 6, 2.5f));

            StartCoroutine(showToast(panelTutorLeft, 1.5f, 4f));
            StartCoroutine(blink(imgHandLeft, 0.25f, 6, 4f));

            // Sound management

            SoundManager sm = SoundManager.Instance;
            sm.musicSource.Stop();
            sm.musicSource.clip = sm.gameMusic;
            sm.musicSource.Play();

            // Button update
            btnMenu.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(false);
            txtCurrentScore.gameObject.SetActive(true);
            healthBar.transform.parent.gameObject.SetActive(true);

            // startAcceleration runs alongside the toasts and clears the dead flag roughly five
            // seconds later, when gameplay resumes.
            StartCoroutine(startAcceleration());
        });

        // Open system menu
        btnMenu.onClick.AddListener(() => 
        {
            // Pausing sets Time.timeScale to 0 and freezes the player; btnContinue and Escape undo
            // both.
            Time.timeScale = 0;
            pd.setFreezed(true);
            panelMenu.SetActive(true);

            btnStart.gameObject.SetActive(false);
        });

        // Close system menu
        btnContinue.onClick.AddListener(() =>
        {
            Time.timeScale = 1;
            panelMenu.SetActive(false);

            pd.setFreezed(false);

        });

        // Back to start
        btnExit.onClick.AddListener(() =>
        {
            // Time.timeScale and DOTween.timeScale both carry over into the next scene, so they
            // are restored to 1 before the title scene loads.
            Time.timeScale = 1;
            DOTween.timeScale = 1;
            SceneManager.LoadScene("Scenes/TitleScene");

            SoundManager.Instance.musicSource.clip = SoundManager.Instance.titleMusic;
            SoundManager.Instance.musicSource.Play();

        });

        btnRules.onClick.AddListener(() => 
        {
            panelGameOver.SetActive(false);
            panelAgreements.SetActive(true);
        });

        btnExitAgreements.onClick.AddListener(() =>
        {
            panelGameOver.SetActive(true);
            panelAgreements.SetActive(false);
        });

        // The initial icon mirrors the music source's current mute state.
        Image btnSoundimg = btnSoundOnOff.GetComponent<Image>();
        if(SoundManager.Instance.musicSource.mute)
        {
            btnSoundimg.sprite = imgsoundOFF;
        }
        else
        {
            btnSoundimg.sprite = imgsoundON;
        }

        // Both sources are muted or unmuted together, decided by the music source's state alone.
        btnSoundOnOff.onClick.AddListener(() =>
        {
            // Turn On and Off
            if(!SoundManager.Instance.musicSource.mute)
            {
                SoundManager.Instance.musicSource.mute = true;
                SoundManager.Instance.soundSource.mute = true;

                btnSoundimg.sprite = imgsoundOFF;
            }
            else
            {
                SoundManager.Instance.musicSource.mute = false;
                SoundManager.Instance.soundSource.mute = false;

                btnSoundimg.sprite = imgsoundON;
            }
        });
    }

    public IEnumerator blink(GameObject go, float interval, int times, float delay)
    {
        // The delay lets a call be scheduled ahead of time, as btnStart does for each hint.
        yield return new WaitForSeconds(delay);
        Image img = go.GetComponent<Image>();
        // Don't forget to make Image Raycast Target - False!

        for (int i = 0; i < times; i++)
        {
            // Each pass flips the current state; with 6 flips the image ends where it began, and
            // the line after the loop hides it in any case.
            img.enabled = !img.enabled;
            yield return new WaitForSeconds(interval);
        }
        img.enabled = false;
    }

    // Start game and initialize a couple of actions
    public IEnumerator startAcceleration()
    {
        // Player
        PlayerData pd = PlayerData.Instance;
        Animator an = pd.transform.GetComponent<Animator>();

        // Sound
        SoundManager sm = SoundManager.Instance;

        // The current speed is saved so it can be put back after the boost.
        float prev_bgrspd = pd.getSpeed();

        // Sounds, animation and game management
        
        sm.soundSource.PlayOneShot(sm.shielded);
        pd.setFreezed(false);

        an.Play("Shielded");
        an.SetBool("isShielded", true);

        // Magic starts
        int steps = 30;
        // 30/steps and -30/steps are integer divisions, giving steps of exactly 1 and -1. The rise
        // from 10 to 30 takes 20 steps of acctime/steps (about 0.067 s), roughly 1.3 seconds.
        float acctime = 2f;

        // Initial boost
        pd.setSpeed(10);
        pd.transform.DOShakePosition(1.5f, 30, 20, 90);

        while (pd.getSpeed() < 30)
        {
            pd.addSpeed(30/steps);
            yield return new WaitForSeconds(acctime / steps);
        }


        // Stabilizing
        yield return new WaitForSeconds(0.5f);
        // The countdown starts while the slowdown is still running, so the two overlap.
        StartCoroutine(showStartTimer());

        // The descent goes from 30 down to 1 in 29 steps, about 1.9 seconds, after which the saved
        // speed is restored.
        while (pd.getSpeed() > 1)
        {
            pd.addSpeed(-30/steps);
            yield return new WaitForSeconds(acctime / steps);
        }

        pd.setSpeed(prev_bgrspd);
        an.SetBool("isShielded", false);
        an.Play("Fly");

        yield return new WaitForSeconds(1f);
        // The dead flag clears one second after flight resumes; CoinPoolHandler and
        // LevelManagerScript do nothing while it is set.
        pd.setDead(false);

        yield return new WaitForSeconds(1f);
    }

    public IEnumerator showStartTimer()
    {
        txtTimer.gameObject.SetActive(true);
        Color prevColor = txtTimer.color;
        // Shows 3, 2, 1 and then the start text, one per second. Each step first restores the
        // original color, because the previous DOFade has taken the alpha toward 0.
        for (int i = 3; i >= 0; i--)
        {
            txtTimer.color = prevColor;
            if(i == 0)
            {
                txtTimer.text = "Поехали!";
            } else
            {
                txtTimer.text = i.ToString();
            }
            
            txtTimer.DOFade(0f, 1f);
            yield return new WaitForSeconds(1f);
        }
        // Restoring the color before hiding leaves the label ready for the next countdown.
        txtTimer.color = prevColor;
        txtTimer.gameObject.SetActive(false);
    }

    private void makeScreenshot()
    {
        ns.ShareScreenshotWithText(string.Empty);
    }

    public void openGameOverPanel()
    {
        txtCurrentScore.gameObject.SetActive(false);
        healthBar.transform.parent.gameObject.SetActive(false);

        btnMenu.gameObject.SetActive(false);

        panelGameOver.SetActive(true);
        panelRuntimeGUI.SetActive(false);
        panelInstagram.SetActive(false);
    }

    public void openInstagramPanel()
    {
        panelGameOver.SetActive(false);
        panelRuntimeGUI.SetActive(false);
        panelInstagram.SetActive(true);
    }

    public void openGameStartPanel()
    {
        panelGameOver.SetActive(false);
        panelRuntimeGUI.SetActive(true);
        btnStart.gameObject.SetActive(true);
    }

    public IEnumerator showToast(GameObject panel, float time, float startDelay)
    {
        yield return new WaitForSeconds(startDelay);
        // Images are collected including inactive ones before the panel is activated, so their
        // original colors can be saved and written back after the fade.
        Image[] img_arr = panel.GetComponentsInChildren<Image>(true);
        Color[] col_arr = new Color[img_arr.Length];

        panel.SetActive(true);

        // Only one Text is faded and restored: the first active one found once the panel is shown.
        Text txt = panel.GetComponentInChildren<Text>();
        Color cl = txt.color;

        int i = 0;
        foreach (Image item in img_arr)
        {
            col_arr[i] = item.color;
            item.DOFade(0f, time);
            i++;
        }

        txt.DOFade(0f, time);

        // After the fade the saved colors are written back, so the panel is at full opacity the
        // next time it appears.
        yield return new WaitForSeconds(time);

        i = 0;
        foreach (Image item in img_arr)
        {
            item.color = col_arr[i];
            i++;
        }
        txt.color = cl;

        panel.SetActive(false);
    }

    public IEnumerator UpdateHealth(int healthDelta)
    {
        PlayerData pd = PlayerData.Instance;

        // Health and max health are both offset by 9 before the ratio is taken. For example,
        // health 14 of 19 gives 5/10 = 0.5, and a delta of -2 gives a previous value of 7, or 0.7.
        float hp = pd.getHealth() - 9f;
        float max_hp = pd.getMaxHealth() - 9f;
        float prevhp = hp - healthDelta;
        float percentage = hp / max_hp;
        float prev_percentage = prevhp / max_hp;

        if(healthDelta != 0)
        {
            // Seven updates 0.1 seconds apart alternate the new and previous fill. They start and
            // end on the new value because indices 0 and 6 are even, so the bar flashes before
            // settling.
            int count = 7;
            for(int i = 0; i < count; i++)
            {
                if(i % 2 == 0)
                {
                    healthBar.fillAmount = percentage;
                }
                else
                {
                    healthBar.fillAmount = prev_percentage;
                }
                yield return new WaitForSeconds(0.1f);
            }
        } else
        {
            // With no change the bar is set at once, without flashing.
            healthBar.fillAmount = percentage;
        }


    }

    // Update is called once per frame
    void Update ()
    {
        // Escape is handled by the first matching state: open pause menu, game-over panel, rules
        // panel, visible start button, and otherwise pause. The order keeps one press from
        // triggering two actions.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(panelMenu.activeSelf)
            {
                Time.timeScale = 1f;
                panelMenu.SetActive(false);

                PlayerData pd = PlayerData.Instance;
                pd.setFreezed(false);
            }
            else if (panelGameOver.activeSelf)
            {
                // Same steps as btnRetry, except the menu button is left as it is.
                SoundManager sm = SoundManager.Instance;
                sm.musicSource.Stop();
                sm.musicSource.clip = sm.menuMusic;
                sm.musicSource.Play();

                GameManager.Reset();
                openGameStartPanel();
            }

            else if (panelAgreements.activeSelf)
            {
                panelGameOver.SetActive(true);
                panelAgreements.SetActive(false);
            }
            else if (btnStart.gameObject.activeSelf)
            {
                // This branch mirrors btnExit and is reached only with no panel open and the start
                // button visible.
                DOTween.timeScale = 1f;
                SceneManager.LoadScene("Scenes/TitleScene");
                SoundManager.Instance.musicSource.clip = SoundManager.Instance.titleMusic;
                SoundManager.Instance.musicSource.Play();
            }
            else
            {
                // Uses the pd field assigned in Start, not a fresh lookup.
                Time.timeScale = 0;
                pd.setFreezed(true);

                panelMenu.SetActive(true);
            }
        }
    }
}
