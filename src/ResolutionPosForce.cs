using UnityEngine;

/// <summary>
/// Moves a UI element to a preset position for certain screens.
/// </summary>
public class ResolutionPosForce : MonoBehaviour
{
    public Vector3[] forcePos;      //array of vectors to check for

    // Start is called before the first frame update
    void Start()
    {
        // An aspect of 0.75 (3:4, as on 768x1024) uses the low-resolution layout, checked before
        // width.
        if (Camera.main.aspect == 0.75)
        {
            transform.localPosition = forcePos[1];      //set position to force for low resolution phones
        }
        else
        {
            // Only widths 1125 and 768 are handled; other screens keep their placed position.
            switch (Screen.width)
            {
                case 1125:
                    transform.localPosition = forcePos[0];      //set position to force for high resolution phones
                    break;

                case 768:
                    transform.localPosition = forcePos[1];      //set position to force for low resolution phones
                    break;
            }
        }
    }
}
