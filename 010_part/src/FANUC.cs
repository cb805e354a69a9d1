/*
 * Connects to the controller library, reads and writes its data, and maps each SG handle to a
 * library handle kept in LibHndl. ConnectNC must succeed before the other calls, since it is the
 * only place an entry is stored; every other call looks the handle up through LibHandleOf, and
 * DisconnectNC frees it. The machine builder's data lives in the PMC D area. ReadD and WriteD turn
 * a start address, data type and count into one pmc_rdpmcrng or pmc_wrpmcrng byte range.
 * ReadPerPost and WritePerPost repeat that once per 4000-byte tool-post block. Status, mode,
 * counters and times come from cnc_statinfo and cnc_rdparam.
 */
using System;
using System.Collections;
using System.Linq;
using StarGate.CNC.FwLibNS;

namespace StarGate.DeviceModel
{
    /// <summary>
    /// FANUC controllers (ncType 1 and 3) through the FOCAS library. Each SG handle maps to one
    /// library handle; every library status goes through Module1.MapErrorCode.
    /// </summary>
    public static class FANUC
    {
        /// <summary>
        /// Keys are boxed UInt16 SG handles and values are the ushort handles from
        /// cnc_allclibhndl3. Lookups must use a UInt16 key, because a boxed Int32 with the same
        /// value is a different Hashtable key.
        /// </summary>
        private static Hashtable LibHndl = new Hashtable();

        // PMC area of the machine builder's data (type 9 = D) and where each item sits in it.
        private const short PMC_D = 9;
        private const int D_MACHINE_INFO = 600;     // 6 long words: D600 D604 D608 D612 D616 D620
        private const int D_MODEL_NAME = 640;       // 16 characters
        private const int D_MODEL_TYPE = 656;       // 16 characters
        private const int D_TOOLPOST_NUM = 700;     // byte, then the path of each tool post (bytes)
        private const int D_GEOM_DISP = 710;        // 3 bytes
        private const int D_TOOLPOST = 1000;        // one block of 4000 per tool post:
        /// <summary>
        /// Post p (counting from 0) starts at 1000 + 4000·p. The fields follow one another: 15
        /// longs fill 60 bytes, so units start at +60; 15 more give +120; 75 longs (300 bytes) give
        /// +420; 300 longs (1200 bytes) give +1620. The 225 doubles (1800 bytes) end at +3420,
        /// inside the 4000-byte block. Example: post 1's geometry starts at 1000 + 4000 + 1620 =
        /// 6620.
        /// </summary>
        private const int D_TOOLPOST_SIZE = 4000;   // +0 tools(15 L) +60 units(15 L) +120 mount(75 L) +420 unit data(300 L) +1620 geometry(225 D)
        private const int D_TLC = 20000;            // long words: +0 counter on, +4 tool-life counter on, +8 exchange stop on/start/end hour,
                                                    // +20 bar length, remnant, part length, cut-off width (0.001 mm), parts per bar, bar change time (0.01 s),
                                                    // +44 number of tool-life counters of path 1..3
        private const int D_TLC_COUNTER = 21000;    // tool-life counters: 5000 per path, 100 per counter (17 long words)

        /// <summary>
        /// Returns 0 for a handle that was never connected or has been disconnected, so such calls
        /// reach the library with library handle 0 instead of failing here.
        /// </summary>
        private static ushort LibHandleOf(UInt16 Hndl)
        {
            object h = LibHndl[Hndl];
            return h == null ? (ushort)0 : (ushort)h;
        }

        private static short MapErrorCode(short ret)
        {
            return Module1.MapErrorCode(ret);
        }

        /// <summary>
        /// Does no setup and returns 0 without touching the library or LibHndl.
        /// </summary>
        public static short Initialize()
        {
            return 0;
        }

        /// <summary>
        /// The library handle is stored only when cnc_allclibhndl3 returns 0. A failed connect
        /// leaves any earlier entry for Hndl in place; a successful one replaces it.
        /// </summary>
        public static short ConnectNC(string ip, UInt16 port, Int32 timeout, UInt16 Hndl)
        {
            ushort lib;
            short ret = FwLib.cnc_allclibhndl3(ip, port, timeout, out lib);
            if (ret == 0)
                LibHndl[Hndl] = lib;
            return MapErrorCode(ret);
        }

