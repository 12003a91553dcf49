/*
 * Computes a 32-bit table-driven checksum over bytes fed in one at a time or in blocks, and
 * reports it as a number or as four big-endian bytes. A static 256-entry table is shared by all
 * instances, while each instance keeps only its running value in a CrcState. Every update inverts
 * the stored value with FinalXorMask, folds the bytes in through the table, and inverts it back.
 * The stored value is therefore the finished checksum after every call, so GetChecksum can be read
 * between updates. Byte and block updates can be mixed in any order, and a fresh instance starts
 * at 0.
 */
namespace App.Networking
{
	internal sealed class Crc32Hash : ChecksumBase
	{
		/// <summary>
		/// Applied on entry to and exit from every update. It is static and writable, so a change
		/// affects every instance, including ones already holding a value computed under the old
		/// mask.
		/// </summary>
		internal static uint FinalXorMask = uint.MaxValue;

		/// <summary>
		/// Shared by all instances. It is indexed by the low 8 bits of (running value XOR input
		/// byte), so the index is always in 0..255 whatever the operands' upper bits are.
		/// </summary>
		private static uint[] CrcTable = new uint[256];

		/// <summary>
		/// Per-instance running value. Between calls it holds the finished, already re-inverted
		/// checksum rather than the internal inverted form.
		/// </summary>
		private CrcState state;

