/*
 * Adds a Credit Memo in QuickBooks from named input values. oi makes one nO request and hands it
 * to UL and then AddCreditMemo, which fills it in order and sends it one of two ways; any
 * exception is rewrapped as Tar.
 */
using System;
using Microsoft.VisualBasic;
using System.Data.SqlTypes;
using rqo150m;


namespace rqo150m
{
	internal class lgO : lge, Tyi
	{
		public void oi( Tfl input )
		{
			nO request = new nO();
			try 
			{
				
				this.UL( input, request );
				this.AddCreditMemo( input, request );
			}
			catch ( Exception ex )
			{
				throw new Tar( ex );
			}
		}
		
		
		
		
		/// <summary>
		/// Builds the self-description: opening tag, shared inputs, this command's own inputs, then
		/// R() and the shared outputs, closed by the end tag.
		/// </summary>
		public string eM()
		{
			TBe info = new TBe();
			
			info.NU( "<rsb:info                   desc='Adds a Credit Memo in QuickBooks.'>" );
			
			info.NU( lup.cwx );
			info.NU( lup.e );
			info.NU( lup.cwy );
			info.NU( "<input name=customername    desc='Customer name this Credit Memo is to be recorded under. Customer must exist in QuickBooks (in Customer list).'/>" );
			info.NU( "<input name=customerid      desc='Customer id this Credit Memo is to be recorded under. Customer must exist in QuickBooks (in Customer list).'/>" );
			info.NU( "<input name=referencenumber       desc='Reference number.'/>" );
			info.NU( "<input name='outputitem'         desc='The type of item to output. Unless otherwise specified, each output item will be a transaction.' default='transaction' values='transaction,lineitem,linkedtxn'/>" );
			
			info.NU( R() );
			
			info.NU( lup.J );
			
			info.NU( lge.J );
			
			info.NU( "</rsb:info>" );
			
			string result = info.ToString();
			return result;
		}
		
		private void AddCreditMemo( Tfl input, nO request )
		{
			nf defaults = new nf();
			try 
			{
				
				// Uk must run first, because billing and shipping below read from defaults.
				this.Uk( input, defaults );
				
				
				// Throws only when the test holds for both fields, so either name or id alone is
				// accepted.
				if ( TaO.LG( input.KQ( "customername" ) ) && TaO.LG( input.KQ( "customerid" ) ) )
				{
					throw new Tar( "Customer name or id is missing." );
				}
				
				request.R( this.u( input, "billing", defaults.x() ) );
				request.ho( this.u( input, "shipping", defaults.DQ() ) );
				
				this.C( input, request );
				
				base.P( input, request );
				
				this.m( input, request );
				
				// One path calls Do, t and I; the other sets FullRequest=True and passes Dx() to
				// pb.
				if ( TaO.LG( input.KQ( "writetofile" ) ) )
				{
					request.Do();
					this.t( input, request );
					this.I( input, request );
				}
				else
				{
					request.dv( "FullRequest=True" );
					
					this.pb( input, request.Dx() );
				}
			}
			catch ( Exception ex )
			{
				throw new Tar( ex );
			}
		}
		
		/// <summary>
		/// This command always returns 0.
		/// </summary>
		protected internal override int NK()
		{
			int result = 0;
			return result;
		}
	}
	
}
