/*
 * Holds a list of named entries, each with string x and y values and an active flag.
 */
using System.Collections.Generic;

public class AvatarAssetData
{
	public class Datum
	{
		public string name { get; set; }
		public string x { get; set; }
		public string y { get; set; }
		public bool active { get; set; }
	}

	public List<Datum> data { get; set; }
}