		/// <summary>
		/// Writes all 256 entries with fixed values. Running it again writes the same values, so
		/// repeated calls leave results unchanged.
		/// </summary>
		private static void InitializeTable()
		{
			Crc32Hash.CrcTable[0] = 0;
			Crc32Hash.CrcTable[1] = 1996959894;
			Crc32Hash.CrcTable[2] = 3993919788;
			Crc32Hash.CrcTable[3] = 2567524794;
			Crc32Hash.CrcTable[4] = 124634137;
			Crc32Hash.CrcTable[5] = 1886057615;
			Crc32Hash.CrcTable[6] = 3915621685;
			Crc32Hash.CrcTable[7] = 2657392035;
			Crc32Hash.CrcTable[8] = 249268274;
			Crc32Hash.CrcTable[9] = 2044508324;
			Crc32Hash.CrcTable[10] = 3772115230;
			Crc32Hash.CrcTable[11] = 2547177864;
			Crc32Hash.CrcTable[12] = 162941995;
			Crc32Hash.CrcTable[13] = 2125561021;
			Crc32Hash.CrcTable[14] = 3887607047;
			Crc32Hash.CrcTable[15] = 2428444049;
			Crc32Hash.CrcTable[16] = 498536548;
			Crc32Hash.CrcTable[17] = 1789927666;
			Crc32Hash.CrcTable[18] = 4089016648;
			Crc32Hash.CrcTable[19] = 2227061214;
			Crc32Hash.CrcTable[20] = 450548861;
			Crc32Hash.CrcTable[21] = 1843258603;
			Crc32Hash.CrcTable[22] = 4107580753;
			Crc32Hash.CrcTable[23] = 2211677639;
			Crc32Hash.CrcTable[24] = 325883990;
			Crc32Hash.CrcTable[25] = 1684777152;
			Crc32Hash.CrcTable[26] = 4251122042;
			Crc32Hash.CrcTable[27] = 2321926636;
			Crc32Hash.CrcTable[28] = 335633487;
			Crc32Hash.CrcTable[29] = 1661365465;
			Crc32Hash.CrcTable[30] = 4195302755;
			Crc32Hash.CrcTable[31] = 2366115317;
			Crc32Hash.CrcTable[32] = 997073096;
			Crc32Hash.CrcTable[33] = 1281953886;
			Crc32Hash.CrcTable[34] = 3579855332;
			Crc32Hash.CrcTable[35] = 2724688242;
			Crc32Hash.CrcTable[36] = 1006888145;
			Crc32Hash.CrcTable[37] = 1258607687;
			Crc32Hash.CrcTable[38] = 3524101629;
			Crc32Hash.CrcTable[39] = 2768942443;
			Crc32Hash.CrcTable[40] = 901097722;
			Crc32Hash.CrcTable[41] = 1119000684;
			Crc32Hash.CrcTable[42] = 3686517206;
			Crc32Hash.CrcTable[43] = 2898065728;
			Crc32Hash.CrcTable[44] = 853044451;
			Crc32Hash.CrcTable[45] = 1172266101;
			Crc32Hash.CrcTable[46] = 3705015759;
			Crc32Hash.CrcTable[47] = 2882616665;
			Crc32Hash.CrcTable[48] = 651767980;
			Crc32Hash.CrcTable[49] = 1373503546;
			Crc32Hash.CrcTable[50] = 3369554304;
			Crc32Hash.CrcTable[51] = 3218104598;
			Crc32Hash.CrcTable[52] = 565507253;
			Crc32Hash.CrcTable[53] = 1454621731;
			Crc32Hash.CrcTable[54] = 3485111705;
			Crc32Hash.CrcTable[55] = 3099436303;
			Crc32Hash.CrcTable[56] = 671266974;
			Crc32Hash.CrcTable[57] = 1594198024;
			Crc32Hash.CrcTable[58] = 3322730930;
			Crc32Hash.CrcTable[59] = 2970347812;
			Crc32Hash.CrcTable[60] = 795835527;
			Crc32Hash.CrcTable[61] = 1483230225;
			Crc32Hash.CrcTable[62] = 3244367275;
			Crc32Hash.CrcTable[63] = 3060149565;
			Crc32Hash.CrcTable[64] = 1994146192;
			Crc32Hash.CrcTable[65] = 31158534;
			Crc32Hash.CrcTable[66] = 2563907772;
			Crc32Hash.CrcTable[67] = 4023717930;
			Crc32Hash.CrcTable[68] = 1907459465;
			Crc32Hash.CrcTable[69] = 112637215;
			Crc32Hash.CrcTable[70] = 2680153253;
			Crc32Hash.CrcTable[71] = 3904427059;
			Crc32Hash.CrcTable[72] = 2013776290;
			Crc32Hash.CrcTable[73] = 251722036;
			Crc32Hash.CrcTable[74] = 2517215374;
			Crc32Hash.CrcTable[75] = 3775830040;
			Crc32Hash.CrcTable[76] = 2137656763;
			Crc32Hash.CrcTable[77] = 141376813;
			Crc32Hash.CrcTable[78] = 2439277719;
			Crc32Hash.CrcTable[79] = 3865271297;
			Crc32Hash.CrcTable[80] = 1802195444;
			Crc32Hash.CrcTable[81] = 476864866;
			Crc32Hash.CrcTable[82] = 2238001368;
			Crc32Hash.CrcTable[83] = 4066508878;
			Crc32Hash.CrcTable[84] = 1812370925;
			Crc32Hash.CrcTable[85] = 453092731;
			Crc32Hash.CrcTable[86] = 2181625025;
			Crc32Hash.CrcTable[87] = 4111451223;
			Crc32Hash.CrcTable[88] = 1706088902;
			Crc32Hash.CrcTable[89] = 314042704;
			Crc32Hash.CrcTable[90] = 2344532202;
			Crc32Hash.CrcTable[91] = 4240017532;
			Crc32Hash.CrcTable[92] = 1658658271;
			Crc32Hash.CrcTable[93] = 366619977;
			Crc32Hash.CrcTable[94] = 2362670323;
			Crc32Hash.CrcTable[95] = 4224994405;
			Crc32Hash.CrcTable[96] = 1303535960;
			Crc32Hash.CrcTable[97] = 984961486;
			Crc32Hash.CrcTable[98] = 2747007092;
			Crc32Hash.CrcTable[99] = 3569037538;
			Crc32Hash.CrcTable[100] = 1256170817;
			Crc32Hash.CrcTable[101] = 1037604311;
			Crc32Hash.CrcTable[102] = 2765210733;
			Crc32Hash.CrcTable[103] = 3554079995;
			Crc32Hash.CrcTable[104] = 1131014506;
			Crc32Hash.CrcTable[105] = 879679996;
			Crc32Hash.CrcTable[106] = 2909243462;
			Crc32Hash.CrcTable[107] = 3663771856;
			Crc32Hash.CrcTable[108] = 1141124467;
			Crc32Hash.CrcTable[109] = 855842277;
			Crc32Hash.CrcTable[110] = 2852801631;
			Crc32Hash.CrcTable[111] = 3708648649;
			Crc32Hash.CrcTable[112] = 1342533948;
			Crc32Hash.CrcTable[113] = 654459306;
			Crc32Hash.CrcTable[114] = 3188396048;
			Crc32Hash.CrcTable[115] = 3373015174;
			Crc32Hash.CrcTable[116] = 1466479909;
			Crc32Hash.CrcTable[117] = 544179635;
			Crc32Hash.CrcTable[118] = 3110523913;
			Crc32Hash.CrcTable[119] = 3462522015;
			Crc32Hash.CrcTable[120] = 1591671054;
			Crc32Hash.CrcTable[121] = 702138776;
			Crc32Hash.CrcTable[122] = 2966460450;
			Crc32Hash.CrcTable[123] = 3352799412;
			Crc32Hash.CrcTable[124] = 1504918807;
			Crc32Hash.CrcTable[125] = 783551873;
			Crc32Hash.CrcTable[126] = 3082640443;
			Crc32Hash.CrcTable[127] = 3233442989;
			Crc32Hash.CrcTable[128] = 3988292384;
			Crc32Hash.CrcTable[129] = 2596254646;
			Crc32Hash.CrcTable[130] = 62317068;
			Crc32Hash.CrcTable[131] = 1957810842;
			Crc32Hash.CrcTable[132] = 3939845945;
			Crc32Hash.CrcTable[133] = 2647816111;
			Crc32Hash.CrcTable[134] = 81470997;
			Crc32Hash.CrcTable[135] = 1943803523;
			Crc32Hash.CrcTable[136] = 3814918930;
			Crc32Hash.CrcTable[137] = 2489596804;
			Crc32Hash.CrcTable[138] = 225274430;
			Crc32Hash.CrcTable[139] = 2053790376;
			Crc32Hash.CrcTable[140] = 3826175755;
			Crc32Hash.CrcTable[141] = 2466906013;
			Crc32Hash.CrcTable[142] = 167816743;
			Crc32Hash.CrcTable[143] = 2097651377;
			Crc32Hash.CrcTable[144] = 4027552580;
			Crc32Hash.CrcTable[145] = 2265490386;
			Crc32Hash.CrcTable[146] = 503444072;
			Crc32Hash.CrcTable[147] = 1762050814;
			Crc32Hash.CrcTable[148] = 4150417245;
			Crc32Hash.CrcTable[149] = 2154129355;
			Crc32Hash.CrcTable[150] = 426522225;
			Crc32Hash.CrcTable[151] = 1852507879;
			Crc32Hash.CrcTable[152] = 4275313526;
			Crc32Hash.CrcTable[153] = 2312317920;
			Crc32Hash.CrcTable[154] = 282753626;
			Crc32Hash.CrcTable[155] = 1742555852;
			Crc32Hash.CrcTable[156] = 4189708143;
			Crc32Hash.CrcTable[157] = 2394877945;
			Crc32Hash.CrcTable[158] = 397917763;
			Crc32Hash.CrcTable[159] = 1622183637;
			Crc32Hash.CrcTable[160] = 3604390888;
			Crc32Hash.CrcTable[161] = 2714866558;
			Crc32Hash.CrcTable[162] = 953729732;
			Crc32Hash.CrcTable[163] = 1340076626;
			Crc32Hash.CrcTable[164] = 3518719985;
			Crc32Hash.CrcTable[165] = 2797360999;
			Crc32Hash.CrcTable[166] = 1068828381;
			Crc32Hash.CrcTable[167] = 1219638859;
			Crc32Hash.CrcTable[168] = 3624741850;
			Crc32Hash.CrcTable[169] = 2936675148;
			Crc32Hash.CrcTable[170] = 906185462;
			Crc32Hash.CrcTable[171] = 1090812512;
			Crc32Hash.CrcTable[172] = 3747672003;
			Crc32Hash.CrcTable[173] = 2825379669;
			Crc32Hash.CrcTable[174] = 829329135;
			Crc32Hash.CrcTable[175] = 1181335161;
			Crc32Hash.CrcTable[176] = 3412177804;
			Crc32Hash.CrcTable[177] = 3160834842;
			Crc32Hash.CrcTable[178] = 628085408;
			Crc32Hash.CrcTable[179] = 1382605366;
			Crc32Hash.CrcTable[180] = 3423369109;
			Crc32Hash.CrcTable[181] = 3138078467;
			Crc32Hash.CrcTable[182] = 570562233;
			Crc32Hash.CrcTable[183] = 1426400815;
			Crc32Hash.CrcTable[184] = 3317316542;
			Crc32Hash.CrcTable[185] = 2998733608;
			Crc32Hash.CrcTable[186] = 733239954;
			Crc32Hash.CrcTable[187] = 1555261956;
			Crc32Hash.CrcTable[188] = 3268935591;
			Crc32Hash.CrcTable[189] = 3050360625;
			Crc32Hash.CrcTable[190] = 752459403;
			Crc32Hash.CrcTable[191] = 1541320221;
			Crc32Hash.CrcTable[192] = 2607071920;
			Crc32Hash.CrcTable[193] = 3965973030;
			Crc32Hash.CrcTable[194] = 1969922972;
			Crc32Hash.CrcTable[195] = 40735498;
			Crc32Hash.CrcTable[196] = 2617837225;
			Crc32Hash.CrcTable[197] = 3943577151;
			Crc32Hash.CrcTable[198] = 1913087877;
			Crc32Hash.CrcTable[199] = 83908371;
			Crc32Hash.CrcTable[200] = 2512341634;
			Crc32Hash.CrcTable[201] = 3803740692;
			Crc32Hash.CrcTable[202] = 2075208622;
			Crc32Hash.CrcTable[203] = 213261112;
			Crc32Hash.CrcTable[204] = 2463272603;
			Crc32Hash.CrcTable[205] = 3855990285;
			Crc32Hash.CrcTable[206] = 2094854071;
			Crc32Hash.CrcTable[207] = 198958881;
			Crc32Hash.CrcTable[208] = 2262029012;
			Crc32Hash.CrcTable[209] = 4057260610;
			Crc32Hash.CrcTable[210] = 1759359992;
			Crc32Hash.CrcTable[211] = 534414190;
			Crc32Hash.CrcTable[212] = 2176718541;
			Crc32Hash.CrcTable[213] = 4139329115;
			Crc32Hash.CrcTable[214] = 1873836001;
			Crc32Hash.CrcTable[215] = 414664567;
			Crc32Hash.CrcTable[216] = 2282248934;
			Crc32Hash.CrcTable[217] = 4279200368;
			Crc32Hash.CrcTable[218] = 1711684554;
			Crc32Hash.CrcTable[219] = 285281116;
			Crc32Hash.CrcTable[220] = 2405801727;
			Crc32Hash.CrcTable[221] = 4167216745;
			Crc32Hash.CrcTable[222] = 1634467795;
			Crc32Hash.CrcTable[223] = 376229701;
			Crc32Hash.CrcTable[224] = 2685067896;
			Crc32Hash.CrcTable[225] = 3608007406;
			Crc32Hash.CrcTable[226] = 1308918612;
			Crc32Hash.CrcTable[227] = 956543938;
			Crc32Hash.CrcTable[228] = 2808555105;
			Crc32Hash.CrcTable[229] = 3495958263;
			Crc32Hash.CrcTable[230] = 1231636301;
			Crc32Hash.CrcTable[231] = 1047427035;
			Crc32Hash.CrcTable[232] = 2932959818;
			Crc32Hash.CrcTable[233] = 3654703836;
			Crc32Hash.CrcTable[234] = 1088359270;
			Crc32Hash.CrcTable[235] = 936918000;
			Crc32Hash.CrcTable[236] = 2847714899;
			Crc32Hash.CrcTable[237] = 3736837829;
			Crc32Hash.CrcTable[238] = 1202900863;
			Crc32Hash.CrcTable[239] = 817233897;
			Crc32Hash.CrcTable[240] = 3183342108;
			Crc32Hash.CrcTable[241] = 3401237130;
			Crc32Hash.CrcTable[242] = 1404277552;
			Crc32Hash.CrcTable[243] = 615818150;
			Crc32Hash.CrcTable[244] = 3134207493;
			Crc32Hash.CrcTable[245] = 3453421203;
			Crc32Hash.CrcTable[246] = 1423857449;
			Crc32Hash.CrcTable[247] = 601450431;
			Crc32Hash.CrcTable[248] = 3009837614;
			Crc32Hash.CrcTable[249] = 3294710456;
			Crc32Hash.CrcTable[250] = 1567103746;
			Crc32Hash.CrcTable[251] = 711928724;
			Crc32Hash.CrcTable[252] = 3020668471;
			Crc32Hash.CrcTable[253] = 3272380065;
			Crc32Hash.CrcTable[254] = 1510334235;
			Crc32Hash.CrcTable[255] = 755167117;
		}

