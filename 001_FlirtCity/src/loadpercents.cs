/*
 * Moves this object along the slider's foreground bar and shows the slider value as a whole
 * percent whenever it changes.
 */
using UnityEngine;

public class LoadPercents : MonoBehaviour
{
	public UISlider slider;
	public UILabel percentLabel;
	
	private float m_StartPos;
	private float m_EndPos;
	private Transform m_CachedTrans;
	
	private void Awake()
	{
		if (slider == null) return;
		
		Vector3[] wc = slider.foregroundWidget.worldCorners;
		m_CachedTrans = transform;
		// Corners 0 and 2 are the bar's bottom-left and top-right, converted into the parent's
		// space, so value 0 sits at the left edge and 1 at the right. For example, 0.456 shows
		// 46%.
		m_StartPos = m_CachedTrans.parent.InverseTransformPoint(wc[0]).x;
		m_EndPos = m_CachedTrans.parent.InverseTransformPoint(wc[2]).x;
		
        EventDelegate.Add(slider.onChange, onSliderChanged);
		onSliderChanged();
	}
	
	private void onSliderChanged()
	{
		m_CachedTrans.SetPosX(Mathf.Lerp(m_StartPos, m_EndPos, slider.value));
		
		int value = Mathf.RoundToInt(slider.value * 100);
		percentLabel.text = value + "%";
	}
}
