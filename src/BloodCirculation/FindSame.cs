/*
 * Supplies FindSameBase with the three icon names this namespace uses: artery, heart and vein2.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BloodCirculation
{
    public class FindSame : FindSameBase
    {
        protected override List<string> GetIconNames()
        {
            return new List<string> { "artery", "heart", "vein2" };
        }
    }
}
