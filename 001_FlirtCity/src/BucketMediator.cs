/*
 * Every frame, hides the bucket panel whenever the bucket window is active.
 */
using UnityEngine;

public class BucketMediator : MonoBehaviour
{
    public GameObject bucketWindow;
    public BucketInfo bucketPanel;

    void Update()
    {
        if (bucketWindow.activeSelf && bucketPanel.gameObject.activeSelf)
        {
            bucketPanel.gameObject.SetActive(false);
        }

        // After the window closes, the panel comes back only if IsEmpty reports content; an empty
        // panel stays hidden.
        if (!bucketWindow.activeSelf && !bucketPanel.gameObject.activeSelf && !bucketPanel.IsEmpty())
        {
            bucketPanel.gameObject.SetActive(true);
        }
    }
}
