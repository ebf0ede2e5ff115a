using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the frame rate in a label, smoothed over the last frames.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
    public GameObject spawningPool;
    public float deltaTime;
    public Text txtLabel;

    private void OnGUI()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        txtLabel.text = Mathf.RoundToInt(1f / deltaTime) + " FPS";
    }
}
