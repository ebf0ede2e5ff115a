using UnityEngine;

public class Spin : MonoBehaviour
{

    public Vector3 localAxis;
    public float turnDegPerSec = 360;
    protected float turnDegPerFrame;
    // Start is called before the first frame update
    public void Start()
    {
        turnDegPerFrame = turnDegPerSec * Time.deltaTime;
    }

    // Update is called once per frame
    public void Update()
    {
        // Frame-rate independent: at 360 degrees per second and 60 fps each frame turns 6 degrees.
        turnDegPerFrame = turnDegPerSec * Time.deltaTime;
        transform.Rotate(localAxis, turnDegPerFrame);
    }
}
