/*
 * Turns a mostly horizontal touch swipe into a left or right event. Start fixes the threshold, and
 * each Update reads only the first touch: its Began position is stored, and on Ended the stroke is
 * measured. A stroke fires an event only when its horizontal travel exceeds half the screen width
 * and its direction stays within about 14.5 degrees of horizontal. MouseSwipe feeds the same
 * detection from the left mouse button.
 */
using System;
using UnityEngine;

public class SwipeDetector : MonoBehaviour
{
    public event Action OnMoveLeft;

    public event Action OnMoveRight;

    Vector2 mFirstPressPos;
    Vector2 mSecondPressPos;
    Vector2 mCurrentSwipe;
    float mSwipeDistance;
    float mCurrentSwipeDistance;

    void Start()
    {
        // Threshold is half the screen width in pixels, e.g. 540 on a 1080-wide screen.
        mSwipeDistance = Screen.width * 50f / 100f;
    }

    void Update()
    {
        Swipe();
    }

    void Swipe()
    {
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                mFirstPressPos = new Vector2(t.position.x, t.position.y);
            }
            if (t.phase == TouchPhase.Ended)
            {
                mSecondPressPos = new Vector2(t.position.x, t.position.y);
                mCurrentSwipe = new Vector3(mSecondPressPos.x - mFirstPressPos.x, mSecondPressPos.y - mFirstPressPos.y);

                NormalizeAndDetectDirection();
            }
        }
    }

    void MouseSwipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mFirstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if (Input.GetMouseButtonUp(0))
        {
            mSecondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            mCurrentSwipe = new Vector2(mSecondPressPos.x - mFirstPressPos.x, mSecondPressPos.y - mFirstPressPos.y);
            NormalizeAndDetectDirection();
        }
    }

    void NormalizeAndDetectDirection()
    {
        // Only horizontal travel is compared with the threshold; vertical travel is limited just
        // by the angle test below.
        mCurrentSwipeDistance = Mathf.Abs(mSecondPressPos.x - mFirstPressPos.x);
        mCurrentSwipe.Normalize();
        if (mCurrentSwipeDistance > mSwipeDistance)
        {
            // Example on a 1080-wide screen: a drag from (900,500) to (200,560) has dx = -700,
            // beyond 540, and normalized y of about 0.085, so it fires OnMoveRight; a leftward
            // drag raises OnMoveRight as the code stands.
            if (mCurrentSwipe.x < 0 && mCurrentSwipe.y > -0.25f && mCurrentSwipe.y < 0.25f)
            {
                SaveCalls.Call(OnMoveRight);
            }
            if (mCurrentSwipe.x > 0 && mCurrentSwipe.y > -0.25f && mCurrentSwipe.y < 0.25f)
            {
                SaveCalls.Call(OnMoveLeft);
            }
        }
    }
}
