using System.Data.Common;
using System.Resources;
using System.Dynamic;
using System.Runtime;

namespace rqo240H
{
  internal class CompanyWrapper:CompanyWrapperBase,ComponentWrapper
  {
		public CompanyWrapper(OperationContext settings)
		{
			// The base CompanyWrapperBase() constructor runs first, so the component exists when OperationBase.ApplyConnectionSettings applies
			// the settings.
			OperationBase.ApplyConnectionSettings(settings, this);
		}

        internal static char[] cj;
	}
}
