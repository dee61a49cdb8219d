using UnityEngine;

/// <summary>
/// Reads touch and mouse input, flaps while held, and routes trigger hits by tag to GameInfo.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public GameInfo gameInfo;               //reference to complete game info
    public Rigidbody2D body;                //character's body reference
    public PolygonCollider2D col;           //character's collider reference
    public float flySpeed;                  //speed of flap
    public float spin;                      //amount to spin when dead
    public bool touched;                    //has the player touched the screen?
    public bool dead;                       //is the player dead(screen has been touched)
    public Animator anim;                   //player animator

    // Start is called before the first frame update
    void Start()
    {
        touched = false;            //has the player touched the screen?
    }

    /// <summary>
    /// Re-enabling the animator here undoes the disable done on death.
    /// </summary>
    private void OnEnable()
	{
        anim.enabled = true;
        anim.Play("Flap");
        // StartPlayback freezes the animator; flapping animates only between StopPlayback on press
        // and StartPlayback on release.
        anim.StartPlayback();
    }

	// Update is called once per frame
	void Update()
    {
        //--------------------------Method using iOS touch phase--------------
        //loop through the touch phases
        for (int i = 0; i < Input.touchCount; i++)
        {
            //get touch
            Touch touch = Input.GetTouch(i);

            //if the player has touched the screen
            if (touch.phase == TouchPhase.Began)
            {
                // A new press cancels the pending freeze from an earlier release.
                CancelInvoke("StopAnim");
                anim.StopPlayback();
                touched = true;             //set touched to true
            }
            //if the player is no longer touching the screen flap
            else if (Input.GetTouch(i).phase == TouchPhase.Ended)
            {
                // The wing animation keeps playing for half a second after release.
                Invoke("StopAnim", 0.5f);
                touched = false;
            }
        }

        //-----------------Method using mouse input -----------------------
        //if the user has clicked/tapped screen
        if (Input.GetMouseButtonDown(0))
        {
            CancelInvoke("StopAnim");
            anim.StopPlayback();
            touched = true;             //set touched to true
        }
        //if the player is no longer touching the screen flap
        else if (Input.GetMouseButtonUp(0))
        {
            Invoke("StopAnim", 0.5f);
            touched = false;
        }

        //if touched and not dead flap
		if (touched && !dead)
		{
            Flap();
        }
    }

    //Bird Flapping function
    public void Flap()
    {
        body.velocity = new Vector2(0, flySpeed);           //move blackjay up by fly speed
    }

    //function to handle collisions with player
    public void OnTriggerEnter2D(Collider2D other)
    {
        //depending on the tag of the object that collided with object take appropriate action
        switch (other.tag)
        {
            // Tag names must match exactly, including the spelling "Obsticle".
            case "Rose":            //if has hit a rose pickup
                gameInfo.AddRose();                 //call add rose function in game info
                Destroy(other.gameObject);          //remove rose pick up item
                break;

            case "Obsticle":        //if has hit an obsticle
                dead = true;                        //player is dead
                touched = false;                    //player no longer has touched the screen so no more control
                body.AddTorque(spin);               //add some rotation for realistic ragdoll affect
                // Disabling the collider stops further triggers while the body falls.
                GetComponent<PolygonCollider2D>().enabled = false;      //disable poly collider
                gameInfo.GameOver();                //call game over function in game info
                anim.enabled = false;               //disable animator
                break;

            case "House":           //if player has hit the house at the end of the game
                touched = false;                    //player no longer has touched the screen so no more control
                gameInfo.Win();                     //call game wom function in game info
                break;

            case "Next":            //if player has hit the next poly collider in the path (calls this function to trigger the spawning of the next set of obstacles)
                other.enabled = false;              //disable the poly collider
                gameInfo.NextObsticle();            //call next obsticle function in gameinfo object
                // The old obstacle set is kept for three seconds so it can scroll off screen
                // first.
                Destroy(other.transform.root.gameObject, 3f);   //delete the old obsticles (giving them a few seconds to move off camera first)
                break;

            case "Sky":             //if player hits the sky object (wapping the chat will work different if bird goes off the edge of the screen or over the obsticles)
                touched = false;                    //player no longer has touched the screen so no more control
                body.velocity = new Vector2(0,0);   //set bird to fall
                break;
        }
    }

	/// <summary>
	/// While in the sky trigger, control is dropped each frame and the bird is pushed down at 1
	/// unit per second.
	/// </summary>
	public void OnTriggerStay2D(Collider2D other)
	{
		if(other.tag == "Sky")			//if player hits the sky object (wapping the chat will work different if bird goes off the edge of the screen or over the obsticles)
		{
			touched = false;                    //player no longer has touched the screen so no more control
			body.velocity = new Vector2(0, -1f);   //set bird to fall
		}
	}

    /******************************
     *  function: recreates collider to match the new sprite
     */
    public void RefreshCollider()
	{
        Destroy(col);       //destroy poly collider
        col = gameObject.AddComponent<PolygonCollider2D>();     //create a new one
        col.isTrigger = true;       //set poly collider to trigger
    }

    public void StopAnim()
	{
        anim.StartPlayback();
	}
}
