/*
 * Builds an XML add request for an item from a property bag, then either keeps a trimmed copy for
 * batching, hands it to b, or passes the full request to Pm. sr creates one gHm generator and
 * passes it to Create, so every step writes into the same XML. Create checks the name, then runs
 * inherited steps (g, C, l, P, R, b, Pm) in a fixed order and branches on whether the
 * "writetofile" property passes eV.Kc. Any exception escaping Create is wrapped in QH, even one
 * that is already a QH.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Security;
using System.Security.Principal;
using System.Runtime;
using System.Transactions;
using System.Net.NetworkInformation;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Drawing.Printing;
using System.ComponentModel.Design;
using System.Management;
using System.Xml.XPath;
using evdefen;
using evdefen.util;
using evdefen.halo;
using evdefen.halo.IntelliSense;
using evdefen.driverFD;
using evdefen.api.providers;
using evdefen.driverFD.UpdateGeneration;
using evdefen.driverFD.Query;
using evdefen.ado;
using evdefen.dataextension;
using evdefen.odbc;
using evdefen.odbc.types;
using evdefen.design;
using evdefen.security;
using evdefen.dataprovider;
using evdefen.dataprovider.dataextension;
using evdefen.odbc.qt;
using evdefen.localsystem;

namespace rqo230M{
	class gAg : gAm, dR{
		#region Public Methods
		/// <summary>
		/// Wraps every failure from Create, including the code 500 rejection, in a new QH.
		/// </summary>
		public void sr(mdY oDataProcessingProperties){
			gHm oXmlGenerator = new gHm(oDataProcessingProperties);
			try{
				Create(oDataProcessingProperties, oXmlGenerator);
			}catch(Exception oEx){
				throw new QH(oEx);
			}
		}
		/// <summary>
		/// Always returns an empty string.
		/// </summary>
		public string kW(){
			string strForeignKeySchema = "";
			return strForeignKeySchema;
		}
		private void Create(mdY oDataProcessingProperties, gHm oXmlGenerator){
			// The check runs before g or any other step touches the generator, so a rejected
			// request leaves nothing written.
			if (eV.Kc(oDataProcessingProperties.yO("name")))
				throw gHd.b("500", "Item name is missing.");

			g(oDataProcessingProperties, oXmlGenerator);
			// Lp(1) is set only when eV.wo matches the batch flag against "true". The full-request
			// branch below sets it anyway.
			if (eV.wo(oDataProcessingProperties.yO("isBatchRequest"), "true")){
				oXmlGenerator.Lp(1);
			}

			// C is called twice: here with the "ItemAdd" label and no text, and later in the
			// finally block with the generator's text and no label.
			C(oDataProcessingProperties, "ItemAdd", null);
			if(eV.Kc(oDataProcessingProperties.yO("writetofile"))){
				try{
					l(oDataProcessingProperties, oXmlGenerator);
				}
				catch (Exception oEx){
					throw new QH(oEx);
				}
				finally{
					// Being in finally, C still receives whatever text l produced even when l
					// throws; the QH from the catch then propagates, and P, R and the batch
					// trimming are skipped.
					C(oDataProcessingProperties, null, oXmlGenerator.rz());
				}
				P(oDataProcessingProperties, "ItemAdd", null);
				R(oDataProcessingProperties, oXmlGenerator);

				// Remove unnecessary Qbxml tags
				if (eV.wo(oDataProcessingProperties.yO("isBatchRequest"), "true")){
					// The batch path keeps only the span from the type's opening add tag up to the
					// closing "</QBXMLMsgsRq>" tag, as located by IndexOf. For example, type
					// "Inventory" starts the span at "<ItemInventoryAddRq>". A missing tag gives
					// -1 as that index to ggK.F.
					string newSQLProcessingContextText = oXmlGenerator.rz();
					if(eV.wo(oDataProcessingProperties.yO("type"), "Group")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemGroupAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "Inventory")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemInventoryAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "InventoryAssembly")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemInventoryAssemblyAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "NonInventory")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemNonInventoryAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "OtherCharge")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemOtherChargeAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "SubTotal")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemSubtotalAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "Payment")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemPaymentAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "SalesTax")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemSalesTaxAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "SalesTaxGroup")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemSalesTaxGroupAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "Discount")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemDiscountAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "FixedAsset")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemFixedAssetAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else if(eV.wo(oDataProcessingProperties.yO("type"), "Receipt")){
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemReceiptAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}else{
						// Any type not matched above, including an empty one, falls back to the
						// service item tag.
						newSQLProcessingContextText = ggK.F(newSQLProcessingContextText, newSQLProcessingContextText.IndexOf("<ItemServiceAddRq>"), newSQLProcessingContextText.IndexOf("</QBXMLMsgsRq>"));
					}
				    // The trimmed text is stored under "QBBatchRequestAggregate" before Lh runs,
				    // so Lh sees the new value.
				    oDataProcessingProperties.Op("QBBatchRequestAggregate", newSQLProcessingContextText);
					oDataProcessingProperties.Lh();
				}
				else{
					// Without the batch flag, the untrimmed request goes to b.
					b(oDataProcessingProperties, oXmlGenerator);
				}
			}
			else{
				// The full-request branch skips the C, P and R calls, so those steps run only when
				// "writetofile" passes eV.Kc.
				oXmlGenerator.LG("FullRequest=True");
				oXmlGenerator.Lp(1);
				l(oDataProcessingProperties, oXmlGenerator);
				Pm(oDataProcessingProperties, oXmlGenerator.rz());
			}
		}

		#endregion
		
		#region Overridden Methods
		/// <summary>
		/// Always returns 0.
		/// </summary>
		protected internal override int JE(){
			int record = 0;
			return record;
		}
		#endregion
	}
}
