/*
 * Computes a 32-bit table-driven checksum over bytes fed in one at a time or in slices, and
 * returns the running result as a number or as four big-endian bytes. A 256-entry lookup table
 * shared by all instances is filled by the static constructor and filled again by each instance
 * constructor. Every step indexes that table with the low byte of the register XORed with the
 * input byte. Between calls the stored value is kept in its final, mask-inverted form, so Update
 * and Append can be mixed in any order and the result read at any point with no separate finish
 * step.
 */
namespace Codec
{
	/// <summary>
	/// Each instance holds only its own running value; the lookup table and the mask are static and
	/// shared.
	/// </summary>
	internal sealed class Crc32 : IBuffer
	{
		/// <summary>
		/// Inverts the register on entry to and exit from every update; the static constructor sets
		/// it to all ones. Both sides of each call use the same mask, so the loop works on the
		/// inverted register while the stored crc stays in output form.
		/// </summary>
		internal static uint XorMask;
		/// <summary>
		/// Indexed only by a value masked to 0..255, so all 256 slots must be filled before the
		/// first update.
		/// </summary>
		private static uint[] table;

		/// <summary>
		/// Writes fixed constants into the already allocated shared array. It does not allocate, so
		/// it depends on the static constructor having created the array first.
		/// </summary>
		private static void InitTable()
		{
			// Entries are written in rows of eight, as row base plus column, covering indices 0
			// through 255 with no gaps. Entry 0 is zero, so an index byte of zero only shifts the
			// register right by 8.
			table[0] = unchecked((uint)0x00000000);
			table[0+1] = unchecked((uint)1996959894);
			table[0+2] = unchecked((uint)3993919788);
			table[0+3] = unchecked((uint)2567524794);
			table[0+4] = unchecked((uint)124634137);
			table[0+5] = unchecked((uint)1886057615);
			table[0+6] = unchecked((uint)3915621685);
			table[0+7] = unchecked((uint)2657392035);

			table[8+0] = unchecked((uint)249268274);
			table[8+1] = unchecked((uint)2044508324);
			table[8+2] = unchecked((uint)3772115230);
			table[8+3] = unchecked((uint)2547177864);
			table[8+4] = unchecked((uint)162941995);
			table[8+5] = unchecked((uint)2125561021);
			table[8+6] = unchecked((uint)3887607047);
			table[8+7] = unchecked((uint)2428444049);

			table[16+0] = unchecked((uint)498536548);
			table[16+1] = unchecked((uint)1789927666);
			table[16+2] = unchecked((uint)4089016648);
			table[16+3] = unchecked((uint)2227061214);
			table[16+4] = unchecked((uint)450548861);
			table[16+5] = unchecked((uint)1843258603);
			table[16+6] = unchecked((uint)4107580753);
			table[16+7] = unchecked((uint)2211677639);

			table[24+0] = unchecked((uint)325883990);
			table[24+1] = unchecked((uint)1684777152);
			table[24+2] = unchecked((uint)4251122042);
			table[24+3] = unchecked((uint)2321926636);
			table[24+4] = unchecked((uint)335633487);
			table[24+5] = unchecked((uint)1661365465);
			table[24+6] = unchecked((uint)4195302755);
			table[24+7] = unchecked((uint)2366115317);

			table[32+0] = unchecked((uint)997073096);
			table[32+1] = unchecked((uint)1281953886);
			table[32+2] = unchecked((uint)3579855332);
			table[32+3] = unchecked((uint)2724688242);
			table[32+4] = unchecked((uint)1006888145);
			table[32+5] = unchecked((uint)1258607687);
			table[32+6] = unchecked((uint)3524101629);
			table[32+7] = unchecked((uint)2768942443);

			table[40+0] = unchecked((uint)901097722);
			table[40+1] = unchecked((uint)1119000684);
			table[40+2] = unchecked((uint)3686517206);
			table[40+3] = unchecked((uint)2898065728);
			table[40+4] = unchecked((uint)853044451);
			table[40+5] = unchecked((uint)1172266101);
			table[40+6] = unchecked((uint)3705015759);
			table[40+7] = unchecked((uint)2882616665);

			table[48+0] = unchecked((uint)651767980);
			table[48+1] = unchecked((uint)1373503546);
			table[48+2] = unchecked((uint)3369554304);
			table[48+3] = unchecked((uint)3218104598);
			table[48+4] = unchecked((uint)565507253);
			table[48+5] = unchecked((uint)1454621731);
			table[48+6] = unchecked((uint)3485111705);
			table[48+7] = unchecked((uint)3099436303);

			table[56+0] = unchecked((uint)671266974);
			table[56+1] = unchecked((uint)1594198024);
			table[56+2] = unchecked((uint)3322730930);
			table[56+3] = unchecked((uint)2970347812);
			table[56+4] = unchecked((uint)795835527);
			table[56+5] = unchecked((uint)1483230225);
			table[56+6] = unchecked((uint)3244367275);
			table[56+7] = unchecked((uint)3060149565);

			table[64+0] = unchecked((uint)1994146192);
			table[64+1] = unchecked((uint)31158534);
			table[64+2] = unchecked((uint)2563907772);
			table[64+3] = unchecked((uint)4023717930);
			table[64+4] = unchecked((uint)1907459465);
			table[64+5] = unchecked((uint)112637215);
			table[64+6] = unchecked((uint)2680153253);
			table[64+7] = unchecked((uint)3904427059);

			table[72+0] = unchecked((uint)2013776290);
			table[72+1] = unchecked((uint)251722036);
			table[72+2] = unchecked((uint)2517215374);
			table[72+3] = unchecked((uint)3775830040);
			table[72+4] = unchecked((uint)2137656763);
			table[72+5] = unchecked((uint)141376813);
			table[72+6] = unchecked((uint)2439277719);
			table[72+7] = unchecked((uint)3865271297);

			table[80+0] = unchecked((uint)1802195444);
			table[80+1] = unchecked((uint)476864866);
			table[80+2] = unchecked((uint)2238001368);
			table[80+3] = unchecked((uint)4066508878);
			table[80+4] = unchecked((uint)1812370925);
			table[80+5] = unchecked((uint)453092731);
			table[80+6] = unchecked((uint)2181625025);
			table[80+7] = unchecked((uint)4111451223);

			table[88+0] = unchecked((uint)1706088902);
			table[88+1] = unchecked((uint)314042704);
			table[88+2] = unchecked((uint)2344532202);
			table[88+3] = unchecked((uint)4240017532);
			table[88+4] = unchecked((uint)1658658271);
			table[88+5] = unchecked((uint)366619977);
			table[88+6] = unchecked((uint)2362670323);
			table[88+7] = unchecked((uint)4224994405);

			table[96+0] = unchecked((uint)1303535960);
			table[96+1] = unchecked((uint)984961486);
			table[96+2] = unchecked((uint)2747007092);
			table[96+3] = unchecked((uint)3569037538);
			table[96+4] = unchecked((uint)1256170817);
			table[96+5] = unchecked((uint)1037604311);
			table[96+6] = unchecked((uint)2765210733);
			table[96+7] = unchecked((uint)3554079995);

			table[104+0] = unchecked((uint)1131014506);
			table[104+1] = unchecked((uint)879679996);
			table[104+2] = unchecked((uint)2909243462);
			table[104+3] = unchecked((uint)3663771856);
			table[104+4] = unchecked((uint)1141124467);
			table[104+5] = unchecked((uint)855842277);
			table[104+6] = unchecked((uint)2852801631);
			table[104+7] = unchecked((uint)3708648649);

			table[112+0] = unchecked((uint)1342533948);
			table[112+1] = unchecked((uint)654459306);
			table[112+2] = unchecked((uint)3188396048);
			table[112+3] = unchecked((uint)3373015174);
			table[112+4] = unchecked((uint)1466479909);
			table[112+5] = unchecked((uint)544179635);
			table[112+6] = unchecked((uint)3110523913);
			table[112+7] = unchecked((uint)3462522015);

			table[120+0] = unchecked((uint)1591671054);
			table[120+1] = unchecked((uint)702138776);
			table[120+2] = unchecked((uint)2966460450);
			table[120+3] = unchecked((uint)3352799412);
			table[120+4] = unchecked((uint)1504918807);
			table[120+5] = unchecked((uint)783551873);
			table[120+6] = unchecked((uint)3082640443);
			table[120+7] = unchecked((uint)3233442989);

			table[128+0] = unchecked((uint)3988292384);
			table[128+1] = unchecked((uint)2596254646);
			table[128+2] = unchecked((uint)62317068);
			table[128+3] = unchecked((uint)1957810842);
			table[128+4] = unchecked((uint)3939845945);
			table[128+5] = unchecked((uint)2647816111);
			table[128+6] = unchecked((uint)81470997);
			table[128+7] = unchecked((uint)1943803523);

			table[136+0] = unchecked((uint)3814918930);
			table[136+1] = unchecked((uint)2489596804);
			table[136+2] = unchecked((uint)225274430);
			table[136+3] = unchecked((uint)2053790376);
			table[136+4] = unchecked((uint)3826175755);
			table[136+5] = unchecked((uint)2466906013);
			table[136+6] = unchecked((uint)167816743);
			table[136+7] = unchecked((uint)2097651377);

			table[144+0] = unchecked((uint)4027552580);
			table[144+1] = unchecked((uint)2265490386);
			table[144+2] = unchecked((uint)503444072);
			table[144+3] = unchecked((uint)1762050814);
			table[144+4] = unchecked((uint)4150417245);
			table[144+5] = unchecked((uint)2154129355);
			table[144+6] = unchecked((uint)426522225);
			table[144+7] = unchecked((uint)1852507879);

			table[152+0] = unchecked((uint)4275313526);
			table[152+1] = unchecked((uint)2312317920);
			table[152+2] = unchecked((uint)282753626);
			table[152+3] = unchecked((uint)1742555852);
			table[152+4] = unchecked((uint)4189708143);
			table[152+5] = unchecked((uint)2394877945);
			table[152+6] = unchecked((uint)397917763);
			table[152+7] = unchecked((uint)1622183637);

			table[160+0] = unchecked((uint)3604390888);
			table[160+1] = unchecked((uint)2714866558);
			table[160+2] = unchecked((uint)953729732);
			table[160+3] = unchecked((uint)1340076626);
			table[160+4] = unchecked((uint)3518719985);
			table[160+5] = unchecked((uint)2797360999);
			table[160+6] = unchecked((uint)1068828381);
			table[160+7] = unchecked((uint)1219638859);

			table[168+0] = unchecked((uint)3624741850);
			table[168+1] = unchecked((uint)2936675148);
			table[168+2] = unchecked((uint)906185462);
			table[168+3] = unchecked((uint)1090812512);
			table[168+4] = unchecked((uint)3747672003);
			table[168+5] = unchecked((uint)2825379669);
			table[168+6] = unchecked((uint)829329135);
			table[168+7] = unchecked((uint)1181335161);

			table[176+0] = unchecked((uint)3412177804);
			table[176+1] = unchecked((uint)3160834842);
			table[176+2] = unchecked((uint)628085408);
			table[176+3] = unchecked((uint)1382605366);
			table[176+4] = unchecked((uint)3423369109);
			table[176+5] = unchecked((uint)3138078467);
			table[176+6] = unchecked((uint)570562233);
			table[176+7] = unchecked((uint)1426400815);

			table[184+0] = unchecked((uint)3317316542);
			table[184+1] = unchecked((uint)2998733608);
			table[184+2] = unchecked((uint)733239954);
			table[184+3] = unchecked((uint)1555261956);
			table[184+4] = unchecked((uint)3268935591);
			table[184+5] = unchecked((uint)3050360625);
			table[184+6] = unchecked((uint)752459403);
			table[184+7] = unchecked((uint)1541320221);

			table[192+0] = unchecked((uint)2607071920);
			table[192+1] = unchecked((uint)3965973030);
			table[192+2] = unchecked((uint)1969922972);
			table[192+3] = unchecked((uint)40735498);
			table[192+4] = unchecked((uint)2617837225);
			table[192+5] = unchecked((uint)3943577151);
			table[192+6] = unchecked((uint)1913087877);
			table[192+7] = unchecked((uint)83908371);

			table[200+0] = unchecked((uint)2512341634);
			table[200+1] = unchecked((uint)3803740692);
			table[200+2] = unchecked((uint)2075208622);
			table[200+3] = unchecked((uint)213261112);
			table[200+4] = unchecked((uint)2463272603);
			table[200+5] = unchecked((uint)3855990285);
			table[200+6] = unchecked((uint)2094854071);
			table[200+7] = unchecked((uint)198958881);

			table[208+0] = unchecked((uint)2262029012);
			table[208+1] = unchecked((uint)4057260610);
			table[208+2] = unchecked((uint)1759359992);
			table[208+3] = unchecked((uint)534414190);
			table[208+4] = unchecked((uint)2176718541);
			table[208+5] = unchecked((uint)4139329115);
			table[208+6] = unchecked((uint)1873836001);
			table[208+7] = unchecked((uint)414664567);

			table[216+0] = unchecked((uint)2282248934);
			table[216+1] = unchecked((uint)4279200368);
			table[216+2] = unchecked((uint)1711684554);
			table[216+3] = unchecked((uint)285281116);
			table[216+4] = unchecked((uint)2405801727);
			table[216+5] = unchecked((uint)4167216745);
			table[216+6] = unchecked((uint)1634467795);
			table[216+7] = unchecked((uint)376229701);

			table[224+0] = unchecked((uint)2685067896);
			table[224+1] = unchecked((uint)3608007406);
			table[224+2] = unchecked((uint)1308918612);
			table[224+3] = unchecked((uint)956543938);
			table[224+4] = unchecked((uint)2808555105);
			table[224+5] = unchecked((uint)3495958263);
			table[224+6] = unchecked((uint)1231636301);
			table[224+7] = unchecked((uint)1047427035);

			table[232+0] = unchecked((uint)2932959818);
			table[232+1] = unchecked((uint)3654703836);
			table[232+2] = unchecked((uint)1088359270);
			table[232+3] = unchecked((uint)936918000);
			table[232+4] = unchecked((uint)2847714899);
			table[232+5] = unchecked((uint)3736837829);
			table[232+6] = unchecked((uint)1202900863);
			table[232+7] = unchecked((uint)817233897);

			table[240+0] = unchecked((uint)3183342108);
			table[240+1] = unchecked((uint)3401237130);
			table[240+2] = unchecked((uint)1404277552);
			table[240+3] = unchecked((uint)615818150);
			table[240+4] = unchecked((uint)3134207493);
			table[240+5] = unchecked((uint)3453421203);
			table[240+6] = unchecked((uint)1423857449);
			table[240+7] = unchecked((uint)601450431);

			table[248+0] = unchecked((uint)3009837614);
			table[248+1] = unchecked((uint)3294710456);
			table[248+2] = unchecked((uint)1567103746);
			table[248+3] = unchecked((uint)711928724);
			table[248+4] = unchecked((uint)3020668471);
			table[248+5] = unchecked((uint)3272380065);
			table[248+6] = unchecked((uint)1510334235);
			table[248+7] = unchecked((uint)755167117);
		}

