using UnityEngine;
using DG.Tweening;

// Пример цепочек с разными твинами
public class Sequences : MonoBehaviour
{
    public Transform target;

    // Start is called before the first frame update
    private void Start()
	{
		Sequence mySequence = DOTween.Sequence();

		// твин перемещения
		mySequence.Append(target.DOMoveY(2, 1));
		// Твин вращения. Добавлен к твину перемещения
		mySequence.Join(target.DORotate(new Vector3(0, 135f, 0), 1));
		// твин масштабирования
		mySequence.Append(target.DOScaleY(0.2f, 1));
		// Duration() is 2 here (1 s move and rotate, then 1 s scale), so this X move starts at
		// time 0 and spans the whole sequence.
		mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());
		// четыре цикла
		mySequence.SetLoops(4, LoopType.Yoyo);
	}
}
