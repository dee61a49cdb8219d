using UnityEngine;

/// <summary>
/// Slides a spawned rose to a random height, then keeps it moving horizontally.
/// </summary>
public class RoseController : MonoBehaviour
{
    public Rigidbody2D body;
    public bool atLocation;
    float position;
    public float speed;
    public float minY;
    public float maxY;
    public float t;

    private void Start()
	{
        // Target height is picked once in [minY, maxY].
        position = Random.Range(minY, maxY);        //set random y position

        body.velocity = new Vector2(speed, body.velocity.y);   //move the rose along the x
        Destroy(gameObject, 5f);                    //clean up after 5 seconds
    }

	// Update is called once per frame
	void Update()
    {
        if(!atLocation)
		{
            t += Time.deltaTime;        //increment our time var
            // t passes 1 after about one second; Slerp takes the current position as its start, so
            // the approach speeds up over time.
            transform.position = Vector3.Slerp(transform.position, new Vector3(transform.position.x, position, transform.position.z), t);

            if(t > 1f)          //stop lerping over
			{
                atLocation = true;
                body.velocity = new Vector2(speed, body.velocity.y);
            }
        }
    }
}
