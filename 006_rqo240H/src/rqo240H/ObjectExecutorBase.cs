using System;

namespace rqo240H
{
	/// <summary>
	/// Generic executor that either sends caller-supplied qbXML or builds a request from property,
	/// propertyvalue and propertytype lists. Hg in the subclass selects add (0) or mod (1) naming.
	/// </summary>
	internal class ObjectExecutorBase : OperationBase
	{

		protected internal OperationContext command = null;

		protected internal new bool q = false;

		/// <summary>
		/// Returns true when a raw or batch request was run, and false when there was nothing to
		/// send, so the caller falls back to A (building the request).
		/// </summary>
		protected internal bool F(RawRequestWrapper qbResult)
		{
			qbResult.s(command.GetInput("objectname"));

			qbResult.A(command.GetInput("objecttype"));

			string rawResponce = command.GetInput("rawxml");
			string file = command.GetInput("file");
			string aggregateType = "Query";
			// A file is read only when rawxml is empty; streaming overrides both. Batch responses
			// accept every warning code.
			if ((TextHelper.IsEmpty(rawResponce) && !TextHelper.IsEmpty(file)) || q)
			{
				rawResponce = ReadRequest(command, file, q);
				aggregateType = "Batch";
				qbResult.Sk("WarningCodes=*");
			}
			if (rawResponce != null && !rawResponce.Equals(""))
			{
				LogRequest(command, qbResult.M() + "Query", rawResponce);
				ExecuteRequest(command, qbResult, rawResponce);
				G(command, qbResult, TextHelper.ToBoolean(command.GetInput("OutputRawResponse"), false), aggregateType);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Raw text is stored on the result only when T() is 0, before the request is submitted.
		/// </summary>
		protected internal void ExecuteRequest(OperationContext com, RawRequestWrapper qbResult, string rawResponce)
		{
			if (qbResult.T() == 0)
			{
				qbResult.p(rawResponce);
			}
			ExchangeSteps.AfterExchange(qbResult, com, rawResponce);
		}

		/// <summary>
		/// Each property name is split on "_" into a path of nested elements, and the value becomes
		/// the leaf. A name such as "Foo#2" keeps separate repeated elements named Foo. The
		/// property and value counts must match, but type entries may be fewer.
		/// </summary>
		protected internal void A(RawRequestWrapper qbResult)
		{
			int propCount = command.InputCount("property");
			int propValCount = command.InputCount("propertyvalue");
			int propTypeCount = command.InputCount("propertytype");
			//#region Validate that property count and propertyvalue count match
			if (propCount != propValCount)
			{
				throw CodedErrors.Create("500", "The count of property and propertyvalue doesn't match!");
			}
			//#endregion
			RequestNode xmlRoot = new RequestNode();
			xmlRoot.Add("Root");
			for (int i = 0; i < propCount; i++)
			{
				String currProp = command.GetInputAt("property", i);
				String currPropVal = TextHelper.XmlEscape(command.GetInputAt("propertyvalue", i));
				//#region PropertyType
				if (i < propTypeCount)
				{
					currPropVal = FormatPropertyValue(currProp, currPropVal, command.GetInputAt("propertytype", i));
				}
				//#endregion
				//#region Replace 'Ret" at the end of currProp with 'Add'/'Mod'
				if (EditMode() == 0)
				{
					//#region Add
					if (TextHelper.IsEmpty(currPropVal))
					{
						continue;
					}
					// PriceLevelPerItem segments drop the "Ret" before "#" rather than getting Add
					// or Mod, and use Add_ even when modifying.
					if (currProp.StartsWith("PriceLevelPerItem"))
					{
						currProp = currProp.Replace("Ret_", "Add_").Replace("Ret#", "#");
					}
					else
					{
						currProp = currProp.Replace("Ret_", "Add_").Replace("Ret#", "Add#");
					}
					if (currProp.EndsWith("Ret"))
					{
						currProp = currProp.Substring(0, currProp.Length - 3) + "Add";
					}
					//#endregion
				}
				else
				{
					if (EditMode() == 1)
					{
						//#region Mod
						if (currProp.StartsWith("PriceLevelPerItem"))
						{
							currProp = currProp.Replace("Ret_", "Add_").Replace("Ret#", "#");
						}
						else
						{
							currProp = currProp.Replace("Ret_", "Mod_").Replace("Ret#", "Mod#");
						}
						if (currProp.EndsWith("Ret"))
						{
							currProp = currProp.Substring(0, currProp.Length - 3) + "Mod";
						}
						//#endregion
					}
				}
				//#endregion
				string[] propParts = TextHelper.Split(currProp, "_");
				AddNode(xmlRoot, propParts, 0, currPropVal);

			}
			BuildXml(qbResult, xmlRoot, 0);

		}

		/// <summary>
		/// Normalizes a value by its declared type. Unknown types pass through unchanged. A date
		/// that cannot be parsed is left as it was, because the exception is swallowed.
		/// </summary>
		protected internal string FormatPropertyValue(string prop, string val, string proptype)
		{
			if (proptype.ToUpper().Equals("DATE"))
			{
				//already formatted as yyyy-MM-dd when non-empty with dashes at positions 4 and 7
				if (!TextHelper.IsEmpty(val) && !(val.Length == 10 && val.IndexOf('-') == 4 && val.LastIndexOf('-') == 7))
				{
					//#region Fix the date
					try
					{
						val = DateValue.Parse(val, false, true).Format("yyyy-MM-dd");
					}
					catch (Exception)
					{
					}
					//#endregion
				}
			}
			else
			{
				if (proptype.ToUpper().Equals("DOUBLE"))
				{
					val = OperationBase.TrimDecimals(val, 5);
				}
				else
				{
					if (proptype.ToUpper().Equals("BOOLEAN"))
					{
						if (TextHelper.ToBoolean(val, false))
						{
							val = "true";
						}
						else
						{
							val = "false";
						}
					}
					else
					{
						if (proptype.ToUpper().Equals("AGGREGATE"))
						{
							//#region QBline aggregates
							int dIdx = prop.IndexOf("#");
							if (dIdx > -1)
							{
								prop = prop.Substring(0, dIdx);
							}
							// An AGGREGATE value may arrive wrapped in its own element; only the
							// inner XML is kept. The Ret> to Add> or Mod> rewrite then renames the
							// nested child elements.
							int sIdx = val.IndexOf("<" + prop + ">");
							int eIdx = val.IndexOf("</" + prop + ">");
							if (sIdx > -1 && eIdx > -1)
							{
								val = val.Substring(sIdx + prop.Length + 2, eIdx - (sIdx + prop.Length + 2));
							}
							if (EditMode() == 0)
							{
								//#region Add
								val = val.Replace("Ret>", "Add>");
								//#endregion
							}
							else
							{
								if (EditMode() == 1)
								{
									//#region Mod
									val = val.Replace("Ret>", "Mod>");
									//#endregion
								}
							}
							//#endregion
						}
					}
				}
			}
			return val;

		}

		/// <summary>
		/// Renders the node tree. Depth 0 is the root, and each of its children becomes a separate
		/// request on qbResult, keyed by the child name without any "#" suffix. Depth 1 writes no
		/// tags of its own, so only depth 2 and deeper emit elements.
		/// </summary>
		private string BuildXml(RawRequestWrapper qbResult, RequestNode aNode, int depth)
		{
			TextAppender sb = new TextAppender();
			String currObjStr = (String)aNode.Get(0);
			int dIdx = currObjStr.IndexOf("#");
			if (dIdx > 0)
			{
				currObjStr = currObjStr.Substring(0, dIdx);
			}
			if (depth > 1)
			{
				sb.Append("<");
				sb.Append(currObjStr);
				sb.Append(">");
			}
			for (int i = 1; i < aNode.Size(); i++)
			{
				if (depth == 0)
				{
					// The buffer is reset for each top-level child so that each entry holds only
					// its own XML.
					sb = new TextAppender();
				}
				if (aNode.Get(i) is RequestNode)
				{
					sb.Append(BuildXml(qbResult, (RequestNode)aNode.Get(i), depth + 1));
				}
				else
				{
					sb.Append(aNode.Get(i));
				}
				if (depth == 0)
				{
					String qbResObjStr = (String)((RequestNode)aNode.Get(i)).Get(0);
					dIdx = qbResObjStr.IndexOf("#");
					if (dIdx > 0)
					{
						qbResObjStr = qbResObjStr.Substring(0, dIdx);
					}
					qbResult.p(qbResObjStr, sb.ToString());
				}
			}
			if (depth > 1)
			{
				sb.Append("</");
				sb.Append(currObjStr);
				sb.Append(">");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Inserts a value along the path parts[idx..]. An existing node with the same key is
		/// reused, so shared prefixes merge. A new "#"-suffixed key is placed after the last
		/// sibling with the same base, keeping repeated elements together.
		/// </summary>
		private void AddNode(RequestNode laNode, String[] parts, int idx, String value)
		{
			string key = parts[idx];
			RequestNode currNode;
			int currLevel = FindLastNode(laNode, key);
			if (currLevel > 0)
			{
				currNode = (RequestNode)laNode.Get(currLevel);
			}
			else
			{
				currNode = new RequestNode();
				currNode.Add(key);
				//#region Check if there is a '#' character in this key, then re-calc index
				int hashPos = key.IndexOf("#");
				if (hashPos > 0)
				{
					string keyBase = key.Substring(0, hashPos);
					// When no sibling exists this still yields 1. The "> 1" tests below then treat
					// that case as an append.
					currLevel = FindLastNode(laNode, keyBase + "#") + 1;
				}
				//#endregion
				//#region Check for the last key and assign the value
				if (idx == (parts.Length - 1))
				{
					currNode.Add(value);
					//#region Check if there are any items in current laNode, and replace
					if (currLevel > 1)
					{
						laNode.Set(currLevel, currNode);
					}
					else
					{
						laNode.Add(currNode);
					}
					//#endregion
					return;
				}
				//#endregion
				//#region Check if there are any items in current laNode, and replace
				if (currLevel > 1)
				{
					laNode.Set(currLevel, currNode);
				}
				else
				{
					laNode.Add(currNode);
				}
				//#endregion
			}
			AddNode(currNode, parts, idx + 1, value);
		}

		private int FindLastNode(RequestNode qNode, String key)
		{
			///<Summary>Find the last occurrence of the specified key</Summary>
			///<Param name='qNode'>The current XML Node</Param>
			///<Param name='key'>The key to search for</Param>
			///<Return>The position of the last occurrence of the specified key</Return>
			int nodeIdx = 0;
			// Position 0 holds the node name, so the search stops before it; 0 therefore means not
			// found.
			for (int i = qNode.Size() - 1; i > 0; i--)
			{
				if (qNode.Get(i) is RequestNode)
				{
					RequestNode iNode = (RequestNode)qNode.Get(i);
					if (iNode.Size() > 0)
					{
						String name = (String)iNode.Get(0);
						if ((key.EndsWith("#") && name.StartsWith(key)) || name.Equals(key))
						{
							nodeIdx = i;
							break;
						}
					}
				}
			}
			return nodeIdx;
		}

		protected internal void G(OperationContext com, RawRequestWrapper qbResult, bool outputRawResponse, string aggregateType)
		{
			LogResponse(com, qbResult.O() + aggregateType, qbResult.HX());
			if (outputRawResponse)
			{
				com.SetValue("RawXMLResponse", qbResult.HX());
				com.EndRow();
			}
			else
			{
				// Batch responses are streamed row by row by the lqS handler. Other responses emit
				// one row per non-empty aggregate.
				if (!TextHelper.IsEmpty(aggregateType) && aggregateType.Equals("Batch"))
				{
					PathXmlReader responseNode = new PathXmlReader();
					responseNode.KeepDocument(false);
					responseNode.SetHandler(new lqS(com, responseNode));
					responseNode.Load(qbResult.HX());
				}
				else
				{
					PathXmlReader responseNode = new PathXmlReader();
					responseNode.KeepDocument(true);
					responseNode.Config("CacheContent=true");
					for (int i = 0; i < qbResult.b(); i++)
					{
						if (!TextHelper.IsEmpty(qbResult.u(i)))
						{
							//#region Write aggregates
							responseNode.Load(qbResult.u(i));
							responseNode.MoveTo("/");
							WriteElements(com, responseNode, "/" + responseNode.ElementName());
							com.EndRow();
							//#endregion
						}
					}
				}
			}
		}
		/// <summary>	Reads the request from a file or stream and adjusts its onError setting. </summary>
		///<param name='com'>The command Collection from command builder</param>
		/// <param name='file'>file path from request or null</param>
		/// <returns>A string.</returns>
		private static string ReadRequest(OperationContext com, string file, bool stream)
		{
			string requestXml = "";
			if (!TextHelper.IsEmpty(file))
			{
				requestXml = TextFiles.Read(com, file, 2);
			}
			else if (stream)
			{
				OperationStream tmpStream = (OperationStream)com.GetObject("stream:Content");
				requestXml = TextFiles.ReadStream(tmpStream, null);
			}
			if (!TextHelper.IsEmpty(com.GetInput("continueOnError")))
			{
				bool continueOnError = TextHelper.ToBoolean(com.GetInput("continueOnError"), true);
				int starterIdx = requestXml.IndexOf("<QBXMLMsgsRq");
				//#region Find default onError of request
				int defIdx = requestXml.IndexOf("onError=");
				if (defIdx > -1)
				{
					bool hasContinue = requestXml.IndexOf("onError=\"continueOnError\"") > -1;
					bool hasStop = requestXml.IndexOf("onError=\"stopOnError\"") > -1;
					//#region Found missmatch, correct it!
					if ((continueOnError && hasStop) || (!continueOnError && hasContinue))
					{
						// 9 is the length of onError=", so the scan starts inside the value and
						// replaces it up to the closing quote.
						int endPos = defIdx + 9;
						for (; endPos < requestXml.Length; endPos++)
						{
							if (requestXml[endPos] == '\"')
							{
								requestXml = requestXml.Substring(0, defIdx) + "onError=\"" + (continueOnError ? "continueOnError" : "stopOnError") + requestXml.Substring(endPos);
								break;
							}
						}
					}
					//#endregion
				}
				else if (continueOnError && starterIdx > -1)
				{
					//#region Add onError to requestXml
					requestXml = requestXml.Substring(0, starterIdx + 12) + " onError=\"" + (continueOnError ? "continueOnError" : "stopOnError") + "\" " + requestXml.Substring(starterIdx + 12);
					//#endregion
				}
				//#endregion
			}
			return requestXml;
		}

		protected internal void p(OperationContext com)
		{
			command = com;
		}

		protected internal void SubmitAdd(OperationContext com, RawRequestWrapper qbResult)
		{
			qbResult.w();
			ExchangeSteps.AfterExchange(qbResult, com, null);
		}

		protected internal void u(OperationContext com, RawRequestWrapper qbResult)
		{
			qbResult.l();
			ExchangeSteps.AfterExchange(qbResult, com, null);
		}

		protected internal void V(OperationContext com, RawRequestWrapper qbResult, string id)
		{
			qbResult.b(id);
			ExchangeSteps.AfterExchange(qbResult, com, null);
		}

		protected internal void T(OperationContext com, RawRequestWrapper qbResult)
		{
			qbResult.s();
			ExchangeSteps.AfterExchange(qbResult, com, null);
		}
	}
}
