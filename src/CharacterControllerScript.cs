/*
 * Moves a CharacterController sideways while the mouse button is held, picking the direction from
 * which half of the screen is pressed, and does nothing while PlayerData reports freezing. Presses
 * in the top tenth of the screen keep the raw axis input instead. Each frame, movement toward a
 * wall or toward the camera's top or bottom edge is cancelled within rocketbound of it. Leaving
 * the span between the walls sends the object back to PlayerData's start position.
 */
using UnityEngine;

public class CharacterControllerScript : MonoBehaviour {
    public float speed;
    private Rigidbody2D rb2d;
    public GameObject rightWall;
    public GameObject lefttWall;
    private Animator animator;
    private float scrwidth;
    private float scrheight;
    private PlayerData pd;
    private CharacterController cc;

    public float rocketbound = 5;
    // Use this for initialization
    void Start()
    {
        rb2d = GetComponent<Rigidbody2D>();
        scrwidth = Screen.width;
        scrheight = Screen.height;
        animator = GetComponent<Animator>();
        cc = GetComponent<CharacterController>();
        pd = PlayerData.Instance;
	}

    // Update is called once per frame
    void Update()
    {
        if (!pd.isFreezed())
        {
            float left = lefttWall.transform.position.x;
            float right = rightWall.transform.position.x;

            // Crossing either wall snaps the object back to the start position before any movement
            // is applied this frame.
            if (transform.position.x > right || transform.position.x < left)
            {
                transform.position = pd.getStartPos();
            }


            if (Input.GetMouseButton(0))
            {
                float moveHorizontal = Input.GetAxisRaw("Horizontal");
                float moveVertical = Input.GetAxisRaw("Vertical");
                float offset = transform.position.z - Camera.main.transform.position.z;
                // Viewport y 0 is the bottom edge and y 1 the top, at the player's depth.
                float bottom = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, offset)).y;
                float top = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, offset)).y;

                Vector2 movement = new Vector2(moveHorizontal, moveVertical);
                // scrheight and scrwidth are read once in Start, so a later resize isn't seen.
                // Example: on a 1080-pixel-high screen, presses below y 972 steer by screen half,
                // and higher presses keep the raw axes, which are the only source of vertical
                // movement.
                if (Input.mousePosition.y < scrheight * 0.9f)
                {

                    if (Input.mousePosition.x < scrwidth / 2)
                    {
                        movement = new Vector2(-1, 0);
                        animator.SetBool("moveLeft", true);
                        animator.SetBool("moveRight", false);
                    }
                    else
                    {
                        movement = new Vector2(1, 0);
                        animator.SetBool("moveRight", true);
                        animator.SetBool("moveLeft", false);
                    }
                }
                // Each check zeroes one axis only when moving toward a limit that is already
                // within rocketbound. For example, with rocketbound 5 and the right wall at x 10,
                // rightward moves stop from x 5 on.
                if (transform.position.x + rocketbound >= right && movement.x == 1)
                {
                    movement.x = 0;
                }
                if (transform.position.x - rocketbound <= left && movement.x == -1)
                {
                    movement.x = 0;
                }

                if (transform.position.y + rocketbound >= top && movement.y == 1)
                {
                    movement.y = 0;
                }

                if (transform.position.y - rocketbound <= bottom && movement.y == -1)
                {
                    movement.y = 0;
                }
                // Multiplying by Time.deltaTime * 60 makes speed a per-frame step at 60 fps, so at
                // 30 fps each frame moves twice as far.
                cc.Move(movement * speed * (Time.deltaTime * 60));

            }
            else
            {
                // Releasing the button clears both animator flags, leaving the animator in neither
                // move state.
                animator.SetBool("moveRight", false);
                animator.SetBool("moveLeft", false);
            }


        }
    }
}
