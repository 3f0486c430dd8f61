/*
 * Supplies FoodUIBase with the seven food names this namespace uses, starting with salmon.
 */
using UnityEngine;

namespace NervousSystem
{
    public class FoodUI: FoodUIBase
    {
        #region 食物拼合游戏事件

        protected override string[] GetFoodNames()
        {
            return new string[] { "salmon", "apple", "tomatoes", "avocado", "spinach", "egg", "carrot" };
        }

        #endregion
    }
}
