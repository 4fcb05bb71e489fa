/*
 * Destroys the GameObject it is attached to whenever FeedReach is invoked.
 */
using UnityEngine;

public class FeedAnimation : MonoBehaviour
{
    private void FeedReach()
    {
        Destroy(gameObject);
    }
}
