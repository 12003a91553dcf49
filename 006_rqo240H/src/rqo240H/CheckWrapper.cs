using System.Data.Common;
using System.Resources;
using System.Dynamic;
using System.Runtime;

namespace rqo240H
{
  internal class CheckWrapper:CheckWrapperBase,ComponentWrapper
  {
		/// <summary>
		/// The base CheckWrapperBase() constructor runs first, so the component exists before OperationBase.ApplyConnectionSettings applies the
		/// settings.
		/// </summary>
		public CheckWrapper(OperationContext settings)
		{
			OperationBase.ApplyConnectionSettings(settings, this);
		}
	}
}
