using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves a pooled prop or coin to its destination. The pools call it before the object is
/// activated, so it needs no Awake or Start.
/// </summary>
public class MoveDownScript : MonoBehaviour
{
    private Vector3 destination;
    // 0 until setSpeed is called; then GameManager's speed for this kind of object is used.
    private float speed;

    public void setDestinationTarget(Vector3 target)
    {
        destination = target;
    }

    public void setSpeed(float _speed)
    {
        speed = _speed;
    }

    public void lineMove()
    {
        float duration = getDuration();
        // The pools only pause the tweens of the last move.
        transform.DOKill();
        transform.DOMove(destination, duration).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Same time as lineMove, but y eases in while x stays linear, so the path bends.
    /// </summary>
    public void curveMove()
    {
        float duration = getDuration();
        transform.DOKill();
        transform.DOMoveX(destination.x, duration).SetEase(Ease.Linear);
        transform.DOMoveY(destination.y, duration).SetEase(Ease.InQuad);
    }

    private float getDuration()
    {
        GameManager gm = GameManager.Instance;
        float spd = speed;
        if (spd <= 0)
        {
            spd = (CompareTag("MovingProp") ? gm.movingObstacleSpd : gm.staticObstacleSpd) * gm.speedX;
        }
        return Vector3.Distance(transform.position, destination) / spd;
    }
}
