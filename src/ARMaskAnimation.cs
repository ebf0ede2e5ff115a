/*
 * Pulses a UI image while its object is enabled: each enable resets scale and alpha to 1, then
 * loops a 1.5-second grow to 1.5x with a fade to transparent, restarting every cycle, and
 * disabling kills both tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ARMaskAnimation : MonoBehaviour
{
	#region PrivateVariables
	private Transform _thisTransform;
	private Image _thisImage;
	private float _duration = 1.5f;
	private float _zoom = 1.5f;
	#endregion

	private void Awake()
	{
		_thisImage = GetComponent<Image>();
		_thisTransform = GetComponent<Transform>();
	}

	public void OnEnable()
	{
		_thisTransform.localScale = Vector3.one;
		_thisImage.color = new Color(_thisImage.color.r, _thisImage.color.g, _thisImage.color.b, 1);

		_thisTransform.DOScale(_zoom, _duration).SetLoops(-1);
		_thisImage.DOFade(0, _duration).SetLoops(-1);
	}

	public void OnDisable()
	{
		_thisTransform.DOKill();
		_thisImage.DOKill();
	}
}
