/*
 * Supplies the base matching game with the seven muscle icon names used in this level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Muscle
{
    public class FindSame : FindSameBase
    {
        protected override List<string> GetIconNames()
        {
            return new List<string>() { "bicebrachii", "deltoid", "musculusgastrocnemius", "pectorales", "quadricepsfemoris", "rectusabdominis", "tricepsbrachii" };
        
        }
    }
}
