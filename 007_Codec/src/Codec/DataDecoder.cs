/*
 * Writes a freshly built ArchiveReader's output into the given reader when ku is empty, and
 * otherwise uses the BlockWriter base handling.
 */
using nsoftware.core;


namespace Codec {
	internal sealed class DataDecoder:BlockWriter  {

		internal nsoftware.core.IDataEvents EventSink=null;
		internal int ProcessedCount=0;
		
		public DataDecoder() {
			kt=4;
		}
		
		public DataDecoder(IDataEvents e) {
			kt=4;
			EventSink=e;
			ProcessedCount=0;
		}

		public override void ProcessBlock(ArchiveReader e) {
			ArchiveReader      p;

			if (ku.Length==0) {
				p=new ArchiveReader();
				p.ႥႠ(false);
				// Both constructors set kt to 4, so this passes 4|32 = 36.
				p.ႭႨ(kt|32);
				e.ႭႷ(p.ႷႰ());
			}
			else {
				base.ProcessBlock(e);
			}
		}
	}
}
