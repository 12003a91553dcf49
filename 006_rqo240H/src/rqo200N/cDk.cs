/*
 * Handles an add-item request by building a query, running two steps on it and wrapping any
 * failure in Vy. A "name" value that uk.cR returns true for is rejected with a "500" error. The
 * "writetofile" value then selects one of two branches.
 */
using System;
using System.Runtime.CompilerServices;

namespace rqo200N
{
	internal class cDk : cDr, jV
	{
		public void qg(BGG request)
		{
			pic query = new pic();
			try
			{
				Fr(request, query);
				AddItem(request, query);
			}
			catch (Exception ex)
			{
				// Exceptions from both steps are wrapped here, including the missing-name error
				// raised in AddItem.
				throw new Vy(ex);
			}
		}

		public string Eg()
		{
			var value = string.Empty;
			return value;
		}

		private void AddItem(BGG request, pic query)
		{
			var value = !uk.cR(request.pJ("name"));
			if (!value)
			{
				// When this is thrown, none of the later steps run.
				throw cri.c("500", "Item name is missing.", new object[0]);
			}
			G(request, query);
			m(request, "ItemAdd", null);
			// If uk.cR returns true here, the else branch runs and sends the query on, tagged
			// "FullRequest=True".
			value = !uk.cR(request.pJ("writetofile"));
			if (!value)
			{
				try
				{
					query.gi();
					df(query);
				}
				catch (Exception ex)
				{
					throw new Vy(ex);
				}
				finally
				{
					// Because this is in finally, m still receives query.gx() when gi or df
					// throws.
					m(request, null, query.gx());
				}
				Y(request, "ItemAdd", null);
				V(request, query);
				P(request, query);
			}
			else
			{
				query.Ij("FullRequest=True");
				tg(request, query.gx());
			}
		}

		protected internal override int kZ()
		{
			var value = 0;
			return value;
		}
	}
}
