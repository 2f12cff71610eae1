/*
 * Plain holder for a header's version, platform and hint-warning flag.
 */
using System;

namespace famiROM
{
	public class iNESHeaderReport
	{
		public String Version { get; set; }
		public String Platform { get; set; }
		public bool PC10HintWarn { get; set; }
	}
}
