/*
 * NListWrapper usable as a command helper; the context constructor hands the context and this
 * helper to NCommandHelperBinder.Bind.
 */
namespace EvdeFen.ODBCm.quickbooks {
	internal class NListCommandHelper : NListWrapper, INCommandHelper {
		#region 'Constructors
		public NListCommandHelper() {
		}
		public NListCommandHelper(NCommandContext context) {
			NCommandHelperBinder.Bind(context, this);
		}
		#endregion
	}
}
