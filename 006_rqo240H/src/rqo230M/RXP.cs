namespace rqo230M
{
	using System;

	/// <summary>
	/// An outputstream for fast streaming of byte arrays.
	/// Avoid copying bytes to an intermediate memory buffer.
	/// </summary>
	sealed class RXP : ROR
	{
		private ccA target;
		private bool closeOnFinish = false;

		public RXP(ccA properties, bool close)
		{
			this.target = properties;
			this.closeOnFinish = close;
		}

		public override void aV(int b)
		{
			// Only the low eight bits of b are written; higher bits are dropped by the byte cast.
			this.Nz(new byte[]{(byte)b}, 0, 1);
		}

		public override void Nz(byte[] b, int off, int len)
		{
			target.F(b, off, len, false);
		}

		public override void EQy()
		{
			try
			{
				target.F(sgm.J, 0, 0, true);
			}
			catch (System.Exception e)
			{
				throw new sNR(e);
			}
			finally
			{
				// The finally block runs even when the final write throws, so the target is closed
				// whenever closeOnFinish is set.
				if (this.closeOnFinish)
				{
					target.Yr();
				}
			}
		}
	}

}
