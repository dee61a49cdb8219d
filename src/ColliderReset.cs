using UnityEngine;

public class ColliderReset : MonoBehaviour
{
    public PolygonCollider2D col;

    // Start is called before the first frame update
    void Start()
    {
        col = GetComponent<PolygonCollider2D>();
    }

    /// <summary>
    /// Replacing the collider makes Unity rebuild its shape from the current sprite.
    /// </summary>
    public void RefreshCollider()
    {
        Destroy(col);
        col = gameObject.AddComponent<PolygonCollider2D>();
        // A fresh collider is solid by default, so it must be set back to a trigger for OnTrigger
        // callbacks.
        col.isTrigger = true;
    }
}
