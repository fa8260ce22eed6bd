/*
 * NGUI slot that holds one content object and reports on it. The content is reparented under the
 * slot at a given offset, and the enable checks depend on whether content is set. The widget is
 * taken in Awake, and the transform is cached on first use.
 */
using UnityEngine;

namespace Slots
{
	[RequireComponent (typeof(UIWidget))]
	public class BaseNGUISlot : MonoBehaviour, IBaseSlot
	{
		private BaseSlotContent mContent;
		private Transform mTransf;
		
		public UIWidget widget { get; protected set; }
		private Transform transf
		{
			get
			{
				if (mTransf == null)
				{
					mTransf = transform;
				}
				return mTransf;
			}
		}
		
		private void Awake()
		{
			widget = GetComponent<UIWidget>();
		}
		
		public UIWidget GetWidget()
		{
			return widget;
		}
		
		public bool IsDraggedNow(Transform dragObject)
		{
			if(mContent == null)
				return false;
			
			// True when the dragged object lies under the slot or its content; always false when
			// empty.
			return dragObject.IsChildOf(transf) || dragObject.IsChildOf(mContent.transform);
		}
		
		public bool isEnabled
		{
			get { return mContent != null; }
		}
		
		public bool isShouldBeEnabled
		{
			get { return mContent != null && mContent.isShouldBeEnabled; }
		}
		
		public void SetContent( BaseSlotContent a_content, float xOffset = 0, float yOffset = 0 )
		{
			mContent = a_content;
			
			Transform contentTransf = mContent.transform;
			// Reparents the content and places it at the offsets, keeping its own z.
			contentTransf.parent = transform;
			contentTransf.localPosition = new Vector3(xOffset, yOffset, contentTransf.localPosition.z);
		}


		public void UpdateContent()
		{
			if(mContent != null)
			{
				mContent.UpdateContent();
			}
		}
		
		public BaseSlotContent GetContent()
		{
			return mContent;
		}

		public void Clear()
		{
			// Drops only the reference; the content object stays parented under the slot.
			mContent = null;
		}
	}
}
