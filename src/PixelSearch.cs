using UnityEngine;

public class PixelSearch : MonoBehaviour
{
    public Transform target;
    public Transform target2;
    private Camera camera;
    // Use this for initialization
    void Start()
    {
       camera=GetComponent<Camera>(); //カメラのコンポーネントを取得しておく
    }

    // Update is called once per frame
    void Update()
    {
        // x is pixels from the screen's left edge; negative z means the point is behind the
        // camera.
        Vector3 targetpos = camera.WorldToScreenPoint(target.position);
        Vector3 targetpos2 = camera.WorldToScreenPoint(target2.position);
        Debug.Log("startx "+targetpos.x + " endx " +targetpos2.x);
    }
}
