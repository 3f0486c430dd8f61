/*
 * Supplies FoodUIBase with the seven food names this namespace uses, in the order returned.
 */
using UnityEngine;

namespace BloodCirculation
{
    public class FoodUI : FoodUIBase
    {
        #region 食物拼合游戏事件

        protected override string[] GetFoodNames()
        {
            return new string[] { "tomatoes", "blueberry", "blackberry-cranberry", "apple", "grapes", "cherry", "carrot" };
        }

        #endregion
    }
}
