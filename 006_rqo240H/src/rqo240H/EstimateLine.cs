namespace rqo240H
{
	/// <summary>
	/// An EstimateLine (the Estimate wrapper EstimateWrapperBase reads and writes its lines as EstimateLine): the sales line fields of PricedItemLine
	/// and the estimate's own MarkupRate (F/M) and MarkupRatePercent (GetMarkupRatePercent/N), which the wrapper reads and sets on
	/// EstimateLine itself (its PricedItemLine/QbRefAggregateField members it reaches through casts).
	/// </summary>
	internal sealed class EstimateLine : PricedItemLine
	{
		private AmountField markupRate;
		private DecimalField markupRatePercent;

		public EstimateLine() : base()
		{
			V("EstimateLine", 1, 1, 2);
		}

		public EstimateLine(string data) : base()
		{
			V("EstimateLine", 1, 1, 2);
			SetText(data);
			((QbAggregateField)this).W = data;
		}

		protected internal override void InitializeFields()
		{
			base.InitializeFields();
			markupRate = new AmountField(null, "", "MarkupRate", "MarkupRate", 1, 1, 2);
			markupRatePercent = new DecimalField(null, "", "MarkupRatePercent", "MarkupRatePercent", 1, 1, 2);
			QbField[] fields = new QbField[fieldCount + 2];
			System.Array.Copy(((QbFieldGroup)this).o, fields, fieldCount);
			fields[fieldCount++] = markupRate;
			fields[fieldCount++] = markupRatePercent;
			((QbFieldGroup)this).o = fields;
		}

		public new string F()
		{
			return markupRate.GetValue();
		}

		public void M(string value)
		{
			io();
			markupRate.ChangeValue(value);
		}

		public string GetMarkupRatePercent()
		{
			return markupRatePercent.GetValue();
		}

		public new void N(string value)
		{
			io();
			markupRatePercent.ChangeValue(value);
		}
	}

	/// <summary>Estimate line collection; every returned line XML is wrapped in an EstimateLine.</summary>
	internal sealed class EstimateLineList : PricedItemLineList
	{
		internal EstimateLineList(object owner, string lineName, string groupName, string lineRetName, string groupRetName, int addMode, int modMode, int queryMode) : base(owner, lineName, groupName, lineRetName, groupRetName, addMode, modMode, queryMode)
		{
		}

		public override void AddItem(string xml)
		{
			T.Add(new EstimateLine(xml));
		}
	}
}
