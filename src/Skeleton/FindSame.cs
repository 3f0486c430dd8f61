/*
 * Overrides GetIconNames to give FindSameBase these nine bone icon names as a new list.
 */
using System.Collections.Generic;
using DG.Tweening;

namespace Skeleton
{
	/*
	 * 选择同类骨骼
	 */
	public class FindSame : FindSameBase
	{
		protected override List<string> GetIconNames ()
		{
			return new List<string> (){ "fibula", "hipbones", "humerus", "radius", "rib", "skull", "spine", "thighbone", "tibia"};
		}
	}
}
