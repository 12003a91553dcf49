/*
 * Line-entry wrapper usable as a command helper; the context constructor passes the context and
 * this helper to NCommandHelperBinder.Bind.
 */
namespace EvdeFen.ODBCm.quickbooks {
	internal class NLineEntryListCommandHelper : NLineEntryListWrapper, INCommandHelper {
		#region 'Constructors
		public NLineEntryListCommandHelper() {
		}
		public NLineEntryListCommandHelper(NCommandContext context) {
			NCommandHelperBinder.Bind(context, this);
		}
		#endregion
	}
}
