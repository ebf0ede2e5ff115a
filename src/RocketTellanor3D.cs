/*
 * Runs an AR rocket launch show. PLAY hides the AR mask, resets and shows the rocket and button,
 * and starts GO. GO runs the show as a timed chain: the rocket rises while spinning, smokes, flies
 * up with fire, and then the button drops in and waits with looping audio. A tap raycast onto the
 * button starts ButtonClick, which plays effects and loads the main scene. STOP cancels all of
 * this and hides everything again, while a sound toggle, a close button and Escape are handled
 * independently of the show.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class RocketTellanor3D : MonoBehaviour
{
	#region Expose

	[SerializeField] private Transform _raketa, _button;

	[Space(10)][SerializeField] private ParticleSystem[] _portal;
	[Space(10)][SerializeField] private ParticleSystem _fire, _smoke, _clickEff;
	[SerializeField] private GameObject _buttonEffect;
	[SerializeField] private Sprite imgsoundOFF, imgsoundON;

	[Space(10)]
		[SerializeField] private AudioClip _aPrep, _aLaunch, _aButton, _aWaitForPress, _aPress;
	#endregion

	[Space(10)]
		[SerializeField] private GameObject _arMaskLayer;
	[SerializeField] private Button _btnClose;
	[SerializeField] private Button btnSoundOnOff;

	#region PrivateVariables
	private Vector3 _startPosRocket;
	private Vector3 _startPosButton;
	private AudioSource _audio;

	private float _tPrep = 4.5f,
		 _tSmoke = 2.5f,
		 _tFly = 4f,
		 _tBut = 1.5f;

	private bool _isClicked;
	private Sequence _seqPrep, _seqFly, _seqBut;

	#endregion

	private void Awake()
	{
		// _audio is the SoundManager's shared effects source, so the Stop and loop changes made
		// here apply to that source.
		_audio = SoundManager.Instance.soundSource;
	}

	void Start()
	{
		Image btnSoundimg = btnSoundOnOff.GetComponent<Image>();

		if (SoundManager.Instance.musicSource.mute == true)
		{
			btnSoundimg.sprite = imgsoundOFF;
		}
		else
		{
			btnSoundimg.sprite = imgsoundON;
		}

		// The toggle reads only the music source's mute flag and sets both the music and effects
		// sources to its opposite, so after a press the two always match.
		btnSoundOnOff.onClick.AddListener(() =>
			{
				if (SoundManager.Instance.musicSource.mute == false)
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
			}
		);

		_btnClose.onClick.AddListener(() =>
		{
			_audio.Stop();
			SceneManager.LoadScene("Scenes/TitleScene");
			SoundManager.Instance.musicSource.clip = SoundManager.Instance.titleMusic;
			SoundManager.Instance.musicSource.Play();
		});

		// Start positions are captured once, before hiding, and PLAY and GO restore them for each
		// run.
		_startPosRocket = _raketa.position;
		_startPosButton = _button.position;

		HideShowAll(false);
	}


	private void Update()
	{
		// Escape repeats the close button's steps: stop the effects source, load the title scene
		// and switch the music to the title track.
		if(Input.GetKeyDown(KeyCode.Escape)){
			_audio.Stop();
			SceneManager.LoadScene("Scenes/TitleScene");
			SoundManager.Instance.musicSource.clip = SoundManager.Instance.titleMusic;
			SoundManager.Instance.musicSource.Play();
		}

		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition); //Мы получаем луч, проходящий через экран там, где было нажатие
			if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity)) //Если мы сталкиваемся с чем-то, то:
			{
				// _isClicked is cleared only by STOP, so one tap counts per show.
				if (hit.collider.CompareTag("button") && !_isClicked)
				{
					_isClicked = true;
					StartCoroutine(ButtonClick());
				}
			}
		}
	}

	public void PLAY()
	{
		// The mask layer is shown only while no show is running, and STOP turns it back on.
		_arMaskLayer.SetActive(false);

		_raketa.position = _startPosRocket;
		_button.position = _startPosButton;

		HideShowAll(true);

		StartCoroutine(GO());
	}
	
	public void STOP()
	{
		_arMaskLayer.SetActive(true);

		// Stopping the coroutines cancels GO and a pending ButtonClick. The DOKill calls also
		// catch loose tweens on the rocket and button, such as the smoke shake that belongs to no
		// sequence.
		StopAllCoroutines();
		_isClicked = false;
		_audio.Stop();
		_seqPrep.Kill();
		_seqFly.Kill();
		_seqBut.Kill();
		_raketa.DOKill();
		_button.DOKill();
		
		HideShowAll(false);
	}

	IEnumerator GO()
	{
		_raketa.position = _startPosRocket;
		_button.position = _startPosButton;

		foreach (ParticleSystem ps in _portal)
		{ // Уже активировали до этого, начинаем её излучать частицы.
			ps.Play();
		}
		_audio.PlayOneShot(_aPrep);

		// Join puts all three tweens at time 0, so the rocket moves to local y 0, shakes and turns
		// a full 360 degrees together over 4.5 s.
		_seqPrep = DOTween.Sequence().Join(
						_raketa.DOLocalMoveY(0, _tPrep).SetEase(Ease.Linear)
					).Join(
						_raketa.DOShakePosition(_tPrep, 0.4f, 20, 90, false, false)
					).Join(
						_raketa.DOLocalRotate(new Vector3(0, 360, 0), _tPrep, RotateMode.FastBeyond360)
					);
		yield return _seqPrep.WaitForCompletion();

		// The timeline before the button waits is 4.5 + 0.5 + 2.5 + 4 + 1.5, which comes to 13
		// seconds.
		yield return new WaitForSeconds(0.5f);
		_raketa.DOShakePosition(_tSmoke, 0.1f, 10, 90, false, false);
		_smoke.Play();
		_audio.PlayOneShot(_aLaunch);

		yield return new WaitForSeconds(_tSmoke);
		_fire.Play();

		// InExpo starts slow and accelerates toward local y 100, and the final true fades the
		// shake out as the flight ends.
		_seqFly = DOTween.Sequence().Join(
						_raketa.DOLocalMoveY(100, _tFly).SetEase(Ease.InExpo)
					).Join(
						_raketa.DOShakePosition(_tFly, 0.3f, 10, 90, false, true)
					);
		yield return _seqFly.WaitForCompletion();

		_audio.PlayOneShot(_aButton);
		_seqBut = DOTween.Sequence().Join(
						_button.DOLocalMoveY(0, _tBut)
					).Join(
						_button.DOLocalRotate(new Vector3(0, 360, 0), _tBut, RotateMode.FastBeyond360)
					);
		yield return _seqBut.WaitForCompletion();

		// Looped clip playback repeats the wait sound until ButtonClick or STOP calls Stop, and
		// the button effect signals that a tap is now expected.
		_audio.clip = _aWaitForPress;
		_audio.loop = true;
		_audio.Play();
		_buttonEffect.SetActive(true);
	}

	IEnumerator ButtonClick()
	{
		_audio.Stop();
		_buttonEffect.SetActive(false);
		_clickEff.Play();
		_audio.PlayOneShot(_aPress);

		// The half-second wait lets the press sound and click effect start before the scene
		// change.
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("Scenes/MainScene");
		SoundManager.Instance.musicSource.clip = SoundManager.Instance.menuMusic;
		SoundManager.Instance.musicSource.Play();
	}

	private void HideShowAll(bool value)
	{
		// _clickEff is never toggled here, and _buttonEffect is only switched off, because GO
		// turns it on at the end.
		_raketa.gameObject.SetActive(value);
		_button.gameObject.SetActive(value);
		_fire.gameObject.SetActive(value);
		_smoke.gameObject.SetActive(value);

		foreach (ParticleSystem ps in _portal)
		{
			ps.gameObject.SetActive(value);
		}
		if(value == false)
		{
			_buttonEffect.SetActive(false);
		}
	}
}
