namespace Hashing {
  internal sealed class Crc32: IDataStream {

    /// <summary>
    /// Shared by every instance and XORed in on entry to and exit from each update, so changing it
    /// alters every checksum computed afterwards, including those already under way.
    /// </summary>
    internal static uint Seed = uint.MaxValue;//uint.MaxValue

    /// <summary>
    /// Filled once by the static constructor with 256 entries. Each update indexes it with the low
    /// byte of the running value XORed with the input byte.
    /// </summary>
    private static uint[] Table;

    private StreamDecoder3.PositionState pb;

    /// <summary>
    /// Runs once, before any instance is built or any static member is used, so the table is always
    /// complete before the first update.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    static Crc32() {

      ControlPropertySetters.HookResourceResolve();

      // The entries are written in index order from 0 to 255. Removing or reordering a line would
      // shift every later entry and change all checksums.
      unchecked {
        Table = new uint[256];

        long i = 0;
        Table[i++] = 0;
        Table[i++] = 1996959894;
        Table[i++] = 3993919788u;
        Table[i++] = 2567524794u;
        Table[i++] = 124634137;
        Table[i++] = 1886057615;
        Table[i++] = 3915621685u;
        Table[i++] = 2657392035u;
        Table[i++] = 249268274;
        Table[i++] = 2044508324;
        Table[i++] = 3772115230u;
        Table[i++] = 2547177864u;
        Table[i++] = 162941995;
        Table[i++] = 2125561021;
        Table[i++] = 3887607047u;
        Table[i++] = 2428444049u;
        Table[i++] = 498536548;
        Table[i++] = 1789927666;
        Table[i++] = 4089016648u;
        Table[i++] = 2227061214u;
        Table[i++] = 450548861;
        Table[i++] = 1843258603;
        Table[i++] = 4107580753u;
        Table[i++] = 2211677639u;
        Table[i++] = 325883990;
        Table[i++] = 1684777152;
        Table[i++] = 4251122042u;
        Table[i++] = 2321926636u;
        Table[i++] = 335633487;
        Table[i++] = 1661365465;
        Table[i++] = 4195302755u;
        Table[i++] = 2366115317u;
        Table[i++] = 997073096;
        Table[i++] = 1281953886;
        Table[i++] = 3579855332u;
        Table[i++] = 2724688242u;
        Table[i++] = 1006888145;
        Table[i++] = 1258607687;
        Table[i++] = 3524101629u;
        Table[i++] = 2768942443u;
        Table[i++] = 901097722;
        Table[i++] = 1119000684;
        Table[i++] = 3686517206u;
        Table[i++] = 2898065728u;
        Table[i++] = 853044451;
        Table[i++] = 1172266101;
        Table[i++] = 3705015759u;
        Table[i++] = 2882616665u;
        Table[i++] = 651767980;
        Table[i++] = 1373503546;
        Table[i++] = 3369554304u;
        Table[i++] = 3218104598u;
        Table[i++] = 565507253;
        Table[i++] = 1454621731;
        Table[i++] = 3485111705u;
        Table[i++] = 3099436303u;
        Table[i++] = 671266974;
        Table[i++] = 1594198024;
        Table[i++] = 3322730930u;
        Table[i++] = 2970347812u;
        Table[i++] = 795835527;
        Table[i++] = 1483230225;
        Table[i++] = 3244367275u;
        Table[i++] = 3060149565u;
        Table[i++] = 1994146192;
        Table[i++] = 31158534;
        Table[i++] = 2563907772u;
        Table[i++] = 4023717930u;
        Table[i++] = 1907459465;
        Table[i++] = 112637215;
        Table[i++] = 2680153253u;
        Table[i++] = 3904427059u;
        Table[i++] = 2013776290;
        Table[i++] = 251722036;
        Table[i++] = 2517215374u;
        Table[i++] = 3775830040u;
        Table[i++] = 2137656763;
        Table[i++] = 141376813;
        Table[i++] = 2439277719u;
        Table[i++] = 3865271297u;
        Table[i++] = 1802195444;
        Table[i++] = 476864866;
        Table[i++] = 2238001368;
        Table[i++] = 4066508878u;
        Table[i++] = 1812370925;
        Table[i++] = 453092731;
        Table[i++] = 2181625025;
        Table[i++] = 4111451223u;
        Table[i++] = 1706088902;
        Table[i++] = 314042704;
        Table[i++] = 2344532202u;
        Table[i++] = 4240017532u;
        Table[i++] = 1658658271;
        Table[i++] = 366619977;
        Table[i++] = 2362670323u;
        Table[i++] = 4224994405u;
        Table[i++] = 1303535960;
        Table[i++] = 984961486;
        Table[i++] = 2747007092u;
        Table[i++] = 3569037538u;
        Table[i++] = 1256170817;
        Table[i++] = 1037604311;
        Table[i++] = 2765210733u;
        Table[i++] = 3554079995u;
        Table[i++] = 1131014506;
        Table[i++] = 879679996;
        Table[i++] = 2909243462u;
        Table[i++] = 3663771856u;
        Table[i++] = 1141124467;
        Table[i++] = 855842277;
        Table[i++] = 2852801631u;
        Table[i++] = 3708648649u;
        Table[i++] = 1342533948;
        Table[i++] = 654459306;
        Table[i++] = 3188396048u;
        Table[i++] = 3373015174u;
        Table[i++] = 1466479909;
        Table[i++] = 544179635;
        Table[i++] = 3110523913u;
        Table[i++] = 3462522015u;
        Table[i++] = 1591671054;
        Table[i++] = 702138776;
        Table[i++] = 2966460450u;
        Table[i++] = 3352799412u;
        Table[i++] = 1504918807;
        Table[i++] = 783551873;
        Table[i++] = 3082640443u;
        Table[i++] = 3233442989u;
        Table[i++] = 3988292384u;
        Table[i++] = 2596254646u;
        Table[i++] = 62317068;
        Table[i++] = 1957810842;
        Table[i++] = 3939845945u;
        Table[i++] = 2647816111u;
        Table[i++] = 81470997;
        Table[i++] = 1943803523;
        Table[i++] = 3814918930u;
        Table[i++] = 2489596804u;
        Table[i++] = 225274430;
        Table[i++] = 2053790376;
        Table[i++] = 3826175755u;
        Table[i++] = 2466906013u;
        Table[i++] = 167816743;
        Table[i++] = 2097651377;
        Table[i++] = 4027552580u;
        Table[i++] = 2265490386;
        Table[i++] = 503444072;
        Table[i++] = 1762050814;
        Table[i++] = 4150417245u;
        Table[i++] = 2154129355;
        Table[i++] = 426522225;
        Table[i++] = 1852507879;
        Table[i++] = 4275313526u;
        Table[i++] = 2312317920;
        Table[i++] = 282753626;
        Table[i++] = 1742555852;
        Table[i++] = 4189708143u;
        Table[i++] = 2394877945;
        Table[i++] = 397917763;
        Table[i++] = 1622183637;
        Table[i++] = 3604390888u;
        Table[i++] = 2714866558u;
        Table[i++] = 953729732;
        Table[i++] = 1340076626;
        Table[i++] = 3518719985u;
        Table[i++] = 2797360999u;
        Table[i++] = 1068828381;
        Table[i++] = 1219638859;
        Table[i++] = 3624741850u;
        Table[i++] = 2936675148u;
        Table[i++] = 906185462;
        Table[i++] = 1090812512;
        Table[i++] = 3747672003u;
        Table[i++] = 2825379669u;
        Table[i++] = 829329135;
        Table[i++] = 1181335161;
        Table[i++] = 3412177804u;
        Table[i++] = 3160834842u;
        Table[i++] = 628085408;
        Table[i++] = 1382605366;
        Table[i++] = 3423369109u;
        Table[i++] = 3138078467u;
        Table[i++] = 570562233;
        Table[i++] = 1426400815;
        Table[i++] = 3317316542u;
        Table[i++] = 2998733608u;
        Table[i++] = 733239954;
        Table[i++] = 1555261956;
        Table[i++] = 3268935591u;
        Table[i++] = 3050360625u;
        Table[i++] = 752459403;
        Table[i++] = 1541320221;
        Table[i++] = 2607071920u;
        Table[i++] = 3965973030u;
        Table[i++] = 1969922972;
        Table[i++] = 40735498;
        Table[i++] = 2617837225u;
        Table[i++] = 3943577151u;
        Table[i++] = 1913087877;
        Table[i++] = 83908371;
        Table[i++] = 2512341634u;
        Table[i++] = 3803740692u;
        Table[i++] = 2075208622;
        Table[i++] = 213261112;
        Table[i++] = 2463272603u;
        Table[i++] = 3855990285u;
        Table[i++] = 2094854071;
        Table[i++] = 198958881;
        Table[i++] = 2262029012u;
        Table[i++] = 4057260610u;
        Table[i++] = 1759359992;
        Table[i++] = 534414190;
        Table[i++] = 2176718541u;
        Table[i++] = 4139329115u;
        Table[i++] = 1873836001;
        Table[i++] = 414664567;
        Table[i++] = 2282248934u;
        Table[i++] = 4279200368u;
        Table[i++] = 1711684554;
        Table[i++] = 285281116;
        Table[i++] = 2405801727u;
        Table[i++] = 4167216745u;
        Table[i++] = 1634467795;
        Table[i++] = 376229701;
        Table[i++] = 2685067896u;
        Table[i++] = 3608007406u;
        Table[i++] = 1308918612;
        Table[i++] = 956543938;
        Table[i++] = 2808555105u;
        Table[i++] = 3495958263u;
        Table[i++] = 1231636301;
        Table[i++] = 1047427035;
        Table[i++] = 2932959818u;
        Table[i++] = 3654703836u;
        Table[i++] = 1088359270;
        Table[i++] = 936918000;
        Table[i++] = 2847714899u;
        Table[i++] = 3736837829u;
        Table[i++] = 1202900863;
        Table[i++] = 817233897;
        Table[i++] = 3183342108u;
        Table[i++] = 3401237130u;
        Table[i++] = 1404277552;
        Table[i++] = 615818150;
        Table[i++] = 3134207493u;
        Table[i++] = 3453421203u;
        Table[i++] = 1423857449;
        Table[i++] = 601450431;
        Table[i++] = 3009837614u;
        Table[i++] = 3294710456u;
        Table[i++] = 1567103746;
        Table[i++] = 711928724;
        Table[i++] = 3020668471u;
        Table[i++] = 3272380065u;
        Table[i++] = 1510334235;
        Table[i++] = 755167117;
      }

    }
    /// <summary>
    /// Starts at zero, so the first update's XOR with Seed begins from all ones.
    /// </summary>
    public Crc32() {
      pb = new StreamDecoder3.PositionState();
      pb.Bits = 0;
    }
    /// <summary>
    /// Holds the finished value after each call, because every update XORs Seed back out before it
    /// returns. Updates can therefore be split across several calls in any grouping.
    /// </summary>
    public long GetValue() {
      long value = pb.Bits;

      return value;
    }
    /// <summary>
    /// Only the low 8 bits of p take part, since the index is masked with 255. For example, 0x1FF
    /// and 0xFF give the same result.
    /// </summary>
    public void UpdateByte(int p) {
      // Undoes the exit XOR of the previous call so that the table step works on the raw running
      // value.
      pb.Bits = pb.Bits ^ Seed;
      pb.Bits = Table[(pb.Bits ^ p) & 255] ^ pb.Bits >> 8;
      pb.Bits = pb.Bits ^ Seed;
    }
    /// <summary>
    /// Equivalent to calling UpdateByte for each of the len bytes starting at offset, but Seed is
    /// XORed in only once for the whole block.
    /// </summary>
    public void ProcessBlock(byte[] p, int offset, int len) {
      // If len is zero or negative, the loop never runs and the two Seed XORs cancel. For example,
      // 0 becomes 0xFFFFFFFF and then 0 again, so the value is unchanged.
      pb.Bits = pb.Bits ^ Seed;
      // Reads p from offset to offset + len - 1. A range that runs past the end of the array
      // throws partway through, after earlier bytes have already changed the value and before Seed
      // is XORed back out.
      while (--len >= 0) {
        // The shifted value is masked to 24 bits before the table entry is XORed in, so the top
        // byte comes only from the table.
        pb.Bits = Table[(pb.Bits ^ p[offset++]) & 255] ^ pb.Bits >> 8 & 0xffffff;
      }
      pb.Bits = pb.Bits ^ Seed;
    }

    /// <summary>
    /// Most significant byte first. For example, a value of 0x12345678 gives the bytes 0x12, 0x34,
    /// 0x56, 0x78.
    /// </summary>
    public byte[] GetHashBytes() {
      byte[] checkBuffer = new byte[4];
      // The cast keeps only the low 32 bits of the value.
      uint rcv = (uint)GetValue();
      for(int i = 0; i < 4; i++) {
        // i = 0 shifts right by 24 to take the top byte, and i = 3 shifts by 0 to take the bottom
        // byte.
        checkBuffer[i] = (byte)(0xFF & (rcv >> (24 - i * 8)));
      }
      return checkBuffer;
    }
  }

}