        /// <summary>
        /// Uses the same library call and table as ConnectNC.
        /// </summary>
        public static short ConnectNC_OC(string ip, UInt16 port, Int32 timeout, UInt16 Hndl)
        {
            return ConnectNC(ip, port, timeout, Hndl);
        }

        /// <summary>
        /// The entry is removed whether or not cnc_freelibhndl succeeds. Afterwards the handle maps
        /// to 0, so a second disconnect passes library handle 0.
        /// </summary>
        public static short DisconnectNC(UInt16 Hndl)
        {
            short ret = FwLib.cnc_freelibhndl(LibHandleOf(Hndl));
            LibHndl.Remove(Hndl);
            return MapErrorCode(ret);
        }

        public static short GetPathNumber(UInt16 Hndl, out Int16 pathNum)
        {
            short path;
            // cnc_getpath returns two values; the first is discarded and only the second reaches
            // the caller as pathNum.
            return MapErrorCode(FwLib.cnc_getpath(LibHandleOf(Hndl), out path, out pathNum));
        }

        /// <summary>CNC series as a number (30 for a 30i, 18 for an 18i, 0 for a 0i).</summary>
        public static short GetCncType(UInt16 Hndl, out Int32 cncType)
        {
            string type;
            short paths;
            short ret = FwLib.cnc_sysinfo(LibHandleOf(Hndl), out type, out paths);
            // Keeps only the leading digits of the type string from cnc_sysinfo: a string starting
            // with 30 gives 30, one starting with 0 gives 0. With no leading digit TryParse fails
            // and cncType is 0. The number of paths is discarded.
            int.TryParse(new string(type.TakeWhile(char.IsDigit).ToArray()), out cncType);
            return MapErrorCode(ret);
        }

        public static short SetCurrentPath(UInt16 Hndl, Int16 pathNo)
        {
            return MapErrorCode(FwLib.cnc_setpath(LibHandleOf(Hndl), pathNo));
        }

        public static short ReadParameter(UInt16 Hndl, UInt16 no, out double dat)
        {
            // no is cast to short, so numbers above 32767 wrap negative; for example 65000 is sent
            // as -536.
            return MapErrorCode(FwLib.cnc_rdparam(LibHandleOf(Hndl), (short)no, 0, out dat));
        }

        public static short ReadDGNDataByte(UInt16 Hndl, UInt16 no, ref SByte dat)
        {
            int v;
            short ret = FwLib.cnc_diagnoss(LibHandleOf(Hndl), (short)no, 0, out v);
            // dat is written only on success, so a failed read leaves the caller's value as it
            // was. The int is cut to its low byte, so 200 becomes -56.
            if (ret == 0)
                dat = (SByte)v;
            return MapErrorCode(ret);
        }

        public static short ReadProgramName(UInt16 Hndl, Int16 pathNo, out string name)
        {
            int no;
            // Set first so that a failed path selection still returns an empty name.
            name = "";
            // Makes pathNo the library's current path before reading the running program. The
            // previous path is not restored, so later calls on this handle act on pathNo.
            short ret = FwLib.cnc_setpath(LibHandleOf(Hndl), pathNo);
            if (ret == 0)
                ret = FwLib.cnc_exeprgname(LibHandleOf(Hndl), out name, out no);
            return MapErrorCode(ret);
        }

        public static short ReadProgramNumber(UInt16 Hndl, Int16 pathNo, ref int no)
        {
            string name;
            // Same path selection as ReadProgramName, but the number is kept and the name dropped.
            // If cnc_setpath fails, cnc_exeprgname is not called and no keeps the caller's value.
            short ret = FwLib.cnc_setpath(LibHandleOf(Hndl), pathNo);
            if (ret == 0)
                ret = FwLib.cnc_exeprgname(LibHandleOf(Hndl), out name, out no);
            return MapErrorCode(ret);
        }

        public static short Rdpdf_subdirn(UInt16 Hndl, string path, out OPDFNFIL num)
        {
            short dirs, files;
            short ret = FwLib.cnc_rdpdf_subdirn(LibHandleOf(Hndl), path, out dirs, out files);
            // num is built even when the call fails, from whatever counts the library returned.
            num = new OPDFNFIL { dir_num = dirs, file_num = files };
            return MapErrorCode(ret);
        }

