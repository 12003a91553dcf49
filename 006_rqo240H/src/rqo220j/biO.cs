/*
 * Executes an INSERT. sw stores the context in dng, reads setup and calls h, which picks an add or
 * update request name from the object type in L. A plain statement goes once through ExecuteInsert
 * and Send. When o.MR().D() is present, its command runs on resultTable and each returned row
 * becomes an insert: line-item rows fill numbered fields, and other rows become single INSERT
 * statements passed to ExecuteInsert. Queued batch aggregates are sent by SendBatch whenever
 * batchsize is reached and again at the end, and per-row outcomes collect in batchResults for
 * Ub.g.
 */
using System;

namespace rqo220j
{
	/*
	 * This class provides methods for executing INSERT statements.
	 */
	internal class biO : bik, mt, gN
	{
		/*
		 * Request: Begin response chain.
		 */
		public virtual void sw(tfx b)
		{
			dng = b;
			S(b);
			Q(b);
			n(b);
			try
			{
				this.h(b);
			}
			catch (Rq e)
			{
				bik.D(e);
			}
		}

		/*
		 * Request: Add a new record to a QuickBooks list or transaction type.
		 */
		public void h(tfx b)
		{
			string text = "";
			bool flag = false;
			int num = 1;
			Um resultTable = null;
			bWt builder = this.y(b);
			builder.m("selectindividualcolumns");
			if (this.L.Equals("KnownList") || this.L.Equals("KnownTransaction"))
			{
				text = "qbAdd" + this.p;
			}
			else if (this.L.Equals("List") || this.L.Equals("Transaction") || this.L.Equals("OtherCollection"))
			{
				text = "qbAdd";
				builder.V(true);
				// When the iJ.QV check on listtype fails, its value becomes objecttype. Otherwise
				// List gives List, and Transaction or OtherCollection give Txn.
				if (!iJ.QV(x.ds("listtype")))
				{
					x.os("objecttype", x.ds("listtype"));
				}
				else
				{
					if (this.L.Equals("List"))
					{
						x.os("objecttype", "List");
					}
					else
					{
						x.os("objecttype", "Txn");
					}
				}
				x.os("objectname", this.p);
			}
			else if (this.L.Equals("LineItem"))
			{
				text = "qbAdd" + this.p;
				string text2 = bik.W(this.p);
				// A LineItem insert turns into an update of an existing parent when Ub.TM yields a
				// value for the parent id column, bik.W(p) plus id.
				string text3 = Ub.TM(o.W().vb(), text2 + "id");
				if (!iJ.QV(text3))
				{
					text = "qbUpdate" + this.p;
					x.os("id", text3);
				}
			}
			bool flag2 = iJ.QV(text);
			if (flag2)
			{
				string paramValue = "500";
				string paramValue2 = "Unknown {0}. Please set one of the following: {1}.";
				object[] messageObjs = new object[]
				{
					"ObjectType",
					"KnownList, KnownTransaction, LineItem, List, or Transaction."
				};
				throw bOq.B(paramValue, paramValue2, messageObjs);
			}
			this.k.Clear();
			flag2 = (o.MR() != null && o.MR().D() != null);
			if (flag2)
			{
				flag = true;
				int num2 = iJ.Qu(dnh.YP("batchsize"), 0);
				// Batch size comes from the batchsize setting. A value of 0 or anything above 500
				// is set to 500, so 800 becomes 500 while 200 stays 200.
				flag2 = (num2 == 0 || num2 > 500);
				if (flag2)
				{
					num2 = 500;
				}
				resultTable = dnh.Tj();
				string command = o.MR().D().vM().J();
				UU rows = null;
				try
				{
					rows = resultTable.i(new LOO(command));
				}
				catch (System.Exception ex)
				{
					throw new dP(thk.Q(ex));
				}
				flag2 = (rows == null || rows.qN() <= 0);
				if (!flag2)
				{
					tgd seen = new tgd();
					Us columns = new Us(rows, o.MR().D().vb(), o.MR().vb(), o.MR().vM(), (qL)dnh);
					while (rows.qs())
					{
						tmA item = dng.If();
						iJ.Qb(x, item, false);
						flag2 = iJ.QT(this.p, "LineItem");
						if (flag2)
						{
							string text4 = bik.h(u);
							for (int i = 0; i < columns.l.Length; i++)
							{
								LPe column = columns.w[i];
								string text5 = column.c();
								string paramValue3 = rows.sa(i);
								// Non-array columns must carry one value across all rows: the
								// first value is kept in seen, and a different later value throws.
								// Array columns get a row suffix, so a column Desc in row 2 is
								// stored as Desc#2.
								bool flag3 = iJ.QW(column.ar("other:isArray"), false);
								if (!flag3)
								{
									flag2 = seen.ContainsKey(text5);
									if (flag2)
									{
										flag2 = !object.Equals(seen.y(text5), paramValue3);
										if (flag2)
										{
											string zj = "500";
											string en = "Multiple values found for the {0} column. Please specify only a single value.";
											object[] messageObjs = new object[]
											{
												text5
											};
											throw bOq.B(zj, en, messageObjs);
										}
									}
									else
									{
										item.os(text5, paramValue3);
										seen.X(text5, paramValue3);
									}
								}
								else
								{
									item.os(string.Concat(text5, "#", num), paramValue3);
								}
							}
							// Each row also gets an ADD marker under bik.h(u) with its row number,
							// and num ends one past the number of rows.
							item.os(string.Concat(text4, "#", num++), "ADD");
						}
						else
						{
							// When the queue already holds num2 aggregates, it is sent before this
							// row adds more.
							flag2 = (this.batchRequests.vI() == num2);
							if (flag2)
							{
								this.SendBatch();
							}
							tgV columnList = new tgV();
							tgV valueList = new tgV();
							int num3 = 0;
							while (num3 < columns.l.Length)
							{
								LPe column = columns.w[num3];
								// The loop appends ', ' after every column and every value,
								// including the last. Each value is wrapped in single quotes after
								// iJ.QD is applied with the quote and doubled-quote arguments.
								columnList.df(column.c()).df(", ");
								valueList.df("'").df(iJ.QD(rows.sa(num3), "'", "''")).df("'").df(", ");
								num3++;
							}
							flag2 = (columnList.X() > 1);
							if (flag2)
							{
								columnList.W(columnList.X() - 2);
							}
							flag2 = (valueList.X() > 1);
							if (flag2)
							{
								valueList.W(valueList.X() - 2);
							}
							string paramValue4 = "INSERT INTO " + o.MR().vM().J() + " (" + columnList.ToString() + ") VALUES (" + valueList.ToString() + ")";
							LOt statement = LOt.F(paramValue4);
							item.os("isParentBulk", "true");
							try
							{
								this.ExecuteInsert(flag, builder, statement.MR(), text, resultTable, item);
							}
							catch (Rq ex2)
							{
								// A failing row does not stop the loop; its error is recorded in
								// batchResults together with the values that were tried.
								tmA error = Lcq.h();
								error.os("Success", "false");
								error.os("ErrorStatusCode", "500");
								error.os("ErrorMessage", iJ.xF(ex2));
								error.os("ErrorDescription", "Insert Values: " + valueList.ToString());
								this.batchResults.Add(error);
							}
						}
					}
					flag2 = (this.batchRequests.vI() > 0);
					if (flag2)
					{
						this.SendBatch();
					}
					flag2 = (this.batchResults.y() > 0);
					if (flag2)
					{
						Ub.g((LPe[])null, resultTable, this.batchResults);
					}
					flag2 = iJ.QT(this.p, "LineItem");
					if (flag2)
					{
						// When the rows supplied the parent id column, the request switches to an
						// update of that parent. Send gets num as the expected count, so three
						// rows give num 4 and three result rows.
						flag2 = seen.Contains(this.p.ToLower() + "id");
						if (flag2)
						{
							text = "qbUpdate" + this.p;
							x.os("id", (string)seen.y(this.p.ToLower() + "id"));
						}
						this.Send(flag, text, num, resultTable, x);
					}
				}
			}
			else
			{
				this.ExecuteInsert(flag, builder, o.MR(), text, resultTable, x);
			}
		}

