/*
 * Supplies FoodUIBase with the seven food names this namespace uses, from grapes to yoghurt.
 */
using UnityEngine;

namespace UrinarySystem
{
    public class FoodUI : FoodUIBase
    {
        #region 食物拼合游戏事件

        protected override string[] GetFoodNames()
        {
            return new string[] { "grapes", "cherry", "RedPeppers", "cranberry", "apple", "broccoli", "yoghurt" };
        }
    

        #endregion
    }
}