		/// <summary>
		/// The order matters. The external initialization call runs first, then the mask is set,
		/// and then the array is allocated before InitTable writes into it. Calling InitTable
		/// before the allocation would index a null array and throw NullReferenceException.
		/// </summary>
		static Crc32()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
			XorMask = unchecked((uint)0xFFFFFFFF);
			table = new uint[256];
			InitTable();
		}

		/// <summary>
		/// Holds the finalized value. Starting at 0 means the register begins as all ones once the
		/// mask is applied, and a checksum over no input reads back as 0.
		/// </summary>
		private uint crc = 0;

		/// <summary>
		/// Refills the shared table with the same constants, so existing instances see no change in
		/// its contents. The new instance starts with crc at 0.
		/// </summary>
		public Crc32()
		{
			InitTable();
		}

		/// <summary>
		/// Returns the current checksum, not a byte count. The uint is widened to long, so the
		/// result is always in 0..4294967295 and never negative.
		/// </summary>
		public long GetLength()
		{
			long result;
			result = crc;
			return result;
		}

		/// <summary>
		/// Folds in one byte taken from the low 8 bits of value; higher bits are discarded by the
		/// &amp; 0xff, so Update(0x1FF) and Update(0xFF) give the same result.
		/// </summary>
		public void Update(int value)
		{
			crc ^= XorMask;
			// For example, on a fresh instance Update(0): the register becomes 0xFFFFFFFF and the
			// index is 0xFF. The new register is table[255] ^ 0x00FFFFFF, and after the closing
			// mask the stored crc is table[255] ^ 0xFF000000.
			crc = table[(crc ^ (uint)value) & 0xff] ^ (crc >> 8);
			crc ^= XorMask;
		}

