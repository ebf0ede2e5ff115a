using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the fields for a frame-rate label; OnGUI draws nothing.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
    public GameObject spawningPool;
    public float deltaTime;
    public Text txtLabel;

    private void OnGUI()
    {
    }
}
