/*
 * Gathers the output of each pending child into one buffer and writes it out as a single frame
 * limited by Window, which the constructor sets to 48. Each child must be an ItemDecoder, the type
 * CreateChild supplies.
 */
namespace Ciphers {
	internal sealed class ItemProcessor : FrameDecoder {
		
		internal static int[] Indexes;
				
		/// <summary>
		/// Constructor
		/// </summary>
		public ItemProcessor() {
			Window = 48;
		}
		
		public override void WritePayload(BufferReader expression) {
			int itm = default;
			BufferReader calcExpr = default;
			calcExpr = (new BufferReader());
			itm = 0;
			
			// Any child of another type stops the whole write with a CacheException before the
			// frame is emitted.
			while(itm < pending.GetCount()) {
				if(!(pending.GetItem(itm) is ItemDecoder))
					throw (new CacheException(222, KeyContextHolder.GetString(297989555, 0, null)));
				((ItemDecoder)pending.GetItem(itm)).WritePayload(calcExpr);
				itm++;
			}
			
			calcExpr.SetLimit(Window);
			expression.WriteFrame(calcExpr.ReadFrame());
		}
		
		
		protected internal override ByteDecoder CreateChild() {
			object result;
			result = (new ItemDecoder());
			return (ByteDecoder)result;
		}
	}
}
