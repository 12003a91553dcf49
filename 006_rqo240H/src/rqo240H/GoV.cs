namespace rqo240H
{
	/// <summary>The BillableStatus names and their values (Billable 1, NotBillable 2, HasBeenBilled 3).</summary>
	internal static class GoV
	{
		/// <summary>The value of a BillableStatus name (ignoring case); 0 when empty or unknown.</summary>
		public static int Sn(string name)
		{
			if (TextHelper.EqualsIgnoreCase(name, "Billable"))
			{
				return 1;
			}
			if (TextHelper.EqualsIgnoreCase(name, "NotBillable"))
			{
				return 2;
			}
			if (TextHelper.EqualsIgnoreCase(name, "HasBeenBilled"))
			{
				return 3;
			}
			return 0;
		}

		/// <summary>The BillableStatus name of a value; empty for 0 or an unknown value.</summary>
		public static string SW(int value)
		{
			switch (value)
			{
				case 1:
					return "Billable";
				case 2:
					return "NotBillable";
				case 3:
					return "HasBeenBilled";
			}
			return "";
		}
	}
}
