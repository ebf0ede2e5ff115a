/*
 * Returns coins that touch this object to the coin pool, except when this object's tag contains
 * MovingProp.
 */
using DG.Tweening;
using UnityEngine;

public class OnTriggerKillCoin : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.gameObject.CompareTag("Coin") && !gameObject.tag.Contains("MovingProp"))
        {
            CoinPoolHandler cph = CoinPoolHandler.Instance;
            cph.Reset(other.transform);
        }
    }
}
