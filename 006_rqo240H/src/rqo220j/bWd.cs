/*
 * Rewrites one statement into several DELETE statements. Yx returns null when e().K() equals
 * Lsi.f399f and otherwise defers to Q. For kind gsg43 with a non-null vf, Q passes vf, an empty
 * list and the name "Id" to Ub.O. It then builds one DELETE FROM the table per list entry.
 * Otherwise the result stays null.
 */
using System;
using rm_l3ash.Tx1a.n833nf;
using rm_l3ash.ghnkq.n833nf;

namespace rqo220j
{
	internal class bWd : LLx
	{
		public bWd()
		{
		}

		public LAN[] Yx(Oh context, LAN statement)
		{
			LAN[] result = null;
			if (!(statement.e().K() == Lsi.f399f))
			{
				result = Q(statement);
			}
			return result;
		}

		private LAN[] Q(LAN statement)
		{
			LAN[] result = null;
			LOt parsed = statement.e();
			Lsi kind = parsed.K();
			if (kind == Lsi.gsg43)
			{
				string tableName = parsed.W().J();
				LJV criteria = statement.e().MW();
				if (criteria.vf() != null)
				{
					LYe<string> ids = new LYe<string>();

					Ub.O(criteria.vf(), ids, new string[] { "Id" });

					if (ids.vI() > 0)
					{
						result = new LAN[ids.vI()];
						for (int index = 0; index < ids.vI(); index++)
						{
							// Single quotes in each entry are doubled and a null entry becomes
							// empty; for example, a'b gives WHERE Id='a''b'.
							result[index] = new LAN(LOt.F(("DELETE FROM " + tableName + " WHERE Id='" + (ids.ov(index) ?? "").Replace("'", "''") + "'")), 1);
						}
					}
				}
			}
			return result;
		}
	}

}
