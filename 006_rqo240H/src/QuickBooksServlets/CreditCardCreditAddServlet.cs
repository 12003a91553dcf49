using System;
using System.Web;
using System.Data.Common;

namespace QuickBooksServlets
{
	///<summary>
	///Supports adding a new purchase credit card credit in QuickBooksServlet.
	///</summary>
	internal class CreditCardCreditAddServlet: AddServletBase, IServlet
	{
		///<summary>
		///Adds the Credit card credit given in the specified parameters.
		///</summary>
		public void Execute(ServletRequest request)
		{
			RequestBuilder builder = new RequestBuilder();

			SetConnectionProperties(request, builder);
			SetHeaderFields(request, builder);
			SetLineItems(request, builder);

			// When writetofile is set, the request is saved and echoed instead of being submitted,
			// so nothing is sent to QuickBooks.
			if (Converter.ToBoolean(request.GetInput("writetofile")))
			{
				builder.Reset();
				SaveRequest(request, builder);
				WriteOutput(request, builder);
			}
			else
			{
				// Only the submit path asks for the full request, through the FullRequest=True
				// option.
				builder.AddOption("FullRequest=True");
				SubmitRequest(request, builder.GetOptions());
			}
		}
		
		/// <summary>
		/// This servlet returns nothing from output processing; it always reports zero.
		/// </summary>
		protected internal override int ProcessOutput()
		{
			int result = 0;
			return result;
		}
		
		///<summary>
		///Gets the information for this servlet.
		///</summary>
		public string GetInfo()
		{	
			InfoBuilder s = new InfoBuilder();
			
			s.Append("<rsb:info             desc='Adds a Credit card credit in QuickBooks.'>");
			s.Append(ServletInfo.CommonInputs);
			s.Append(ServletInfo.TransactionInputs);
			// Each output item defaults to a transaction unless lineitem or expenseitem is chosen.
			s.Append("<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,expenseitem'/>");
			s.Append(ServletInfo.OutputItemInputs);
			s.Append(GetOutputs());
			s.Append(AddServletBase.Attributes);
			// The closing tag must come last, after every input, output and attribute block.
			s.Append("</rsb:info>");
					
			string result = s.ToString();
			return result;
					
		}
	}
}
