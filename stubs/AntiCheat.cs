// Stand-in for the Anti-Cheat toolkit's speed-hack detector (CodeStage.AntiCheat.Detectors), not
// the real package: it compares the game's clock with the device's clock.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector : MonoBehaviour
    {
        Action detected;
        float interval, lastDevice, lastGame;

        /// <summary>Every interval seconds of the device's clock, calls onDetected once where the game's clock ran clearly faster.</summary>
        public static void StartDetection(Action onDetected, float interval)
        {
            SpeedHackDetector d = new GameObject("Speed Hack Detector").AddComponent<SpeedHackDetector>();
            d.detected = onDetected;
            d.interval = interval;
            d.lastDevice = Time.realtimeSinceStartup;
            d.lastGame = Time.unscaledTime;
        }

        void Update()
        {
            float device = Time.realtimeSinceStartup - lastDevice;
            if (device < interval) return;
            float game = Time.unscaledTime - lastGame;
            lastDevice = Time.realtimeSinceStartup;
            lastGame = Time.unscaledTime;
            if (game > device * 1.2f)
            {
                Destroy(gameObject);
                detected();
            }
        }
    }
}
