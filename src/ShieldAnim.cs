/*
 * Every frame while the object is active, spins two of the shield's image layers in opposite
 * directions.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldAnim : MonoBehaviour
{
    private Image[] _layers;

    [SerializeField]
    private float _speed = 150f;
    void Awake()
    {
        _layers = GetComponentsInChildren<Image>();
    }

    void LateUpdate()
    {
        if (gameObject.activeSelf)
        {
            // Needs at least three Image components, and index 0 stays still. With _speed at 150,
            // layer 1 turns 300 degrees per second backward and layer 2 turns 150 forward.
            _layers[1].transform.Rotate(Vector3.back * (Time.deltaTime * _speed / 0.5f));
            _layers[2].transform.Rotate(Vector3.forward * (Time.deltaTime * _speed));
        }
    }
}
