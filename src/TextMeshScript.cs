using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TextMeshScript : MonoBehaviour
{
    private Text txtmesh;

    // Start is called before the first frame update
    void Start()
    {
        txtmesh = GetComponent<Text>();
        // Resources.Load takes the path without the file extension, so the ".txt" in this name is
        // treated as part of the path.
        TextAsset t= Resources.Load("rulestxt.txt") as TextAsset;
        Debug.Log(t.ToString());
        txtmesh.text = t.text;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
