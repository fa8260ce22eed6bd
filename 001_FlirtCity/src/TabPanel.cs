/*
 * Tab panel that marks the open tab with a cursor that slides, or jumps, to the chosen icon. The
 * icons sit under scrollPanel. When the cursor arrives, OnTweenFinish reports the new index
 * through the base class.
 */
using UnityEngine;

public class TabPanel : BaseTabPanel {
	public Transform scrollPanel;
	public TweenPosition cursorTweener;
	private Transform _cursorTranf;

	public override void Init (UIGrid iconsPrefab)
	{
		base.Init (iconsPrefab);
		_cursorTranf = cursorTweener.transform;
		cursorTweener.AddOnFinished(OnTweenFinish);
	}

	protected override void OnOpenTab(int a_iconIndex, bool a_immediate) {

		// The world-space gap is divided by the panel's world scale to turn it into local units;
		// for example, a 0.5 gap under a 0.01 scale moves the cursor 50 local units.
		float dY = GetIcon(a_iconIndex).position.y - _cursorTranf.position.y;
		dY /= scrollPanel.lossyScale.y;
		
		Vector3 cursorTranf = new Vector3(_cursorTranf.localPosition.x, 
		                                       _cursorTranf.localPosition.y + dY,
		                                       _cursorTranf.localPosition.z);

		if(a_immediate)
		{
			// The tween is disabled so it cannot overwrite the position set by hand. The finish
			// handler is called directly because no tween will fire it.
			cursorTweener.enabled = false;
			_cursorTranf.localPosition = cursorTranf;
			OnTweenFinish();
		}
		else 
		{
			cursorTweener.enabled = true;
			// The tween restarts from the cursor's current position, so a click during a slide
			// continues from where the cursor is.
			cursorTweener.SetStartToCurrentValue();
			
			cursorTweener.to = cursorTranf; 
				
			cursorTweener.ResetToBeginning();
			cursorTweener.PlayForward();
		}
	}

	void OnTweenFinish()
	{
		OnNewIndexCall(iconIndex);
	}

	protected override GameObject GetIconRoot()
	{
		return scrollPanel.gameObject;
	}
}
