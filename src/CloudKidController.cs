using UnityEngine;

public class CloudKidController : MonoBehaviour
{
    public GameObject rose;    //giant rose prefab to spawn
    public bool dropRose;      //spawn roses?

    float center;               //center position for lerp
	private void Start()
	{
        center = transform.localPosition.y;
	}

	// Update is called once per frame
	void Update()
    {
        // While dropping, the cloud bobs down up to 0.5 units below its rest height; otherwise it
        // eases back.
        if(dropRose)
		{
            transform.localPosition = new Vector3(transform.localPosition.x, center - Mathf.PingPong(Time.time, 0.5f), 0);
		}
        else if(transform.localPosition.y != center && !dropRose)
		{
            // Lerp only approaches center, so this branch keeps running every frame without
            // landing exactly.
            transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(transform.localPosition.y, center, Time.deltaTime * 1.5f), 0);
		}
    }

    public void SpawnRose()
	{
        dropRose = true;
        Invoke("EndDrop", 2f);
    }

    public void EndDrop()
	{
        dropRose = false;                                  //end drop
        // The rose is loaded from Resources by the prefab's name, so that name must exist under a
        // Resources folder.
        GameObject prefab = Resources.Load(rose.name) as GameObject;
        GameObject spawned = Instantiate(prefab);                       //spawn giant rose
        spawned.transform.position = transform.position;      //change giant rose to match cloud kids position
    }
}
