/*
 * Holds a guide view's optional message, a camera-update flag and a lazily created list of hole
 * entries (bounds, expand amount, offset). Merging from another instance appends its holes after
 * the base merge.
 */
using System.Collections.Generic;
using guidance;
using UnityEngine;

namespace tutorial
{
	public class CommandViewData : GuideViewData
	{
		public MessageData messageData;
		public bool hasMessage { get { return messageData != null; } }

		public class HoleData
		{
			public Bounds globalBounds;
			public float expand;
			public RectOffset offset;
		}

		public List<HoleData> holeData { get; private set; }
		public void AddHoleData(HoleData data)
		{
			if(holeData == null) holeData = new List<HoleData>();
			holeData.Add(data);
		}


		public bool updateCameras;

		public CommandViewData(){}

		public override void AddWidgetDataFrom(GuideViewData otherData)
		{
			base.AddWidgetDataFrom(otherData);

			CommandViewData cData = otherData as CommandViewData;
			if(cData.holeData == null)
			{
				return;
			}
			// The list is created only when the other side has holes, so merging two hole-free
			// instances leaves holeData null.
			if(holeData == null) holeData = new List<HoleData>();
			holeData.AddRange(cData.holeData);
		}
	}
}