		/// <summary>
		/// Folds count bytes of data, starting at offset, into the running value, with the same
		/// result as calling Update on each byte in turn. The caller must keep offset + count
		/// within data, or indexing throws.
		/// </summary>
		public void Append(byte[] data, int offset, int count)
		{
			crc ^= XorMask;
			// The pre-decrement runs the body exactly count times. For a count of zero or below
			// the loop is skipped and data is never read, and the two mask XORs cancel, so crc is
			// unchanged.
			while (--count >= 0)
			{
				// The int cast can produce a negative value, but & 0xff still yields 0..255. The
				// 0x00FFFFFF mask keeps only the three bytes that the uint right shift already
				// leaves.
				crc = table[((int)crc ^ data[offset++]) & 0xff] ^ ((crc >> 8) & 0x00FFFFFF);
			}
			// Restores output form so the next Update, Append or read sees the finalized value.
			crc ^= XorMask;
		}

		/// <summary>
		/// Serializes the current checksum most significant byte first; the array length is always
		/// 4.
		/// </summary>
		public byte[] ToArray()
		{
			long value = GetLength();
			byte[] result = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				// Byte i takes bits (3 - i) * 8 upward, so 0x12345678 becomes { 0x12, 0x34, 0x56,
				// 0x78 }.
				result[i] = (byte)((value >> ((3 - i) * 8)) & 0xff);
			}
			return result;
		}
	}
}
