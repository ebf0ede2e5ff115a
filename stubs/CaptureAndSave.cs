// Stand-in for the CaptureAndSave plug-in, not the real package: GUIHandler only declares a field of it.
using UnityEngine;

public class CaptureAndSave : MonoBehaviour { }