		/// <summary>
		/// Fills the table before any instance exists or any static member is used, so updates
		/// never see an empty table.
		/// </summary>
		static Crc32Hash()
		{
			Crc32Hash.InitializeTable();
		}

		/// <summary>
		/// A new instance starts at 0, the result for no input. On the first update, 0 XOR
		/// FinalXorMask gives all ones as the internal starting register.
		/// </summary>
		public Crc32Hash()
		{
			this.state = new CrcState();
			uint num = 0;
			this.state.Value = num;
			// Refills the shared table with the same values the static constructor already wrote.
			// This touches every instance's lookups, not just this one's.
			Crc32Hash.InitializeTable();
		}

		/// <summary>
		/// Casting through ulong before long zero-extends the value, so the result is always in
		/// 0..4294967295 and never negative.
		/// </summary>
		public long GetChecksum()
		{
			return (long)((ulong)this.state.Value);
		}

		/// <summary>
		/// Only the low 8 bits of value matter, because the table index is masked with 255. For
		/// example, 0x1FF and 0xFF give the same result, and a negative int is masked the same way
		/// after sign extension.
		/// </summary>
		public void UpdateByte(int value)
		{
			this.state.Value = this.state.Value ^ Crc32Hash.FinalXorMask;
			// Looks up the entry for (register XOR byte) & 255, then XORs it with the register
			// shifted right by 8. This consumes the low byte first and pulls the table entry in at
			// the top.
			this.state.Value = Crc32Hash.CrcTable[(int)((state.Value ^ value) & 255L)] ^ this.state.Value >> 8;
			this.state.Value = this.state.Value ^ Crc32Hash.FinalXorMask;
		}

