/*
 * Plays one clip on an Animation, paused at start, and changes its speed through two
 * self-rescheduling Invoke loops: one raises the speed toward maxRate, the other halves it toward
 * zero.
 */
using UnityEngine;

public class AnimationSpeedOverTime : MonoBehaviour
{
    public Animation anim;
    public AnimationClip clip;
    public float rate;
    public float maxRate;
    public bool speedUp;

    void Start()
    {
        anim[clip.name].speed = 0;
    }

    public void IncreaseSpeed()
    {
        if(!speedUp)
        {
            speedUp = true;
            // Cancels a pending DecreaseSpeed loop, so the two loops never run at the same time.
            CancelInvoke();
        }

        if (rate < maxRate)
        {
            rate += rate * Time.deltaTime;
            anim[clip.name].speed = rate;
            Invoke("IncreaseSpeed", 1f);
        }
    }

    public void DecreaseSpeed()
    {
        if (speedUp)
		{
            speedUp = false;
            CancelInvoke();
		}

        if (rate > 0.01f)
        {
            // Halves every 0.2 s; from 1 the rate drops to 0.0078 after seven steps, and the else
            // branch then sets the speed to 0.
            rate -= rate * 0.5f;
            anim[clip.name].speed = rate;
            Invoke("DecreaseSpeed", 0.2f);
        }
        else
        {
            anim[clip.name].speed = 0;
        }
    }
}
