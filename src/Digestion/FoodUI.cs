/*
 * Gives FoodUIBase this level's seven food name strings, as a new array on each call.
 */
using UnityEngine;

namespace Digestion
{
  public class FoodUI : FoodUIBase
  {
      protected override string[] GetFoodNames()
       {
            return new string[]{ "yoghurt", "bread", "banana", "apple", "broccoli", "pickles2", "avocado" };  
       }

  }
}
