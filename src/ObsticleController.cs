using UnityEngine;

public class ObsticleController : MonoBehaviour
{
    public Rigidbody2D body;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        // Speed is expected to be negative for leftward motion.
        body.velocity = new Vector2(speed, 0);      //set velocity of this obstacle to move left
        // Destroys the whole root hierarchy, not just this object.
        Destroy(transform.root.gameObject, 5f);     //destroy this obstacle
    }
}
