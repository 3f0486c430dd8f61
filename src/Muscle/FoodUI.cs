/*
 * Supplies the base food UI with this level's seven food names.
 */
using UnityEngine;

namespace Muscle
{
    public class FoodUI : FoodUIBase
    {


        protected override string[] GetFoodNames()
        {
            return new string[] { "steak", "egg", "cheese", "chicken", "beans", "bread", "spinach" };
        }


    }



}
