/*
 * Hands the base class seven immune organ icon names, building a new list on every call.
 */
using System.Collections.Generic;

namespace ImmuneSystem {
	public class FindSame : FindSameBase {
		protected override List<string> GetIconNames() {
			List<string> iconNames = new List<string>();
			iconNames.Add("bonemarrow");
			iconNames.Add("epityphlon");
			iconNames.Add("lymph");
			iconNames.Add("palatinetonsil");
			iconNames.Add("spleen");
			iconNames.Add("thymus");
			iconNames.Add("lymphaticvessels");
			return iconNames;
		}
	}
}