        public static short Rdpdf_alldir(UInt16 Hndl, ref short num, IPDFADIR info, OPDFADIR[] recv)
        {
            // e is sized to recv, so num passed in should not exceed recv.Length. On return only
            // the first num slots of recv are replaced, and none on failure; later slots keep
            // their old contents.
            FwDirEntry[] e = new FwDirEntry[recv.Length];
            short ret = FwLib.cnc_rdpdf_alldir(LibHandleOf(Hndl), info.path, info.req_num, ref num, e);
            for (int i = 0; ret == 0 && i < num; i++)
            {
                // The entry's timestamp is split into separate short fields down to the second.
                // Kind, name, size and comment pass through unchanged.
                recv[i] = new OPDFADIR
                {
                    data_kind = e[i].Kind, d_f = e[i].Name, size = e[i].Size, comment = e[i].Comment,
                    year = (short)e[i].Time.Year, mon = (short)e[i].Time.Month, day = (short)e[i].Time.Day,
                    hour = (short)e[i].Time.Hour, min = (short)e[i].Time.Minute, sec = (short)e[i].Time.Second
                };
            }
            return MapErrorCode(ret);
        }

        public static short Rdprogdir3_2(UInt16 Hndl, short type, ref int top, ref short num, PDIR3_2[] recv)
        {
            FwDirEntry[] e = new FwDirEntry[recv.Length];
            short ret = FwLib.cnc_rdprogdir3(LibHandleOf(Hndl), type, ref top, ref num, e);
            // top and num go to the library by reference and come back as it leaves them. Each
            // comment is wrapped in parentheses, so ABC becomes (ABC). Seconds are dropped because
            // PRGDATE has no seconds field.
            for (int i = 0; ret == 0 && i < num; i++)
            {
                recv[i] = new PDIR3_2
                {
                    number = e[i].Number, length = e[i].Size, comment = "(" + e[i].Comment + ")",
                    mdate = new PRGDATE { year = (short)e[i].Time.Year, month = (short)e[i].Time.Month, day = (short)e[i].Time.Day, hour = (short)e[i].Time.Hour, minute = (short)e[i].Time.Minute }
                };
            }
            return MapErrorCode(ret);
        }

        /// <summary>
        /// Upstart3 selects programs by a start and end number and Upstart4 by a path. Either one
        /// opens the transfer that Upload then reads and Upend closes.
        /// </summary>
        public static short Upstart3(UInt16 Hndl, short type, int start, int end)
        {
            return MapErrorCode(FwLib.cnc_upstart3(LibHandleOf(Hndl), type, start, end));
        }

        public static short Upstart4(UInt16 Hndl, short type, string path)
        {
            return MapErrorCode(FwLib.cnc_upstart4(LibHandleOf(Hndl), type, path));
        }

        public static short Upload(UInt16 Hndl, ref int n, ref string data)
        {
            // data is overwritten by the library's output even though it is passed by reference.
            short ret = FwLib.cnc_upload(LibHandleOf(Hndl), ref n, out data);
            return MapErrorCode(ret);
        }

        public static short Upend(UInt16 Hndl)
        {
            return MapErrorCode(FwLib.cnc_upend(LibHandleOf(Hndl)));
        }

        /// <summary>
        /// dir may be null: SG.Dwnstart3 passes null and SG.Dwnstart4 passes a folder. After this,
        /// Download sends the data and Dwnend closes the transfer.
        /// </summary>
        public static short Dwnstart(UInt16 Hndl, short type, string dir)
        {
            return MapErrorCode(FwLib.cnc_dwnstart(LibHandleOf(Hndl), type, dir));
        }

        public static short Download(UInt16 Hndl, ref int n, string data)
        {
            return MapErrorCode(FwLib.cnc_download(LibHandleOf(Hndl), ref n, data));
        }

        public static short Dwnend(UInt16 Hndl)
        {
            return MapErrorCode(FwLib.cnc_dwnend(LibHandleOf(Hndl)));
        }

        public static short Getdtailerr(UInt16 Hndl, out OERR err)
        {
            short no, dtno;
            short ret = FwLib.cnc_getdtailerr(LibHandleOf(Hndl), out no, out dtno);
            // err is built whether or not the call succeeds.
            err = new OERR { err_no = no, err_dgn = dtno };
            return MapErrorCode(ret);
        }

        public static short Delete(UInt16 Hndl, int no)
        {
            return MapErrorCode(FwLib.cnc_delete(LibHandleOf(Hndl), no));
        }

        public static short Pdf_del(UInt16 Hndl, string path)
        {
            return MapErrorCode(FwLib.cnc_pdf_del(LibHandleOf(Hndl), path));
        }

