using UnityEngine;

public class ScrollMaterial : MonoBehaviour
{
    public Material mat;
    PlayerData pd;
    Vector2 offset;
    public float parallaxvar = 15;
    // Start is called before the first frame update
    void Start()
    {
        pd = PlayerData.Instance;
        offset = mat.mainTextureOffset;
    }

    // Update is called once per frame
    void Update()
    {
        // A larger parallaxvar makes the texture scroll slower at the same player speed.
        offset.y += Time.deltaTime * pd.getSpeed() / parallaxvar;
        mat.mainTextureOffset = offset;
    }
}