		/// <summary>
		/// Produces the same result as calling UpdateByte on each byte in turn. The per-byte invert
		/// and re-invert pairs cancel between consecutive bytes, so one inversion at each end of
		/// the whole block is enough.
		/// </summary>
		public void UpdateBlock(byte[] buffer, int offset, int count)
		{
			// Converts the stored finished value back into the internal register form before any
			// bytes are folded in.
			this.state.Value = this.state.Value ^ Crc32Hash.FinalXorMask;
			// Decrements before testing, so the body runs exactly count times, and not at all for
			// 0 or a negative count. Indexing past the end of buffer throws
			// IndexOutOfRangeException partway through, leaving the register in its inverted,
			// partial state.
			while ((count = count - 1) >= 0)
			{
				// Same step as UpdateByte, with offset advanced after each read. The 16777215 mask
				// keeps the low 24 bits of the shifted register, and since the shift already
				// cleared the top 8 bits, the masked value is unchanged.
				uint num = Crc32Hash.CrcTable[((int)this.state.Value ^ buffer[offset++]) & 255] ^ this.state.Value >> 8 & 16777215;
				this.state.Value = num;
			}
			// Re-inverts so the stored value is the finished checksum again and can be read or
			// extended by another call.
			this.state.Value = this.state.Value ^ Crc32Hash.FinalXorMask;
		}

		/// <summary>
		/// Returns the checksum most significant byte first. For example, a checksum of 0x12345678
		/// yields {0x12, 0x34, 0x56, 0x78}.
		/// </summary>
		public byte[] GetChecksumBytes()
		{
			long num = this.GetChecksum();
			var val = new byte[4];
			for (int i = 0; i < 4; i++)
			{
				// Parsed as (num >> (24 - 8 * i)) & 255, so the shifts are 24, 16, 8 and 0 for i =
				// 0..3. Because GetChecksum never exceeds 32 bits, no higher bits are lost.
				val[i] = (byte)(num >> 24 - 8 * i & 255);
			}
			return val;
		}
	}
}
