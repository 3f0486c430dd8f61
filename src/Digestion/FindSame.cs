/*
 * Supplies FindSameBase with this level's eight icon name strings, building a new list each time
 * GetIconNames is called.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Digestion
{
    public class FindSame : FindSameBase
    {
        protected override List<string> GetIconNames()
        {
            return new List<string>() { "anus", "gallbladder", "largeintestine", "liver",
                    "pancreas", "samallintestine", "stomach","esophagu"};
        }

    }

}
