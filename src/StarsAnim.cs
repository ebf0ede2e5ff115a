/*
 * Pops each star image in turn: all start hidden and shrunk, and StartSTARS fades and scales each
 * one up and back down again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StarsAnim : MonoBehaviour
{
    private Image[] _stars;
    private float _time = .1f;

    void Awake()
    {
        _stars = GetComponentsInChildren<Image>();
    }

    void Start()
    {
        foreach (Image st in _stars)
        {
            // Zero-duration tweens apply the hidden state at once.
            st.DOFade(0, 0);
            st.transform.DOScale(Vector3.zero, 0);
        }
    }

    public void StartSTARS()
    {
        Debug.Log("start stars!");
        StartCoroutine(Anim());
    }

    IEnumerator Anim()
    {
        foreach (Image st in _stars)
        {
            Debug.Log("x");
            // Two yoyo loops of 0.1 s go to full and back, and the next star starts 0.05 s later,
            // so neighbouring stars overlap.
            st.DOFade(1, _time).SetLoops(2, LoopType.Yoyo);
            st.transform.DOScale(Vector3.one, _time).SetLoops(2, LoopType.Yoyo);
            yield return new WaitForSeconds(_time/2);
        }
    }
}
