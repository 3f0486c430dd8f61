/*
 * Gives the base food UI the seven respiratory-level food names it works with.
 */
using UnityEngine;

namespace RespiratorySystem
{
    public class FoodUI : FoodUIBase
    {
		protected override string[] GetFoodNames()
		{
			return new string[] { "salmon", "spinach", "banana", "blueberry", "blackberry-cranberry","apple","kiwifruit" };
		}
    }
}
