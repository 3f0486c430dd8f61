/*
 * Supplies FindSameBase with the three icon names this namespace uses: brain, nerve and
 * spinalcord.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NervousSystem
{
    public class FindSame : FindSameBase
    {
        protected override List<string> GetIconNames()
        {
            return new List<string> { "brain", "nerve", "spinalcord" };
        }
    }
}
