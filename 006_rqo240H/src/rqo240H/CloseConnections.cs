using System.Data.Common;
using System.Resources;
using System.Dynamic;
using System.Runtime;

namespace rqo240H
{
  internal class CloseConnections:OperationBase,Operation
  {
		/// <summary>
		/// Every connectionguid value in the request is processed in turn; guids not registered in
		/// OperationBase.queriesById are skipped without error.
		/// </summary>
		public void Run(OperationContext request)
		{
			int count = request.InputCount("connectionguid");
			for (int index = 0; index < count; index++)
			{
				string guid = request.GetInputAt("connectionguid", index);
				bool unknown = !OperationBase.queriesById.ContainsKey(guid);
                if (!unknown)
				{
					QbxmlQueryWrapper connection = (QbxmlQueryWrapper)OperationBase.queriesById.Get(guid);
					CloseQuery(request, connection, guid);
				}
			}
		}

		public string mj()
		{
			string result = "";
			return result;
		}
		private static string commandName = "closeconnection";
	}
}