        public static short Pdf_slctmain(UInt16 Hndl, string path)
        {
            return MapErrorCode(FwLib.cnc_pdf_slctmain(LibHandleOf(Hndl), path));
        }

        public static short Rdtofsinfo2(UInt16 Hndl, out OTLINF2 info)
        {
            short type, use, enable;
            short ret = FwLib.cnc_rdtofsinfo2(LibHandleOf(Hndl), out type, out use, out enable);
            info = new OTLINF2 { ofs_type = type, use_no = use, ofs_enable = enable };
            return MapErrorCode(ret);
        }

        public static short Rdtofsr(UInt16 Hndl, short sNo, short type, short eNo, short num, short length, out IOTO ofs)
        {
            int[][] d = new int[num][];
            short[] tip = new short[num];
            short ret = FwLib.cnc_rdtofsr(LibHandleOf(Hndl), sNo, type, eNo, length, d, tip);
            // ofs always gets num entries in both layouts; on failure they stay default, with null
            // data.
            ofs = new IOTO { t_ofs_a = new TOFSA[num], t_ofs_b = new TOFSB[num] };
            for (int i = 0; ret == 0 && i < num; i++)
            {
                ofs.t_ofs_a[i] = new TOFSA { data = d[i], tip = tip[i] };
                // Both layouts are filled from the same rows. t_ofs_a holds each row array itself,
                // while t_ofs_b holds a Clone copy, so changing one layout's data does not change
                // the other.
                ofs.t_ofs_b[i] = new TOFSB { data = (int[])d[i].Clone(), tip = tip[i] };
            }
            return MapErrorCode(ret);
        }

        public static short Wrtofsr(UInt16 Hndl, short num, short length, IOTO ofs)
        {
            // The byte length tells the layout: 8 + 20 per offset is layout A, else layout B.
            bool a = length == 8 + 20 * num;
            // Example: num 5 with length 108 (8 + 20·5) selects t_ofs_a. Any other length selects
            // t_ofs_b, whose array must then hold num entries.
            int[][] d = new int[num][];
            short[] tip = new short[num];
            for (int i = 0; i < num; i++)
            {
                d[i] = a ? ofs.t_ofs_a[i].data : ofs.t_ofs_b[i].data;
                tip[i] = a ? ofs.t_ofs_a[i].tip : ofs.t_ofs_b[i].tip;
            }
            // The rows given to cnc_wrtofsr are the caller's own data arrays, not copies.
            return MapErrorCode(FwLib.cnc_wrtofsr(LibHandleOf(Hndl), length, 1, d, tip));
        }

        public static short ReadPMCDataByte(UInt16 Hndl, short adrType, UInt16 adr, out SByte dat)
        {
            double[] v = new double[1];
            // Reads one byte by giving adr as both start and end address, with the byte type 0 as
            // in ReadD. dat is set even on failure, from v[0], which starts at 0.
            short ret = FwLib.pmc_rdpmcrng(LibHandleOf(Hndl), adrType, 0, adr, adr, v);
            dat = (SByte)(int)v[0];
            return MapErrorCode(ret);
        }

        /// <summary>Reads count values of the D area from adr into dst[offset..]; type 0 byte, 2 long, 5 double.</summary>
        private static short ReadD(UInt16 Hndl, int adr, short type, int count, Array dst, int offset)
        {
            // Bytes per element: 1 for type 0, 8 for type 5, 4 otherwise. The end address is adr +
            // count·width − 1; for example, six long words at 600 span 600..623.
            int width = type == 0 ? 1 : type == 5 ? 8 : 4;
            double[] v = new double[count];
            // Both addresses are cast to ushort, so a range that goes past 65535 wraps.
            short ret = FwLib.pmc_rdpmcrng(LibHandleOf(Hndl), PMC_D, type, (ushort)adr, (ushort)(adr + count * width - 1), v);
            for (int i = 0; ret == 0 && i < count; i++)
                dst.SetValue(Convert.ChangeType(v[i], dst.GetType().GetElementType()), offset + i);
            return MapErrorCode(ret);
        }

