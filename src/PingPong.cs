using UnityEngine;

/// <summary>
/// Pulses scale between 1 and 1 + scaleMax.
/// </summary>
public class PingPong : MonoBehaviour
{
    public float scaleMax;      //max scaling
    float currentScale;         //current scale of the pinging pinging object
    public float speedMod;      //speed modifier multipled by the ping object

    // Update is called once per frame
    void Update()
    {
        currentScale = Mathf.PingPong(Time.time * speedMod, scaleMax);      //set current time with a ping pong modifier

        //increment the scale of the objects transform
        transform.localScale = new Vector3(currentScale + 1, currentScale + 1, 0);
    }
}
