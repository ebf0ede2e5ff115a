/*
 * Scrolls background images downward each frame at a rate tied to the player's speed, and wraps
 * each one back up once it reaches -1080.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageScroller : MonoBehaviour
{
    [SerializeField]
    private Image[] images;

    public float parallaxVar;
    private PlayerData pd;
    // Use this for initialization
    void Start()
    {
        pd = PlayerData.Instance;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        foreach (Image img in images)
        {
            if(pd != null)
            {
                // Movement is speed × 50 / parallaxVar per second, so speed 2 with parallaxVar 5
                // moves 20 units per second.
                img.transform.Translate(new Vector3(0, pd.getSpeed() * Time.deltaTime * -50f / parallaxVar));
            }
            else
            {
                img.transform.Translate(new Vector3(0, 2f * Time.deltaTime * -50f / parallaxVar));
            }
            if (img.transform.localPosition.y <= -1080)
            {
                // Wrapping adds 3 × 1080 - 5 = 3235 to y and zeroes x; e.g. -1082 becomes 2153.
                img.transform.localPosition = new Vector3(0f, img.transform.localPosition.y + 1080f * 3 - 5f);
            }
        }
    }
}