        /// <summary>Reads one per-tool-post item (at +adr of each post's block) for every post dst holds.</summary>
        private static short ReadPerPost(UInt16 Hndl, int adr, short type, int count, Array dst)
        {
            short ret = 0;
            // The number of posts is dst.Length / count, using integer division. A 30-element
            // array with count 15 covers posts 0 and 1; a 31st element would be left unchanged.
            // The loop stops at the first failing post and leaves later posts untouched.
            for (int p = 0; ret == 0 && p < dst.Length / count; p++)
                ret = ReadD(Hndl, D_TOOLPOST + p * D_TOOLPOST_SIZE + adr, type, count, dst, p * count);
            return ret;
        }

        /// <summary>Writes count values from src[offset..] to the D area at adr (types as ReadD).</summary>
        private static short WriteD(UInt16 Hndl, int adr, short type, int count, Array src, int offset)
        {
            int width = type == 0 ? 1 : type == 5 ? 8 : 4;
            double[] v = new double[count];
            for (int i = 0; i < count; i++)
                v[i] = Convert.ToDouble(src.GetValue(offset + i));
            return MapErrorCode(FwLib.pmc_wrpmcrng(LibHandleOf(Hndl), PMC_D, type, (ushort)adr, (ushort)(adr + count * width - 1), v));
        }

        /// <summary>Writes one per-tool-post item (at +adr of each post's block) for every post src holds.</summary>
        private static short WritePerPost(UInt16 Hndl, int adr, short type, int count, Array src)
        {
            short ret = 0;
            // Same post count and stop-at-first-failure as ReadPerPost, so a failure part way
            // through leaves the earlier posts already written.
            for (int p = 0; ret == 0 && p < src.Length / count; p++)
                ret = WriteD(Hndl, D_TOOLPOST + p * D_TOOLPOST_SIZE + adr, type, count, src, p * count);
            return ret;
        }

        /// <summary>
        /// The offsets, types and counts in these one-line wrappers must match the block layout at
        /// D_TOOLPOST_SIZE; each setter takes the same arguments as its getter.
        /// </summary>
        public static short SetToolNumber(UInt16 Hndl, int[] tNo) { return WritePerPost(Hndl, 0, 2, 15, tNo); }
        public static short SetUnitNumber(UInt16 Hndl, int[] uNum) { return WritePerPost(Hndl, 60, 2, 15, uNum); }
        public static short SetMountPosData(UInt16 Hndl, int[] data) { return WritePerPost(Hndl, 120, 2, 75, data); }
        public static short SetGeometryOffset(UInt16 Hndl, double[] data) { return WritePerPost(Hndl, 1620, 5, 225, data); }

        public static short GetToolPostNumber(UInt16 Hndl, out short num)
        {
            short[] v = new short[1];
            // Reads through a short[] so that ReadD converts the byte to short. num is 0 on
            // failure because v is not written then.
            short ret = ReadD(Hndl, D_TOOLPOST_NUM, 0, 1, v, 0);
            num = v[0];
            return ret;
        }

        public static short GetPathNoOfToolPost(UInt16 Hndl, short[] pathNo)
        {
            // One byte per post, starting right after the post count at D700, so pathNo.Length
            // decides how many posts are read; a length of 2 reads D701 and D702.
            return ReadD(Hndl, D_TOOLPOST_NUM + 1, 0, pathNo.Length, pathNo, 0);
        }

        public static short GetToolNumber(UInt16 Hndl, int[] tNo) { return ReadPerPost(Hndl, 0, 2, 15, tNo); }
        public static short GetUnitNumber(UInt16 Hndl, int[] uNum) { return ReadPerPost(Hndl, 60, 2, 15, uNum); }
        public static short GetMountPosData(UInt16 Hndl, int[] data) { return ReadPerPost(Hndl, 120, 2, 75, data); }
        /// <summary>
        /// The unit data at +420 (300 long words) is the only per-post item with a getter and no
        /// setter.
        /// </summary>
        public static short GetUsedToolUnitData(UInt16 Hndl, int[] data) { return ReadPerPost(Hndl, 420, 2, 300, data); }
        public static short GetGeometryOffset(UInt16 Hndl, double[] data) { return ReadPerPost(Hndl, 1620, 5, 225, data); }

        public static short GetGeometryDispFlg(UInt16 Hndl, byte[] flg)
        {
            // Reads flg.Length bytes from D710; the layout names three.
            return ReadD(Hndl, D_GEOM_DISP, 0, flg.Length, flg, 0);
        }

