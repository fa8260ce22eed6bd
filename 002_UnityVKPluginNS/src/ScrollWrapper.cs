/*
 * Keeps item colliders enabled only while they lie horizontally inside a visible-area collider of
 * a scroll view. Start caches the visible bounds and the items' BoxColliders, then runs one check.
 * Each later check runs 0.25 s after the scroll view stops moving. OnDestroy removes that handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScrollWrapper : MonoBehaviour
{
    public   bool          horizontal;
    public   UIScrollView  contentScrollView;
    public   BoxCollider   visibleContentCollider;
    public   UIGrid        itemContainer;

    private  Bounds                 mContainerBounds;
    private  List<Transform>        mItems;
    private  List<BoxCollider>      mCachedItems = new List<BoxCollider>();

    private void Start()
    {
        // Read once, so later moves or resizes of the visible collider are not seen by the checks.
        mContainerBounds = visibleContentCollider.bounds;
        mItems           = itemContainer.GetChildList();

        CacheObjects();
        CheckBoundsAndDisable();

        contentScrollView.onStoppedMoving += DelayedCheckCall;
    }

    private void OnDestroy() {
        contentScrollView.onStoppedMoving -= DelayedCheckCall;
    }

    private void DelayedCheckCall() {
        Singleton<Timer>.instance.AddDelayCall(CheckBoundsAndDisable, 0.25f);
    }
    
    private void CacheObjects() {
        if (mItems.Count == 0) {
            return;
        }

        foreach (Transform t in mItems) {
            BoxCollider col = t.GetComponent<BoxCollider>();
            if (col != null) {
                mCachedItems.Add(col);
            }
        }
    }

    private void CheckBoundsAndDisable() {
        if (mCachedItems.Count == 0) {
            return;
        }

        foreach (BoxCollider col in mCachedItems) {
            // Only x extents are compared: a collider with either edge past the visible bounds is
            // disabled, and one fully inside is re-enabled.
            if (col.bounds.min.x < mContainerBounds.min.x || col.bounds.max.x > mContainerBounds.max.x) {
                col.enabled = false;
                Debug.Log("Collider disabled");
            } else {
                col.enabled = true;
                Debug.Log("Collider enabled");
            }
        }
    }
}
