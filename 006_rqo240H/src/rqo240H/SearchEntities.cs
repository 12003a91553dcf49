using System;

namespace rqo240H
{
	/// <summary>
	/// qbSearchEntities: the SELECT of a List or Transaction table with no ID (rqo220j/bWb calls it by this name with
	/// objecttype, objectname, querytype/specialquerytype and pagesize). Not in the tree; written from that caller and
	/// from its siblings GlG (search of deleted entities) and lPh (count): the SearchExecutorBase query (with the linked transactions
	/// when includelinkedtxns is true), one row a returned record (SearchExecutorBase.tv), the further pages of the iterator (OperationBase.cN).
	/// </summary>
	internal class SearchEntities : SearchExecutorBase, Operation
	{
		public void Run(OperationContext context)
		{
			QbxmlQueryWrapper component = new QbxmlQueryWrapper(context);
			try
			{
				component.Sk("WarningCodes=500");
				if (context.GetInput("qbxmlversion") != null)
				{
					component.SP(context.GetInput("qbxmlversion"));
				}
				component.h(true);
				if (TextHelper.ToBoolean(context.GetInput("includelinkedtxns"), false))
				{
					component.x(true);
				}
				SearchExecutorBase.SetSearchFilters(context, component);
				int pageSize = TextHelper.ToInt(context.GetInput("pagesize"), 0);
				if (pageSize > 0)
				{
					component.F(pageSize);
				}
				ce(context, component);
				LogQueryRequest(context, component);
				cB(context, component);
				LogResponse(context, context.GetInput("entityname") + "Query", null);
				do
				{
					for (int i = 0; i < component.K(); i++)
					{
						WriteRecord(context, component.K(i));
					}
					if (pageSize <= 0 || component.M() <= 0)
					{
						break;
					}
					cN(component, context);
				}
				while (true);
			}
			catch (Exception ex)
			{
				throw new OperationFailedException(TextHelper.ErrorMessage(ex));
			}
			finally
			{
				CloseQuery(context, component);
			}
		}

		public string mj()
		{
			return "";
		}
	}
}