        private static short ReadDString(UInt16 Hndl, int adr, out string str)
        {
            byte[] b = new byte[16];
            short ret = ReadD(Hndl, adr, 0, b.Length, b, 0);
            // Reads the fixed 16-byte field and stops at the first zero byte, turning each byte
            // straight into a char. A field with no zero gives all 16 characters; on failure the
            // buffer stays zero, so str is empty.
            str = new string(b.TakeWhile(c => c != 0).Select(c => (char)c).ToArray());
            return ret;
        }

        public static short GetModelName(UInt16 Hndl, out string name) { return ReadDString(Hndl, D_MODEL_NAME, out name); }
        public static short GetModelType(UInt16 Hndl, out string type) { return ReadDString(Hndl, D_MODEL_TYPE, out type); }

        public static short GetMachineInfo(UInt16 Hndl, out int generation, out int version, out int classNo, out int serial, out int bearing, out int motor)
        {
            int[] v = new int[6];
            // The long words at D600, D604 … D620 are handed out in order; on failure all six are
            // 0.
            short ret = ReadD(Hndl, D_MACHINE_INFO, 2, 6, v, 0);
            generation = v[0]; version = v[1]; classNo = v[2]; serial = v[3]; bearing = v[4]; motor = v[5];
            return ret;
        }

        /// <summary>Production counter function: 1 on, 0 off.</summary>
        public static short CheckCounterFunc(UInt16 Hndl, out Int16 on)
        {
            int[] v = new int[1];
            // v is written only on success, so on is 0 after a failed read; the long word is
            // narrowed to short.
            short ret = ReadD(Hndl, D_TLC, 2, 1, v, 0);
            on = (short)v[0];
            return ret;
        }

        /// <summary>Tool-life counter function: 1 on, 0 off.</summary>
        public static short CheckTLCounterFunc(UInt16 Hndl, out Int16 on)
        {
            int[] v = new int[1];
            short ret = ReadD(Hndl, D_TLC + 4, 2, 1, v, 0);
            on = (short)v[0];
            return ret;
        }

        /// <summary>Number of tool-life counters in use on a path (1-3).</summary>
        public static short ReadTLCounterNumber(UInt16 Hndl, Int16 pathNo, out UInt16 num)
        {
            int[] v = new int[1];
            // Path n's count sits at D20044 + 4·(n−1), so path 2 reads D20048. pathNo is not
            // range-checked, so 0 reads D20040.
            short ret = ReadD(Hndl, D_TLC + 44 + 4 * (pathNo - 1), 2, 1, v, 0);
            num = (UInt16)v[0];
            return ret;
        }

        /// <summary>Tool exchange stop (night stop): on/off and its start and end hour.</summary>
        public static short ReadTLCounterStopTime(UInt16 Hndl, out Int16 on, out Int16 startHour, out Int16 endHour)
        {
            int[] v = new int[3];
            // Reads D20008, D20012 and D20016 as flag, start hour and end hour, in that order.
            short ret = ReadD(Hndl, D_TLC + 8, 2, 3, v, 0);
            on = (short)v[0]; startHour = (short)v[1]; endHour = (short)v[2];
            return ret;
        }

        /// <summary>Bar feed data: lengths in mm, parts per bar, bar change time in 0.01 s.</summary>
        public static short ReadBarChgData(UInt16 Hndl, out double barLength, out double remnant, out double partLength, out double cutoffWidth, out int numPart, out int chgTime)
        {
            int[] v = new int[6];
            short ret = ReadD(Hndl, D_TLC + 20, 2, 6, v, 0);
            // The four lengths are stored in 0.001 mm and divided by 1000.0, so 123456 becomes
            // 123.456. Parts per bar and change time pass through unchanged.
            barLength = v[0] / 1000.0; remnant = v[1] / 1000.0; partLength = v[2] / 1000.0; cutoffWidth = v[3] / 1000.0;
            numPart = v[4]; chgTime = v[5];
            return ret;
        }

        /// <summary>The 17 values of tool-life counter no (1..50) of a path (1-3).</summary>
        public static short ReadTLCounterData(UInt16 Hndl, Int16 pathNo, UInt16 no, int[] data)
        {
            // Each path has 5000 bytes holding up to 50 counters of 100 bytes each, and the first
            // 17 long words (68 bytes) of a counter are read. For example, path 2, counter 3
            // starts at 21000 + 5000 + 200 = 26200. data must hold at least 17 elements.
            return ReadD(Hndl, D_TLC_COUNTER + (pathNo - 1) * 5000 + (no - 1) * 100, 2, 17, data, 0);
        }

