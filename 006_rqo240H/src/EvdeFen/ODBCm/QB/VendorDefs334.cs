using System;
using rqo240H;

namespace EvdeFen.ODBCm.QB
{
	/// <summary>
	/// The base of VendorDefs (written from its callers): the operation base OperationBase plus the three members VendorDefs
	/// calls that OperationBase has not. Its input/output descriptions, address and custom-field helpers are OperationBase's.
	/// </summary>
	internal class VendorDefs334 : OperationBase
	{
		/// <summary>No output columns are added after the vendor's own.</summary>
		protected internal static string Debug_PostOutputParams = "";

		/// <summary>The output of the object before the vendor's columns; with no handler there is nothing to write.</summary>
		protected internal void BuildVendorLeadOutput(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler, string response)
		{
		}

		/// <summary>Writes the custom field values kept on the handler to the vendor with the given id.</summary>
		protected internal void UpdateDataExt(OperationContext w, QBXMLMsgsRq qbxmlMsgHandler, string id)
		{
			foreach (string[] field in qbxmlMsgHandler.dataExt)
			{
				qbxmlMsgHandler.Sk("Id=" + id);
				qbxmlMsgHandler.WriteDataExt(field[0], field[1]);
			}
			qbxmlMsgHandler.dataExt.Clear();
		}
	}

	/// <summary>A value asked for is not there (thrown by no member in the tree; VendorDefs catches it).</summary>
	internal class ValueNotFoundException : Exception
	{
	}
}
