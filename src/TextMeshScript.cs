using UnityEngine;
using UnityEngine.UI;

public class TextMeshScript : MonoBehaviour
{
    private Text txtmesh;

    // Start is called before the first frame update
    void Start()
    {
        txtmesh = GetComponent<Text>();
        TextAsset t= Resources.Load("rulestxt") as TextAsset;
        Debug.Log(t.ToString());
        txtmesh.text = t.text;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
