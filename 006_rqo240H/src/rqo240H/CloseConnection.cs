using System.Data.Common;
using System.Resources;
using System.Dynamic;
using System.Runtime;

namespace rqo240H
{
  internal class CloseConnection:OperationBase,Operation
  {
		public void Run(OperationContext request)
		{
			string guid = request.GetInput("connectionguid");
			// The lookup runs only after ContainsKey succeeds; a guid rejected by TextHelper.IsEmpty is skipped
			// silently.
			bool skip = TextHelper.IsEmpty(guid) || !OperationBase.queriesById.ContainsKey(guid);
			if (!skip)
			{
				QbxmlQueryWrapper connection = (QbxmlQueryWrapper)OperationBase.queriesById.Get(guid);
				CloseQuery(request, connection, guid);
			}
		}

		public string mj()
		{
			string result = "";
			return result;
		}
	}
}
