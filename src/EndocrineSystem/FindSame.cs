/*
 * Overrides GetIconNames so that FindSameBase gets a new list of six endocrine gland icon names on
 * every call.
 */
using System.Collections.Generic;
using UnityEngine;
using EndocrineSystem;

namespace EndocrineSystem
{
    public class FindSame : FindSameBase
    {
        protected override List<string> GetIconNames()
        {
            return new List<string>()
            {
                "AdrenalGland",
                "pancreas",
                "PituitaryGland",
                "testis",
                "ThymusGland",
                "ThyroidGland"
            };
        }

    }
}
