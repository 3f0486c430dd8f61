/*
 * Gives the base food UI seven food names in fixed order.
 */
namespace ImmuneSystem {
	public class FoodUI : FoodUIBase {
		protected override string[] GetFoodNames () {
			return new string[] { "blueberry", "blackberry-cranberry", "ginger", "garlic", "yoghurt", "apple", "salmon" };
		}
	}
}
