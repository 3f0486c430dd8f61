/*
 * Supplies the four respiratory icon names, diaphragm, two lung lobes and weasand, that the base
 * find-same game works with.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace RespiratorySystem
{
    public class FindSame : FindSameBase
    {
		protected override List<string> GetIconNames()
		{
			List<string> iconNames = new List<string>();

			iconNames.Add("diaphragm");
			iconNames.Add("lunglobe1");
			iconNames.Add("lunglobe2");
			iconNames.Add("weasand");

			return iconNames;
		}
	}
}