        /// <summary>Run status in CncDataReader's numbering: 0 cycle stop (hold), 1 automatic run, 3 not running.</summary>
        public static short ReadSignalStatus(UInt16 Hndl, out Int16 run)
        {
            short aut, st, alarm;
            short ret = FwLib.cnc_statinfo(LibHandleOf(Hndl), out aut, out st, out alarm);
            // Only the library's run state is used: 3 gives 1, 2 gives 0, and every other value
            // gives 3.
            run = (short)(st == 3 ? 1 : st == 2 ? 0 : 3);
            return MapErrorCode(ret);
        }

        /// <summary>Operation mode numbered 0 INC, 1 HND, 2 JOG, 3 MDI, 4 DNC, 5 MEM, 6 EDT, 7 TCH, 8 REF, 9 other.</summary>
        public static short GetCncMode(UInt16 Hndl, out Int16 mode)
        {
            // Index = the library's mode: MDI, MEM, none, EDIT, HND, JOG, TJOG, THND, INC, REF, RMT.
            short[] map = { 3, 5, 9, 6, 1, 2, 7, 7, 0, 8, 4 };
            short aut, run, alarm;
            short ret = FwLib.cnc_statinfo(LibHandleOf(Hndl), out aut, out run, out alarm);
            // Example: library mode 1 maps to 5 and mode 4 maps to 1. A negative mode, or one of
            // 11 or more, falls back to 9.
            mode = aut >= 0 && aut < map.Length ? map[aut] : (short)9;
            return MapErrorCode(ret);
        }

        /// <summary>Memory operation: 1 when the mode is MEM.</summary>
        public static short CheckMemoryMode(UInt16 Hndl, out Int16 on)
        {
            short aut, run, alarm;
            short ret = FwLib.cnc_statinfo(LibHandleOf(Hndl), out aut, out run, out alarm);
            // Compares the raw library mode with 1, the MEM index in GetCncMode's table, without
            // going through that table.
            on = (short)(aut == 1 ? 1 : 0);
            return MapErrorCode(ret);
        }

        /// <summary>Setting mode: 1 when parameter writing is enabled (setting parameter 8000, bit 0).</summary>
        public static short CheckSettingMode(UInt16 Hndl, out Int16 on)
        {
            double v;
            short ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 8000, 0, out v);
            // Truncates the parameter value to int and keeps bit 0, so 3 gives 1 and 2 gives 0.
            on = (short)((int)v & 1);
            return MapErrorCode(ret);
        }

        /// <summary>The comment of a program of a path, "" when the program has none or is not there.</summary>
        public static short ReadProgramComment(UInt16 Hndl, Int16 pathNo, string prgName, out string comment)
        {
            comment = "";
            // Path 1, for example, lists //CNC_MEM/USER/PATH1/.
            string dir = "//CNC_MEM/USER/PATH" + pathNo + "/";
            FwDirEntry[] e = new FwDirEntry[100];
            short req = 0, num, ret;
            // Pages through the folder 100 entries at a time, moving req on by the count returned.
            // A page with fewer than 100 entries, or a failed call, ends the loop. A match returns
            // 0 at once without going through MapErrorCode.
            do
            {
                num = 100;
                ret = FwLib.cnc_rdpdf_alldir(LibHandleOf(Hndl), dir, req, ref num, e);
                for (int i = 0; ret == 0 && i < num; i++)
                {
                    if (IsSamePrg(e[i].Name, prgName))
                    {
                        comment = e[i].Comment;
                        return 0;
                    }
                }
                req += num;
            } while (ret == 0 && num == 100);
            // Reached only when no entry matched: comment stays empty and the last library status
            // is mapped.
            return MapErrorCode(ret);
        }

        /// <summary>Same program name; O-numbers compare by number ("O12" is "O0012").</summary>
        private static bool IsSamePrg(string a, string b)
        {
            int x, y;
            // The numeric compare needs both names to start with 'O' and have a numeric tail. A
            // lowercase o or a tail such as 12A falls back to a case-insensitive ordinal compare,
            // so o12 equals O12 but not O0012.
            if (a.Length > 1 && b.Length > 1 && a[0] == 'O' && b[0] == 'O' && int.TryParse(a.Substring(1), out x) && int.TryParse(b.Substring(1), out y))
                return x == y;
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Alarms of a path; num gives the array size in and the count out.</summary>
        public static short ReadAlarmMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, Int32[] no, String[] prefix, String[] msg, String[] addMsg1, String[] addMsg2)
        {
            string[][] a = null;
            // The path is selected first and stays selected. If that fails, the alarm read is
            // skipped and FillMessages reports the failure with num set to 0.
            short ret = FwLib.cnc_setpath(LibHandleOf(Hndl), pathNo);
            if (ret == 0)
                ret = FwLib.cnc_rdalmmsg(LibHandleOf(Hndl), out a);
            return FillMessages(ret, a, ref num, no, prefix, msg, addMsg1, addMsg2);
        }

