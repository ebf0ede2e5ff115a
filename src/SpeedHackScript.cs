using CodeStage.AntiCheat.Detectors;
using UnityEngine;

public class SpeedHackScript : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // The detector reports through OnSpeedHackDetected; 2 is passed as its second argument.
        SpeedHackDetector.StartDetection(OnSpeedHackDetected, 2);
        Debug.Log("speed detect init!");
    }

    /// <summary>
    /// Marks the player dead before quitting so score ticks stop right away.
    /// </summary>
    void OnSpeedHackDetected()
    {
        PlayerData pd = PlayerData.Instance;
        pd.setDead(true);
        Application.Quit();
    }
}
