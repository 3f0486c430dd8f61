/*
 * Supplies FindSameBase with the four icon names this namespace uses: bladder, kidney, ureter and
 * urethra.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UrinarySystem
{
    public class FindSame : FindSameBase
    {
        protected override List<string> GetIconNames()
        {
            return new List<string> { "bladder", "kidney", "ureter", "urethra" };
        }
    }
}