        /// <summary>Operator messages of a path; num gives the array size in and the count out.</summary>
        public static short ReadOperatorMessage(UInt16 Hndl, Int16 pathNo, ref UInt16 num, Int32[] no, String[] prefix, String[] msg)
        {
            string[][] a = null;
            short ret = FwLib.cnc_setpath(LibHandleOf(Hndl), pathNo);
            if (ret == 0)
                ret = FwLib.cnc_rdopmsg(LibHandleOf(Hndl), out a);
            // Passing null for the two extra arrays makes FillMessages read only the first three
            // fields of each message.
            return FillMessages(ret, a, ref num, no, prefix, msg, null, null);
        }

        private static short FillMessages(short ret, string[][] a, ref UInt16 num, Int32[] no, String[] prefix, String[] msg, String[] add1, String[] add2)
        {
            if (ret != 0)
            {
                // On failure num becomes 0 and all arrays are left untouched.
                num = 0;
                return MapErrorCode(ret);
            }
            // num is clamped to the smaller of the caller's capacity and the number of messages.
            // Capacity 10 with 3 alarms gives 3; capacity 2 with 5 alarms gives 2, and the rest
            // are dropped. Each message needs at least three fields, or five when the extra arrays
            // are given.
            num = (UInt16)Math.Min(num, a.Length);
            for (int i = 0; i < num; i++)
            {
                // A number that does not parse leaves no[i] at 0.
                int.TryParse(a[i][0], out no[i]);
                prefix[i] = a[i][1];
                msg[i] = a[i][2];
                if (add1 != null) add1[i] = a[i][3];
                if (add2 != null) add2[i] = a[i][4];
            }
            return 0;
        }

        /// <summary>Cycle time of the last automatic operation (parameters 6757 ms, 6758 min).</summary>
        public static short ReadCycleTime(UInt16 Hndl, out Int16 hour, out Int16 min, out Int16 sec, out Int16 msec)
        {
            double ms = 0, m = 0;
            short ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6757, 0, out ms);
            // The minutes parameter is read only if the milliseconds read succeeded; otherwise m
            // stays 0.
            if (ret == 0)
                ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6758, 0, out m);
            // Minutes split into hours and minutes, and milliseconds into seconds and
            // milliseconds: 135 min and 42500 ms give 2 h 15 min 42 s 500 ms.
            hour = (short)(m / 60); min = (short)(m % 60); sec = (short)(ms / 1000); msec = (short)(ms % 1000);
            return MapErrorCode(ret);
        }

        /// <summary>Accumulated automatic operation time (parameters 6751 ms, 6752 min).</summary>
        public static short ReadRunningTime(UInt16 Hndl, out Int32 hour, out Int16 min, out Int16 sec, out Int16 msec)
        {
            double ms = 0, m = 0;
            short ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6751, 0, out ms);
            if (ret == 0)
                ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6752, 0, out m);
            // Same split as ReadCycleTime, except that hour is an int here.
            hour = (int)(m / 60); min = (short)(m % 60); sec = (short)(ms / 1000); msec = (short)(ms % 1000);
            return MapErrorCode(ret);
        }

        /// <summary>Part counters: required (6713), machined (6711) and total (6712).</summary>
        public static short ReadCounterDat(UInt16 Hndl, out Int32 preset, out Int32 count, out Int32 total)
        {
            double p = 0, c = 0, t = 0;
            short ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6713, 0, out p);
            // Each read runs only if the previous one succeeded. A failure leaves the later
            // counters at 0 while the earlier ones keep their values; all three doubles are
            // truncated to int.
            if (ret == 0)
                ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6711, 0, out c);
            if (ret == 0)
                ret = FwLib.cnc_rdparam(LibHandleOf(Hndl), 6712, 0, out t);
            preset = (int)p; count = (int)c; total = (int)t;
            return MapErrorCode(ret);
        }
    }
}
