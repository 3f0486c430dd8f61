/*
 * Overrides GetFoodNames to supply seven food names to FoodUIBase as a new array.
 */
using DG.Tweening;
using UnityEngine;

namespace Skeleton
{
	/*
	 * 喂恐龙做康复饮食
	 */
	public class FoodUI : FoodUIBase
	{
		protected override string[] GetFoodNames ()
		{
			return new string[]{ "egg", "steak", "cheese", "salmon", "beans", "bread", "yoghurt" };
		}
	}
}
