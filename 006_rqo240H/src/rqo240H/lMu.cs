using System.Data.Common;
using System.Resources;
using System.Dynamic;
using System.Runtime;

namespace rqo240H
{
  internal class lMu:lMG,ComponentWrapper
  {
		/// <summary>
		/// The base lMG() constructor runs first, so the component exists before OperationBase.ApplyConnectionSettings applies the
		/// settings.
		/// </summary>
		public lMu(OperationContext settings)
		{
			OperationBase.ApplyConnectionSettings(settings, this);
		}
	}
}
