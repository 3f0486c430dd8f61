/*
 * Overrides GetFoodNames so that FoodUIBase gets a new array of seven food names on every call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EndocrineSystem;

namespace EndocrineSystem
{
    public class FoodUI : FoodUIBase
    {
        protected override string[] GetFoodNames()
        {
            return new string[] { "CoconutOil", "nuts", "berries", "avocado", "spinach", "apple", "carrot" };
        } 
    }
}