		/*
		 * Helper method to generate and execute the INSERT statement.
		 */
		private void ExecuteInsert(bool batch, bWt builder, Lkt lkt, string requestName, Um resultTable, tmA input)
		{
			builder.dnw = dnh;
			bool flag = batch;
			if (flag)
			{
				// In batch mode the property, propertyvalue and propertytype entries are removed
				// before builder.R fills the input.
				input.@do("property");
				input.@do("propertyvalue");
				input.@do("propertytype");
			}
			builder.R(lkt, input);
			flag = iJ.b(requestName, "qbUpdate", false);
			if (flag)
			{
				this.X(input, "ADD");
				input.os("includeretelements", builder.c());
			}
			t = builder.yb();
			// When the input marks SupportsBatch, the request goes the non-batch way with
			// isBatchRequest set. qP then queues any QBBatchRequestAggregate it returns for
			// SendBatch instead of adding it to k.
			flag = (batch && iJ.QW(input.ds("SupportsBatch"), false));
			if (flag)
			{
				batch = false;
				input.os("isBatchRequest", "true");
			}
			this.Send(batch, requestName, 2, resultTable, input);
		}

		/*
		 * Helper method to send request to QB and calculate the results.
		 */
		private void Send(bool batch, string requestName, int expectedRowCount, Um resultTable, tmA input)
		{
			// The batch branch catches any failure and turns it into rows written to
			// LastResultInfo. It writes one row for each number from 1 up to expectedRowCount
			// minus 1, so ExecuteInsert's 2 gives exactly one row.
			bool flag = batch;
			if (flag)
			{
				bool success = true;
				string errorMessage = "";
				string errorCode = "";
				try
				{
					dng.Yx(bik.dni.X(requestName), input, this);
				}
				catch (System.Exception ex)
				{
					errorMessage = thk.Q(ex);
					errorCode = string.Concat(thk.h(ex));
					success = false;
				}
				tgd columnIndex = new tgd();
				int index = 0;
				columnIndex.X("Id", index++);
				columnIndex.X("Success", index++);
				columnIndex.X("ErrorStatusCode", index++);
				columnIndex.X("ErrorMessage", index++);
				columnIndex.X("ErrorDescription", index++);
				columnIndex.X("AffectedRows", index++);
				int num = 1;
				while (num < expectedRowCount)
				{
					string text = "";
					// An id is taken from k only when k holds fewer entries than expectedRowCount
					// and at least num of them.
					if (this.k.c() < expectedRowCount && num <= this.k.c())
					{
						text = ((tVW)this.k.S(num - 1)).u("id");
					}
					tmA info = dng.If();
					info.dv(true);
					tAh values = new tAh();
					values.Add(iJ.QL(text, ""));
					values.Add(success ? "true" : "false");
					values.Add(errorCode);
					values.Add(errorMessage);
					values.Add("");
					values.Add(success ? "1" : "0");
					info.dE(columnIndex);
					info.dk(values);
					try
					{
						resultTable.u("LastResultInfo", info);
					}
					catch (System.Exception ex)
					{
						throw new Rq("", thk.Q(ex));
					}
					num++;
				}
			}
			else
			{
				dng.Yx(bik.dni.X(requestName), input, this);
				flag = !iJ.QV(u);
				if (flag)
				{
					u = u.ToLower();
				}
				A(1);
				// The next step depends on L and, for list and transaction types, on whether t.c()
				// is at least 1.
				flag = (this.L.Equals("List") || this.L.Equals("Transaction") || this.L.Equals("KnownList") || this.L.Equals("KnownTransaction"));
				if (flag)
				{
					flag = (t.c() >= 1);
					if (flag)
					{
						this.y();
					}
					else
					{
						this.c();
					}
				}
				else
				{
					flag = this.L.Equals("LineItem");
					if (flag)
					{
						this.e(u, true);
					}
					else
					{
						flag = this.L.Equals("OtherCollection");
						if (flag)
						{
							this.g(u);
						}
					}
				}
			}
		}

