/*
 * Result of a hit test on the sample map, made of a Type string, a splitter value and the region
 * that was hit.
 */
using System;

namespace BraraTia.SoundFoundation.Windows.Forms
{
	public class SampleMapCollisionResult
	{
		private string                                       _Type;
		private int                                          _VelocitySplitterValue;
		private IRegionInfo                                  _RegionInfo;

		public SampleMapCollisionResult()
		{
			// Type is the only member given a start value. VelocitySplitterValue starts at 0 and
			// RegionInfo at null.
			Type = "None";
		}

		public string								Type
		{
			get { return _Type; }
			set { _Type = value; }
		}
		public int									VelocitySplitterValue
		{
			get { return _VelocitySplitterValue; }
			set { _VelocitySplitterValue = value; }
		}
		public IRegionInfo							RegionInfo
		{
			get { return _RegionInfo; }
			set { _RegionInfo = value; }
		}
	}
}
