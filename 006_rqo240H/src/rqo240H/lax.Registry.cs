using System;
using System.Collections.Generic;

namespace rqo240H {
	internal partial class lax {
		/// <summary>The operations by the name a script or an executor calls them.</summary>
		internal static Registry dif = new Registry ();

		/// <summary>The operations by name: the qb… requests the executors send, the statement executors the .rsd scripts call and the procedures the .rsb scripts call.</summary>
		internal class Registry {
			private Dictionary<string, Func<MM>> operations = new Dictionary<string, Func<MM>> (StringComparer.OrdinalIgnoreCase);

			public Registry () {
			}

			/// <summary>A new instance of the named operation, or null.</summary>
			public MM e (string name) {
				Func<MM> create;
				return name != null && operations.TryGetValue (name, out create) ? create () : null;
			}
		}
	}
}
