/*
 * Spins the wheel through a timed state machine and lands it on a requested angle. BeginRotate
 * starts Acceleration, and Update integrates speed and angle each frame while stateUpdate advances
 * the states. Constant Rotation is followed by Deceleration, which is sized to stop near a
 * randomly shifted target. Stopping then creeps at constant speed onto the exact target, snaps to
 * it, fires OnWheelStop and goes Idle. Slowdown cuts the constant phase short.
 */
using System;
using UnityEngine;

public class WheelRotation : MonoBehaviour
{
    private enum EState
    {
        Idle,
        Acceleration,
        Rotation,
        Deceleration,
        Stopping
    }

    //======================================================================
    private const float SPEED_DEVIATION_KOEF = 0.1f;    // [0..1]
    private const float DECELERATION_MIN_LENGTH = 120;  // degrees

    //======================================================================
    public float    AccelerationTime;
    public float    RotationTime;
    public float    StopTime;
    public float    RotationSpeed;
    
    public Action   OnWheelStop;

    //======================================================================
    private EState  m_State;
    private float   m_TargetAngle;
    private float   m_DecelerationTime;
    private float   m_RotateSpeed;      // deg/sec
    private float   m_RotateAcc;        // deg/sec^2
    private float   m_StateTime;
    private bool    m_IsNeedToStop;
    private float   m_RandomDeviation; // how far now from actual value

    //======================================================================
    private void Awake()
    {
        // Seeds from the current millisecond, 0 to 999, so spins vary between runs.
        UnityEngine.Random.seed = System.DateTime.Now.Millisecond;
        m_IsNeedToStop = false;
    }

    public void SetRandomDeviation(float value)
    {
        m_RandomDeviation = value;
    }

    public void BeginRotate(float targetAngle)
    {
        // Normalises into [0, 360): -30 becomes 330 and 750 becomes 30.
        m_TargetAngle = targetAngle%360;
        if (m_TargetAngle < 0)
        {
            m_TargetAngle += 360;
        }
        setState(EState.Acceleration);
    }

    /// <summary>
    /// During Acceleration the request waits until the ramp ends; during Rotation deceleration
    /// starts at once; in any other state it is ignored.
    /// </summary>
    public void Slowdown()
    {
        if (m_State == EState.Acceleration)
        {
            m_IsNeedToStop = true;
        }
        else if (m_State == EState.Rotation)
        {
            setState(EState.Deceleration);
        }
    }

    private void Update()
    {
        if (m_State == EState.Idle)
        {
            return;
        }
        m_StateTime += Time.deltaTime;
        if (!(isCloseTo(m_RotateAcc, 0)))
        {
            m_RotateSpeed += Time.deltaTime*m_RotateAcc;
        }
        if (!isCloseTo(m_RotateSpeed, 0))
        {
            float deltaAngle = m_RotateSpeed*Time.deltaTime;
            transform.Rotate(0, 0, deltaAngle);
        }
        stateUpdate();
    }

    private void setState(EState value)
    {
        m_State = value;
        m_StateTime = 0;

        switch (m_State)
        {
            case EState.Acceleration:
                // Acceleration is always made negative, so the wheel spins toward decreasing
                // angles. With RotationSpeed 600 and AccelerationTime 2 it is -300, or up to 10%
                // weaker, reaching about -600 deg/sec.
                float deviation = RotationSpeed*SPEED_DEVIATION_KOEF;
                m_RotateAcc = addRandom(RotationSpeed, deviation)/AccelerationTime;
                if (m_RotateAcc > 0)
                {
                    m_RotateAcc = -m_RotateAcc;
                }
                m_RotateSpeed = 0;
                break;
            case EState.Rotation:
                m_RotateAcc = 0;
                break;
            case EState.Deceleration:
                float deviatedTargetAngle = addRandom(m_TargetAngle, m_RandomDeviation);
                float deltaAngle = Mathf.DeltaAngle(getRotation(), deviatedTargetAngle);
                // The shortest signed delta lies in (-180, 180]; anything shorter than 120 degrees
                // backwards gets an extra turn, so travel is between 120 and 480 degrees in the
                // spin direction.
                if (deltaAngle > -DECELERATION_MIN_LENGTH)
                {
                    deltaAngle -= 360;
                }
                // Uniform braking from speed v covers v*t/2, hence t = 2d/v; speed -600 and delta
                // -300 give 1 second and an acceleration of +600.
                m_DecelerationTime = Mathf.Abs(2.0f*deltaAngle/m_RotateSpeed);
                m_RotateAcc = -m_RotateSpeed/m_DecelerationTime;
                break;
            case EState.Stopping:
                float deltaFinalAngle = Mathf.DeltaAngle(getRotation(), m_TargetAngle);
                m_RotateAcc = 0;
                // Covers the leftover offset, at most the random deviation, in about StopTime,
                // with the sign turned toward the target.
                m_RotateSpeed = m_RandomDeviation/StopTime;
                if ((deltaFinalAngle < 0) != (m_RotateSpeed < 0))
                {
                    m_RotateSpeed = -m_RotateSpeed;
                }
                break;
        }
    }
    
    private void stateUpdate()
    {
        switch (m_State)
        {
            case EState.Acceleration:
                if (m_StateTime >= AccelerationTime)
                {
                    if (m_IsNeedToStop)
                    {
                        m_IsNeedToStop = false;
                        setState(EState.Deceleration);
                    }
                    else
                    {
                        setState(EState.Rotation);
                    }
                }
                break;
            case EState.Rotation:
                if (m_StateTime >= RotationTime)
                {
                    setState(EState.Deceleration);
                }
                break;
            case EState.Deceleration:
                if (m_StateTime >= m_DecelerationTime)
                {
                    setState(EState.Stopping);
                }
                break;
            case EState.Stopping:
                // A tolerance of two frames of travel stops the constant-speed creep from stepping
                // past the target without ever matching it.
                if (isCloseTo(getRotation(), m_TargetAngle, m_RotateSpeed*Time.deltaTime*2))
                {
                    transform.localRotation = Quaternion.Euler(0f, 0f, m_TargetAngle);
                    SaveCalls.Call(OnWheelStop);
                    setState(EState.Idle);
                }
                break; 
        }
    }

    private float getRotation()
    {
        return transform.localRotation.eulerAngles.z;
    }

    /// <summary>
    /// Half the time it returns the value unchanged; otherwise it lowers it by up to deviation, so
    /// 100 with 10 gives 100 or a value from 90 to 100.
    /// </summary>
    private static float addRandom(float value, float deviation)
    {
        return (UnityEngine.Random.value > 0.5 ? value : value + UnityEngine.Random.Range(-deviation, 0.0f));
    }

    /// <summary>
    /// The comparison is strict, so a zero tolerance never matches.
    /// </summary>
    private static bool isCloseTo(float a, float b, float deviation = 0.0001f)
    {
        return (Math.Abs(a - b) < Math.Abs(deviation));
    }
}
