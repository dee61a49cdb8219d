/*
 * Scrolls a UI image left by speed on each physics step while moving is set. Once it passes its
 * own width off to the left, it jumps to +width and shows a random sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundController : MonoBehaviour
{
    public float screenWidth;
    public float startPosX;
    public float speed;
    public bool moving;
    public RectTransform rectTrans;
    public Image sprite;
    public Sprite[] backgrounds;

    // Start is called before the first frame update
    void Start()
    {
        startPosX = rectTrans.localPosition.x;
        screenWidth = rectTrans.rect.width;
    }

    public void Play()
    {
        moving = true;
    }

    public void Stop()
    {
        moving = false;
    }

    private void FixedUpdate()
    {
        if(moving && rectTrans.localPosition.x > -screenWidth)
        {
            rectTrans.localPosition = new Vector3(rectTrans.localPosition.x - speed, 0, 0);
        }
        else if(moving && rectTrans.localPosition.x <= -screenWidth)
        {
            // With a width of 800, the image scrolls from 0 down to -800 and then restarts at 800;
            // every move resets y and z to 0.
            rectTrans.localPosition = new Vector3(screenWidth, 0, 0);
            sprite.sprite = backgrounds[Random.Range(0, backgrounds.Length)];
        }
    }
}
