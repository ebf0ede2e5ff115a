using UnityEngine;
using DG.Tweening;

// Скрипт-пример кода с одиночными твинами
public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    // Start is called before the first frame update
    private void Start()
	{
		// Called before the first tween is created so these settings apply instead of default
		// automatic initialisation.
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

		// Простой одиночный твин метода перемещения
		cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

		// То же самое можно написать через общий метод DOTween.To
		DOTween.To(()=>cubeB.position, x=> cubeB.position = x, new Vector3(-2,2,0), 1).SetRelative().SetLoops(-1,LoopType.Yoyo);
	}
}
