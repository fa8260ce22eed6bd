/*
 * Animates a pawl sticker that is pushed by the wheel's pins. editorUpdate caches the pin spacing
 * and the active wheel and sticker ranges. Each LateUpdate takes the wheel's angle within the
 * current pin gap, maps it onto the sticker range with an ease-out curve, and eases the sticker
 * toward that angle.
 */
using System;
using UnityEngine;

public class WheelPawl : EditorUpdatable
{
    private const float TWEEN_SPEED = 0.3f;
	
    [Serializable]
    public class RotationPoint
    {
        public float WheelAngle;
        public float StickerAngle;
    }

    //=================================================================
    public WheelSectors     Sectors;
    public RotationPoint    Start;
    public RotationPoint    End;
    public float            StartAngleOffset;

	private float           m_PinsAngle;
	private float           m_ActiveDelta;
	private float           m_StickerDelta;


	//=================================================================
    protected override void editorUpdate()
    {
        m_PinsAngle      = 360f / Sectors.SectorNum;
        m_ActiveDelta    = End.WheelAngle - Start.WheelAngle;
        m_StickerDelta   = End.StickerAngle - Start.StickerAngle;
    }

    private void LateUpdate()
    {
        // Phase within one pin gap: with 12 sectors the gap is 30, so a wheel at 95 with no offset
        // gives 5.
        float pawlAngle = (getRotation(Sectors.transform) + StartAngleOffset) % m_PinsAngle;
        float targetAngle = Start.StickerAngle;
        if (inDiapason(pawlAngle, Start.WheelAngle, m_ActiveDelta))
        {
            float petc = (pawlAngle - Start.WheelAngle)/m_ActiveDelta; // % execution time complete
            // Sine easing: halfway through the range (0.5) gives about 0.707 of the sticker swing.
            petc = Mathf.Sin(petc*Mathf.PI*0.5f);
            targetAngle += petc* m_StickerDelta;
        }

        float stickerAngle = getRotation(transform);
        if (Mathf.Abs(targetAngle - stickerAngle) < 0.01f)
        {
            return;
        }
        // Moves 30% of the remaining angle each frame, taking the short way round.
        float newAngle = Mathf.LerpAngle(stickerAngle, targetAngle, TWEEN_SPEED);

        transform.localRotation = Quaternion.Euler(0f, 0f, newAngle);
    }

    private float getRotation(Transform t)
    {
        return t.localRotation.eulerAngles.z;
    }

    private bool inDiapason(float p, float start, float delta)
    {
        if (delta < 0)
        {
            return ((p <= start) && (p >= (start + delta)));
        }

        return ((p >= start) && (p <= (start + delta)));
    }
}
