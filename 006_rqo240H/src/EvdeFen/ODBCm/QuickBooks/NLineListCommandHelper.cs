/*
 * Line-list wrapper usable as a command helper; the context constructor passes the context and
 * this helper to NCommandHelperBinder.Bind.
 */
namespace EvdeFen.ODBCm.quickbooks {
	internal class NLineListCommandHelper : NLineListWrapper, INCommandHelper {
		#region 'Constructors
		public NLineListCommandHelper() {
		}
		public NLineListCommandHelper(NCommandContext context) {
			NCommandHelperBinder.Bind(context, this);
		}
		#endregion
	}
}
