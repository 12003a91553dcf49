/*
 * Checks that an employee-add request has a name, then builds the request through the base class
 * and ends in one of three ways: batch storage, a call to A, or a full request passed to Pm. The
 * value checked by eV.Kc on "writetofile" picks between the first two and the last.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Security.Principal;
using System.Transactions;
using System.Data.Common;
using nsoftware.async;
using NSF = rqo230M;
using evdefen.util;
using qYZmc;

namespace rqo230M {
using nUu;
using iSOl;
using fBa;
using Xnu;
using RcxW;
using eII;
using kpg;
using KFS;
using NUG;

	// employee service implementation for add command
	internal class gPH : gPX, dR {

		// employee add implementation
		public void sr(mdY tb) {
			gNl vh = new gNl(tb);
			try {
				AddEmployee
				(tb, vh);
			} catch (System.Exception ex) {
				// Any failure in the add path reaches callers wrapped in QH.
				throw new QH(ex);
			}
		}

		public string kW() {
			string attributeName = "";
			return attributeName;
		}

		// employee add implementation
		private void AddEmployee(mdY tb, gNl vh) {

			// With no name, this fails with code "500" before anything is built.
			if (eV.Kc(tb.yO("name"))) {
				throw gHd.b("500", "Employee name is missing.", new object[0]);
			}

			this.e(tb, vh);
			if (eV.wo(tb.yO("isBatchRequest"), "true")) {
				vh.Lp(1);
			}			
			C(tb, "EmployeeAdd", (string)null);
			if (eV.Kc(tb.yO("writetofile"))) {
				try {
					try {
						U(tb, vh);
					} catch (System.Exception ex) {
						throw new QH(ex);
					}
				} finally {
					// Because this sits in finally, C still receives vh.rz() when U throws.
					C(tb, (string)null, vh.rz());
				}
				this.P(tb, "EmployeeAdd", null);
				base.S(tb, vh);
				if (eV.wo(tb.yO("isBatchRequest"), "true")) {
					string requestString = vh.rz();
                    // ggK.F gets the index of "<EmployeeAddRq>" and the index of "</QBXMLMsgsRq>".
                    // Its result is stored as the batch aggregate instead of calling A.
                    requestString = ggK.F(requestString, requestString.IndexOf("<EmployeeAddRq>"), requestString.IndexOf("</QBXMLMsgsRq>"));
					tb.Op("QBBatchRequestAggregate", requestString);
					tb.Lh();
				} else
				{
	                this.A(tb, vh);
                }
			} else
			{
				// This branch sets Lp(1) whether or not the request is a batch.
				vh.LG("FullRequest=True");
				vh.Lp(1);
				U(tb, vh);
				this.Pm(tb, vh.rz());
			}
		}

		protected internal override int JE() {
			int attrCount = 0;
			return attrCount;
		}
	}
}