		/*
		 * Response: Return no request text.
		 */
		public string qf()
		{
			string text = "";
			return text;
		}

		/*
		 * Response: Process the results of the INSERT statement.
		 */
		public void qP(tmA response)
		{
			// While SendBatch runs, collectingRaw routes every response into rawResponse instead
			// of into the queue or k.
			bool flag = this.collectingRaw;
			if (flag)
			{
				this.rawResponse.df(response.ds("RawXMLResponse"));
			}
			else
			{
				flag = !iJ.QV(response.ds("QBBatchRequestAggregate"));
				if (flag)
				{
					this.batchRequests.Add(response.ds("QBBatchRequestAggregate"));
				}
				else
				{
					tVW value = ((tmg)(object)response).Q();
					this.k.Add(value);
				}
			}
		}

		/*
		 * Helper method to process a batch of queued INSERT statements.
		 */
		private void SendBatch()
		{
			this.collectingRaw = true;
			tmA request = Lcq.h();
			iJ.Qb(dng.Iw(), request, false);
			biJ.Q(dng, request);
			request.os("qbxmlversion", x.ds(""));
			request.os("OutputRawResponse", "true");
			request.os("isBatchRequest", "true");
			// The queued aggregates are placed in one envelope whose onError is continueOnError.
			tgV xml = new tgV(iJ.vK("<?xml version=\"1.0\" ?>\r\n<?qbxml version=\"{0}\"?>\r\n<QBXML><QBXMLMsgsRq onError=\"continueOnError\">", x.ds("")));
			tgW<string> requests = this.batchRequests.K();
			try
			{
				while (requests.MoveNext())
				{
					xml.df(requests.Current);
				}
			}
			finally
			{
				if (requests != null)
				{
					((IDisposable)requests).Dispose();
				}
			}
			xml.df("</QBXMLMsgsRq></QBXML>");
			request.os("RawXML", xml.ToString());
			dng.Yx(new bJb(), request, this);
			Nd nd = new Nd(dng);
			nd.V(false);
			// One result is built per element under /QBXML/QBXMLMsgsRs. Error severity gives a
			// failure with its status code and message; anything else gives a success whose Id is
			// read from the field named by batchIdcolumn.
			nd.h(this.rawResponse.ToString(), "/QBXML/QBXMLMsgsRs/*");
			bool flag = nd.K() > 0;
			if (flag)
			{
				tgW<tmA> responses = nd.S().K();
				try
				{
					while (responses.MoveNext())
					{
						tmA response = responses.Current;
						tmA result = Lcq.h();
						flag = iJ.QT(response.ds("_@statusseverity"), "error");
						if (flag)
						{
							result.os("Success", "false");
							result.os("ErrorStatusCode", response.ds("_@statuscode"));
							result.os("ErrorMessage", response.ds("_@statusmessage"));
						}
						else
						{
							result.os("Id", response.ds(x.ds("batchIdcolumn")));
							result.os("Success", "true");
						}
						this.batchResults.Add(result);
					}
				}
				finally
				{
					if (responses != null)
					{
						((IDisposable)responses).Dispose();
					}
				}
			}
			// The queue, raw buffer and flag are reset so the next batch starts fresh.
			this.batchRequests = new LYe<string>();
			this.rawResponse = new tgV();
			this.collectingRaw = false;
		}

		/// <summary>
		/// Aggregates queued by qP that wait for SendBatch.
		/// </summary>
		private LYe<string> batchRequests = new LYe<string>();
		private bool collectingRaw = false;
		/// <summary>
		/// Outcome of every row across all batches, later handed to Ub.g.
		/// </summary>
		private tAZ<tmA> batchResults = new tAZ<tmA>();
		private tgV rawResponse = new tgV();
	}
}
