// Stand-in for the NativeShare plug-in, not the real package: the phone's share sheet is not here,
// so it prints what would be shared.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text) => EngineHost.Print("share screenshot with text \"" + text + "\"");
}
