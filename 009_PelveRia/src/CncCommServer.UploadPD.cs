/*
 * Reads tool, offset and machine data from a controller through the SG calls and formats it as the
 * lines of a PD text set. UploadPDStrF is the entry point. It appends sections in a fixed order:
 * path and ADD text, information, tool unit, geometry offsets, and one wear-offset block per path,
 * then a closing "%". The sections after information are chosen by bits in trnsData. GetSupportPD
 * reports which of those bits the connected machine can supply, using the same 0x01 to 0x08
 * values. Every builder returns a short code: 0 is success, and any other value is passed straight
 * back so the caller stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Reflection;
using Npgsql;
using System.Globalization;

using MibeVio;
using StarGate;

namespace PelveRia
{
    public partial class CncCommServer : ICncComm
    {
        /// <summary>
        /// PDデータフォーマット作成
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="prgName">プログラム名リスト</param>
        /// <param name="afStr">ADDファイル文字列</param>
        /// <param name="pdStr">PDファイル文字列</param>
        /// <param name="trnsData">情報区分ビット</param>
        /// <param name="optTrns">オプション区分ビット</param>
        /// <param name="note">注釈</param>
        /// <param name="progS">処理開始%</param>
        /// <param name="progE">処理終了%</param>
        /// <returns>戻り値</returns>
        private short UploadPDStrF(ushort commID, ushort hndl, List<string> prgName,
            string afStr, out List<string> pdStr, byte trnsData, byte optTrns, string note,
            short progS = 0, short progE = 0)
        {
            // Builds the whole PD line list for one connection handle. pdStr is filled section by
            // section, so on an early nonzero return it holds only the sections finished so far.
            // The progress range progS to progE is split into six equal steps. The wear section
            // advances one step per entry of prgName, so its progress can run past progE before
            // the final SetProgress snaps it back.
            pdStr = new List<string>();
            short ret;
            List<string> tmpStr;

            //プログレスバー (プログレスバー表示するので、progE - progSで割り切れない場合あり)
            double progB = (double)(progE - progS) / 6;
            double progMV = (double)progS;       //現在のprogB値
            double progA = progMV + progB;      //現在のprogB+1値


            //パスコメント・ADDファイル取得(プログレスバー 1/6)
            if ((ret = UploadPAStr(commID, hndl, 1, prgName, afStr, out tmpStr, 0, (short)progMV, (short)progA)) != 0)
            {
                // Failure codes from UploadPAStr are returned unchanged, and pdStr is still empty
                // at this point.
                return ret;
            }

            //「%」は変換データに元々存在しないので削除しておく。また、M99、M30を付与する際、不要になる。
            tmpStr.RemoveAt(tmpStr.Count - 1);

            pdStr.AddRange(tmpStr);

            // progMV and progA always bracket the current step. Each section moves both forward by
            // progB before the next one starts.
            progMV = progA;     //現在のprogB値更新
            progA += progB;     //現在のprogB+1値更新


            //情報・注釈取得
            if ((ret = UploadInformationDataF(commID, hndl, (byte)(trnsData |= 0x01),
                1.0, note, out tmpStr)) != 0)
            {
                return ret;
            }

            // The call above ORs 0x01 into trnsData itself. The information bit is therefore
            // always set in the COMPOSITION value, and the bits 0x02, 0x04 and 0x08 tested below
            // are left as given.
            pdStr.AddRange(tmpStr);

            SetProgress(commID, (short)progMV);     //プログレスバー (2/6)


            //工具環境取得
            if ((trnsData & 0x02) != 0)
            {
                // The tool unit section is added only when bit 0x02 is requested. Its lines sit
                // between the information lines and the geometry lines.
                if ((ret = UploadToolUnitF(commID, hndl, out tmpStr)) != 0)
                {
                    return ret;
                }
                pdStr.AddRange(tmpStr);
            }

            SetProgress(commID, (short)progA);      //プログレスバー (3/6)


            // A cancel request ends the build with 1998, and pdStr keeps the sections appended so
            // far. The same check follows each later section.
            if (GetCancel(commID) == true) return 1998;

            progMV = progA;     //現在のprogB値更新
            progA += progB;     //現在のprogB+1値更新

            SetProgress(commID, (short)progMV);     //プログレスバー


            //形状補正取得
            if ((trnsData & 0x04) != 0)
            {
                // The geometry section is added only for bit 0x04. It reads every tool post,
                // whatever prgName holds.
                if ((ret = UploadGeomofsF(commID, hndl, out tmpStr)) != 0)
                {
                    return ret;
                }

                pdStr.AddRange(tmpStr);
            }

            SetProgress(commID, (short)progA);      //プログレスバー (4/6)


            if (GetCancel(commID) == true) return 1998;

            progMV = progA;     //現在のprogB値更新
            progA += progB;     //現在のprogB+1値更新


            //摩耗補正取得
            if ((trnsData & 0x08) != 0)
            {
                // One wear-offset block is built per entry of prgName. Entry i reads path number
                // i+1, so the count of names decides how many paths are read. The names themselves
                // are not used here.
                for (int i = 0; i < prgName.Count; i++)
                {
                    SetProgress(commID, (short)progMV);     //プログレスバー

                    if ((ret = UploadTofsF(commID, hndl, (short)(i + 1), optTrns, out tmpStr)) != 0)
                    {
                        return ret;
                    }

                    pdStr.AddRange(tmpStr);

                    SetProgress(commID, (short)progA);      //プログレスバー (5/6)

                    if (GetCancel(commID) == true) return 1998;

                    progMV = progA;     //現在のprogB値更新
                    progA += progB;     //現在のprogB+1値更新
                }
            }

            // The terminator is added back only after all sections, because the copy that came
            // from UploadPAStr was removed earlier.
            pdStr.Add("%");

            // Forces the bar to the requested end value, since the per-step doubles are truncated
            // to short and the wear loop may overshoot.
            SetProgress(commID, (short)progE);      //プログレスバー(終切れるべき)

            return 0;
        }

        /// <summary>
        /// Explicit interface members only forward to the private overloads of the same shape.
        /// </summary>
        short ICncComm.CncGetSupportPD(ushort commID, int regiID, out byte info)
        {
            return GetSupportPD(commID, regiID, out info);
        }

        short ICncComm.CncGetSupportPD(ushort commID, string ip, ushort port, short ncType, out byte info)
        {
            return GetSupportPD(commID, ip, port, ncType, out info);
        }

        /// <summary>
        /// The async members await the private async counterparts and return their ByteResult as it
        /// is.
        /// </summary>
        async Task<ByteResult> ICncComm.CncGetSupportPDAsync(ushort commID, int regiID)
        {
            return await GetSupportPDAsync(commID, regiID);
        }

        async Task<ByteResult> ICncComm.CncGetSupportPDAsync(ushort commID, string ip, ushort port, short ncType)
        {
            return await GetSupportPDAsync(commID, ip, port, ncType);
        }



        /// <summary>
        /// PDデータ送信可能情報取得処理
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="regiID">PD情報登録ID</param>
        /// <param name="info">処理可能情報</param>
        /// <returns>戻り値</returns>
        private short GetSupportPD(ushort commID, int regiID, out byte info)
        {
            // Looks up ip, port and NC type from the registration ID, then uses the address-based
            // overload. A lookup failure returns its code with info left at 0.
            info = 0;
            short ret, ncType;
            string ip;
            ushort port;

            //登録IDから通信情報取得
            if ((ret = GetCommParam(regiID, out ip, out port, out ncType)) != 0)
            {
                return ret;
            }

            return GetSupportPD(commID, ip, port, ncType, out info);
        }

        /// <summary>
        /// PDデータ送信可能情報取得処理
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="ip">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="ncType">NC種類</param>
        /// <param name="info">処理可能情報</param>
        /// <returns>戻り値</returns>
        private short GetSupportPD(ushort commID, string ip, ushort port, short ncType, out byte info)
        {
            short ret;
            // hndl starts at 0 so the finally block has a defined value to pass to Disconnect if
            // Connect throws before assigning it.
            ushort hndl = 0;
            short device;
            info = 0;

            // Disconnect runs on every exit from this try, including the early return after a
            // failed Connect.
            try
            {
                //NC接続
                if ((ret = Connect(commID, ip, port, timeout, ncType, out hndl, out device)) != 0)
                {
                    return ret;
                }

                ret = GetSupportPD(commID, hndl, ncType, out info);


                // The result is logged with the info byte before the connection is closed.
                DoLog(commID, hndl, ret, MethodBase.GetCurrentMethod().Name, "info=" + info.ToString());

                return ret;
            }
            finally
            {
                //切断
                Disconnect(commID, ref hndl);
            }
        }

        /// <summary>
        /// PDデータ送信可能情報取得処理
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="ncType">NC種類</param>
        /// <param name="info">処理可能情報</param>
        /// <returns>戻り値</returns>
        private short GetSupportPD(ushort commID, ushort hndl, short ncType, out byte info)
        {
            // info stays 0 unless the controller reports at least one tool post.
            info = 0;
            short ret, postNum;

            //工具ポスト数取得
            if ((ret = SG.GetToolPostNumber(hndl, out postNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolPostNumber");

                //スターゲートライトの場合はエラー画面回避
                if (ret == 213)
                {
                    // Return code 213 from GetToolPostNumber is logged but reported as success
                    // with info=0. The caller then sees no PD sections as available instead of
                    // getting an error.
                    return 0;
                }

                return ret;
            }

            if (postNum > 0)
            {
                // The four bits match the trnsData bits that UploadPDStrF tests: 0x01 information,
                // 0x02 tool unit, 0x04 geometry, 0x08 wear. All four are set together.
                info = 0x01;        //情報取得可
                info |= 0x02;        //工具環境取得可
                info |= 0x04;        //形状補正情報取得可
                info |= 0x08;        //摩耗補正情報取得可
            }

            return 0;
        }

        /// <summary>
        /// ビットの状態を取得する(Int32)
        /// </summary>
        /// <param name="data">対象データ</param>
        /// <param name="fBit">判定ビット</param>
        /// <returns>ビットの状態</returns>
        private bool GetBit(int data, byte fBit)
        {
            // The mask is cast to byte, so only bits 0 to 7 of data can be tested. For fBit 8 or
            // more the mask becomes 0 and the result is false.
            byte tmpB = (byte)(1 << fBit);
            if ((data & tmpB) != 0)
            {
                return true;
            }

            return false;
        }
        private bool GetBit(byte data, byte fBit)
        {
            byte tmpB = (byte)(1 << fBit);
            if ((data & tmpB) != 0)
            {
                return true;
            }

            return false;
        }

        private bool GetBit(sbyte data, byte fBit)
        {
            // The sbyte is widened with its sign when masked, so bit 7 of a negative value still
            // tests true, e.g. -128 with fBit 7.
            byte tmpB = (byte)(1 << fBit);
            if ((data & tmpB) != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// ビットを状態をセットする
        /// </summary>
        /// <param name="data">対象データ</param>
        /// <param name="fBit">判定ビット</param>
        /// <param name="fOn">ビットON=true、ビットOFF=false</param>
        private void SetBit(ref byte data, byte fBit, bool fOn)
        {
            // Sets or clears one bit of data in place. fBit above 7 gives a zero mask, so the set
            // does nothing and the clear leaves every bit set.
            byte tmpB = (byte)(1 << fBit);

            if (fOn == true)
                data |= tmpB;
            else
                data &= (byte)~tmpB;
        }

        /// <summary>
        /// 摩耗補正PDデータ作成に必要な機械情報を取得
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="info">取得情報</param>
        /// <returns>戻り値</returns>
        private short GetOfsInfo(ushort commID, ushort hndl, short pathNo, out OfsInfoF info)
        {
            // Collects the formatting and size data that UploadTofsF needs for one path. It sets
            // the current path first, so the parameter and offset reads below apply to pathNo. Any
            // SG failure is logged and returned, and info stays partly filled.
            info = new OfsInfoF();

            short ret;

            //カレントパスセット
            if ((ret = SG.SetCurrentPath(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetCurrentPath");
                return ret;
            }

            //数値表示桁数・単位情報取得
            short decDigitNum = 3;
            short useNum, dataLen, dataType;
            sbyte cBpInfoData;

            //数値表示桁数
            if ((ret = SG.ReadParameterByte(hndl, 5042, out cBpInfoData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "ReadParameterByte");
                return ret;
            }

            // Decimal digits default to 3, and the first set bit among bits 0 to 3 wins. Bit 0
            // gives 2, bit 1 gives 4, bit 2 gives 5, bit 3 gives 6. For example, a value with bits
            // 1 and 3 set gives 4.
            if (GetBit(cBpInfoData, 0) == true)      //桁数取得
            {
                decDigitNum = 2;
            }
            else if (GetBit(cBpInfoData, 1) == true)
            {
                decDigitNum = 4;
            }
            else if (GetBit(cBpInfoData, 2) == true)
            {
                decDigitNum = 5;
            }
            else if (GetBit(cBpInfoData, 3) == true)
            {
                decDigitNum = 6;
            }
            info.digit = decDigitNum;


            //単位情報
            bool isInch = false;     //inchならTrue

            // Bit 2 of this parameter byte selects inch mode. MakeNumStr then formats every value
            // with one more decimal place.
            if ((ret = SG.ReadParameterByte(hndl, 0, out cBpInfoData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "ReadParameterByte");
                return ret;
            }

            if (GetBit(cBpInfoData, 2) == true)           //単位換算取得
            {
                isInch = true;
            }
            info.isInch = isInch;


            //摩耗補正情報取得
            OTLINF2 data = new OTLINF2();
            // The enable bits, offset count and data type come from one Rdtofsinfo2 read and are
            // copied into info unchanged, apart from the count limit below.
            if ((ret = SG.Rdtofsinfo2(hndl, out data)) != 0)
            {
                DoLogSG(commID, hndl, ret, "Rdtofsinfo2");
                return ret;
            }

            info.ofsEnable = data.ofs_enable;

            //摩耗補正数
            useNum = data.use_no;
            // The count is capped at 98, so a path never produces more than 98 G10 lines.
            if (useNum > 98) useNum = 98;       //PSやStarStudioでは摩耗00を送っているので98におさめる

            info.useNum = useNum;

            //摩耗データサイズ
            info.ofsType = data.ofs_type;

            //DCode非対応時代の、0のみ八進、1のみ十進を考慮
            if (data.ofs_type == 0)
            {
                // ofs_type 0 maps to data type -1 and any other type maps to -2. This value is
                // passed to Rdtofsr as the read type.
                dataType = -1;
            }
            else
            {
                dataType = -2;
            }
            info.dataType = dataType;

            //摩耗データのバイト数
            if (data.ofs_type == 0)
            {
                // Buffer length is an 8-byte header plus 20 or 36 bytes per offset. With the cap
                // of 98 this gives at most 1968 or 3536, which fits in a short.
                dataLen = (short)(8 + 20 * useNum);
            }
            else
            {
                dataLen = (short)(8 + 36 * useNum);
            }

            info.length = dataLen;

            return 0;
        }

        /// <summary>
        /// M-Bit(摩耗補正)用データ領域使用サイズに合わせてmemory確保(初期処理)
        /// </summary>
        /// <param name="num">確保サイズ</param>
        /// <param name="data">確保領域</param>
        private void NewMemIOTO(int num, out IOTO data)
        {
            // Allocates num empty entries in both the a-layout and b-layout arrays, so either
            // layout can be indexed up to num-1.
            data = new IOTO();

            data.t_ofs_a = new TOFSA[num];
            for (int i = 0; i < num; i++)
            {
                data.t_ofs_a[i] = new TOFSA();
            }

            data.t_ofs_b = new TOFSB[num];
            for (int i = 0; i < num; i++)
            {
                data.t_ofs_b[i] = new TOFSB();
            }
        }

        /// <summary>
        /// 摩耗補正PDデータ作成
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="pathNo">パスNo(工具ポストNo)</param>
        /// <param name="optTrns">オプション転送</param>
        /// <param name="ofsStr">摩耗補正情報文字列</param>
        /// <returns>戻り値</returns>
        private short UploadTofsF(ushort commID, ushort hndl, short pathNo, byte optTrns, out List<string> ofsStr)
        {
            // Writes one path's wear offsets as a "<TOOLOFS n>" header, one G10 line per offset
            // number, and a closing "M99 ". optTrns bit 0x02 drops X, Y and Z entirely. When that
            // bit is clear, bit 0x01 writes them as zeros.
            ofsStr = new List<string>();
            short ret;
            OfsInfoF ofsInfo;

            //摩耗補正作成情報取得
            if ((ret = GetOfsInfo(commID, hndl, pathNo, out ofsInfo)) != 0)
            {
                return ret;
            }

            //カレントパスセット
            if ((ret = SG.SetCurrentPath(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "SetCurrentPath");
                return ret;
            }

            //摩耗補正取得
            IOTO ofsNC;
            // The offset count from GetOfsInfo sizes the buffers and is also both the read count
            // and the end number of the Rdtofsr range starting at 1.
            NewMemIOTO(ofsInfo.useNum, out ofsNC);

            if ((ret = SG.Rdtofsr(hndl, 1, (short)ofsInfo.dataType, ofsInfo.useNum, ofsInfo.useNum, ofsInfo.length, out ofsNC)) != 0)
            {
                DoLogSG(commID, hndl, ret, "Rdtofsr");
                return ret;
            }

            // The header carries the path number, for example "<TOOLOFS2>" for path 2.
            ofsStr.Add("<TOOLOFS" + pathNo.ToString() + ">");     // 摩耗補正開始認識識別子(パス用)


            for (int i = 0; i < ofsInfo.useNum; i++)
            {
                // Offset numbers are 1-based: index 0 becomes "G10P1".
                string str = "G10P" + (i + 1).ToString();     // 摩耗No

                if (ofsInfo.ofsType == 0)
                {
                    // In S mode only R and Q follow the offset number. In O mode X, Y and Z are
                    // written as literal "0.0" without reading the controller values.
                    if ((optTrns & 0x02) == 0)     //Sモード転送は図形のみ
                    {
                        if ((optTrns & 0x01) != 0)     //Oモード転送はゼロのみ
                        {
                            if ((ofsInfo.ofsEnable & 0x01) != 0) str += "X0.0";
                            if ((ofsInfo.ofsEnable & 0x02) != 0) str += "Y0.0";
                            if ((ofsInfo.ofsEnable & 0x04) != 0) str += "Z0.0";
                        }
                        else
                        {
                            // ofsEnable bits 0x01, 0x02 and 0x04 gate X, Y and Z. In layout a they
                            // come from data[0] to data[2], and R from data[3].
                            if ((ofsInfo.ofsEnable & 0x01) != 0) str += "X" + MakeNumStr(ofsNC.t_ofs_a[i].data[0], ofsInfo.digit, ofsInfo.isInch);  // 補正値 X
                            if ((ofsInfo.ofsEnable & 0x02) != 0) str += "Y" + MakeNumStr(ofsNC.t_ofs_a[i].data[1], ofsInfo.digit, ofsInfo.isInch);  // 補正値 Y
                            if ((ofsInfo.ofsEnable & 0x04) != 0) str += "Z" + MakeNumStr(ofsNC.t_ofs_a[i].data[2], ofsInfo.digit, ofsInfo.isInch);  // 補正値 Z
                        }
                    }

                    // R and Q ignore optTrns and are written in every mode whenever their enable
                    // bits 0x08 and 0x10 are set.
                    if ((ofsInfo.ofsEnable & 0x08) != 0) str += "R" + MakeNumStr(ofsNC.t_ofs_a[i].data[3], ofsInfo.digit, ofsInfo.isInch);    // 補正値 R
                    if ((ofsInfo.ofsEnable & 0x10) != 0) str += "Q" + ofsNC.t_ofs_a[i].tip.ToString();  // TIP種類コード
                }
                else
                {
                    if ((optTrns & 0x02) == 0)     //Sモード転送は図形のみ
                    {
                        if ((optTrns & 0x01) != 0)     //Oモード転送はゼロのみ
                        {
                            if ((ofsInfo.ofsEnable & 0x01) != 0) str += "X0.0";
                            if ((ofsInfo.ofsEnable & 0x02) != 0) str += "Y0.0";
                            if ((ofsInfo.ofsEnable & 0x04) != 0) str += "Z0.0";
                        }
                        else
                        {
                            // Layout b keeps the same axes in data[4] to data[6], with R in
                            // data[7], while tip is read the same way as in layout a.
                            if ((ofsInfo.ofsEnable & 0x01) != 0) str += "X" + MakeNumStr(ofsNC.t_ofs_b[i].data[4], ofsInfo.digit, ofsInfo.isInch);  // 補正値 X
                            if ((ofsInfo.ofsEnable & 0x02) != 0) str += "Y" + MakeNumStr(ofsNC.t_ofs_b[i].data[5], ofsInfo.digit, ofsInfo.isInch);  // 補正値 Y
                            if ((ofsInfo.ofsEnable & 0x04) != 0) str += "Z" + MakeNumStr(ofsNC.t_ofs_b[i].data[6], ofsInfo.digit, ofsInfo.isInch);  // 補正値 Z
                        }
                    }

                    if ((ofsInfo.ofsEnable & 0x08) != 0) str += "R" + MakeNumStr(ofsNC.t_ofs_b[i].data[7], ofsInfo.digit, ofsInfo.isInch);    // 補正値 R
                    if ((ofsInfo.ofsEnable & 0x10) != 0) str += "Q" + ofsNC.t_ofs_b[i].tip.ToString();  // TIP種類コード
                }

                // Every line is padded to an even length. For example, "G10P1X1.5Z0.2R0.4" has 17
                // characters and gets one trailing space.
                if (str.Length % 2 != 0)
                {
                    str += " ";
                }

                ofsStr.Add(str);
            }


            // The wear block ends with "M99 ", which is four characters and so already even.
            ofsStr.Add("M99 ");     // 摩耗補正終切れ通知

            return 0;
        }

        /// <summary>
        /// 文字列の数値を指定条件に合わせて変換する
        /// </summary>
        /// <param name="num">変換対象</param>
        /// <param name="digit">小数点以下桁数</param>
        /// <param name="isInch">単位系インチモードの場合、true</param>
        /// <returns>変換済み文字列</returns>
        private string MakeNumStr(int num, short digit, bool isInch)
        {
            // Treats num as an integer scaled by 10^digit and inserts the decimal point by string
            // slicing. Inch mode adds one digit. Example with digit=3: 12345 becomes "12.345",
            // 1500 becomes "1.500" and then "1.5", and 5 becomes "0.005".
            string makeStr = "";
            bool minus = false;

            if (isInch == true)
            {
                digit += 1;
            }

            string zero = "";
            for (int j = 0; j < digit; j++)
            {
                zero += "0";
            }

            // The all-zero format pads to at least digit characters, so the slicing below always
            // has enough digits after the point. A negative value keeps its sign in front of the
            // padding, e.g. -5 gives "-005".
            makeStr = num.ToString(zero);
            if (makeStr.Substring(0, 1) == "-")
            {
                minus = true;
                makeStr = makeStr.Substring(1);
            }

            // When only the padded digits remain, a leading "0" is added. Otherwise the string is
            // split digit characters from the right.
            if (makeStr.Length == digit)        //小数点位置計算
            {
                makeStr = "0" + "." + makeStr;
            }
            else
            {
                makeStr = makeStr.Substring(0, makeStr.Length - digit) + "." + makeStr.Substring(makeStr.Length - digit, digit);
            }

            // At most digit-1 trailing zeros are removed, so at least one digit stays after the
            // point. For example, 0 with digit 3 goes "0.000" to "0.0".
            for (int j = 1; j < digit; j++)     //文字送りで末尾除去
            {
                if (makeStr.Substring(makeStr.Length - 1, 1) == "0")
                {
                    makeStr = makeStr.Substring(0, makeStr.Length - 1);
                }
            }

            if (minus)
            {
                makeStr = "-" + makeStr;
            }

            return makeStr;
        }

        /// <summary>
        /// 小数点以下桁数付の数値を文字列に変更する
        /// </summary>
        /// <param name="num">変換対象</param>
        /// <param name="digit">小数点以下桁数</param>
        /// <param name="isInch">単位系インチモードの場合、true</param>
        /// <returns>変換済み文字列</returns>
        private string MakeNumStr(double num, short digit, bool isInch)
        {
            // Builds a custom format of "0.0" plus digit-1 optional places. digit 3 gives "0.0##",
            // so 2 prints "2.0" and 1.2345 prints "1.235". Inch mode adds one more "#".
            string makeStr = "0.0";

            if (isInch == true)
            {
                digit += 1;
            }

            for (int i = 1; i < digit; i++)
            {
                makeStr += "#";
            }

            return num.ToString(makeStr);
        }

        /// <summary>
        /// 形状補正PDデータ作成
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="geomStr">形状補正文字列</param>
        /// <returns>戻り値</returns>
        private short UploadGeomofsF(ushort commID, ushort hndl, out List<string> geomStr)
        {
            // Writes geometry offsets for every tool post. The controller data arrives in flat
            // arrays with fixed per-post blocks: 15 tool numbers, 15x20 unit values, 15x15
            // geometry values and 15x5 mount values. The loop moves one post block at a time
            // through these arrays.
            geomStr = new List<string>();

            short ret, i;
            int tNoIdx = 0, uNumIdx = 0, geomIdx = 0, mpIdx = 0;
            short toolPostNum;

            if ((ret = SG.GetToolPostNumber(hndl, out toolPostNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolPostNumber");
                return ret;
            }

            // With no tool posts reported there is nothing to size the arrays with, so the method
            // logs and returns 1912.
            if (toolPostNum < 1)
            {
                DoLog(commID, hndl, 1912, MethodBase.GetCurrentMethod().Name, "");
                return 1912;
            }

            short[] pathNo = new short[toolPostNum];
            if ((ret = SG.GetPathNoOfToolPost(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetPathNoOfToolPost");
                return ret;
            }

            short[] bFlg;
            // The back flags are a fixed five-entry table indexed by post position, not data read
            // from the controller.
            if ((ret = GetToolPostBackFlg(out bFlg)) != 0)
            {
                return ret;
            }

            int[] tNo = new int[toolPostNum * 15];
            if ((ret = SG.GetToolNumber(hndl, tNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolNumber");
                return ret;
            }

            int[] unitData = new int[toolPostNum * 15 * 20];
            if ((ret = SG.GetUsedToolUnitData(hndl, unitData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetUsedToolUnitData");
                return ret;
            }

            double[] geomData = new double[toolPostNum * 15 * 15];
            if ((ret = SG.GetGeometryOffset(hndl, geomData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetGeometryOffset");
                return ret;
            }

            OfsInfoF gInfo;
            // Decimal digits and inch mode are read once from path 1 and used for every post's
            // numbers.
            if ((ret = GetOfsInfo(commID, hndl, 1, out gInfo)) != 0)
            {
                return ret;
            }

            int[] mainData = new int[toolPostNum * 15 * 5];
            if ((ret = SG.GetMountPosData(hndl, mainData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetMountPosData");
                return ret;
            }

            // Three display-flag bytes, one per Q number 1 to 3. Each byte's bits 0 to 2 select X,
            // Y and Z output.
            byte[] gDispFlg = new byte[3];
            if ((ret = SG.GetGeometryDispFlg(hndl, gDispFlg)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetGeometryDispFlg");
                return ret;
            }


            // The geometry block is framed by "<TOOLGEOM>" and a closing "M99 ".
            geomStr.Add("<TOOLGEOM>");     // 形状補正開始認識識別子
            List<string> tmpStr = new List<string>();

            for (i = 0; i < toolPostNum; i++)
            {
                tmpStr.Clear();

                // pathNo[i] is passed as the Q number, and bFlg[i] can replace it with 2 inside
                // the call.
                if ((ret = GetGeomofsStr(tNoIdx, tNo, mpIdx, mainData, uNumIdx, unitData, geomIdx,
                    geomData, gDispFlg, gInfo.digit, gInfo.isInch, pathNo[i], bFlg[i], out tmpStr)) != 0)
                {
                    return ret;
                }
                geomStr.AddRange(tmpStr);
                // These strides must match the array sizes above. For example, post 2 starts at
                // tool index 15, unit index 300, geometry index 225 and mount index 75.
                tNoIdx += 15;
                uNumIdx += 300;
                geomIdx += (15 * 15);
                mpIdx += (15 * 5);
            }
            geomStr.Add("M99 ");     // 摩耗補正終切れ通知

            return 0;
        }

        /// <summary>
        /// 図形補正文字列作成(1工具ポスト)
        /// </summary>
        /// <param name="idxT">工具Noのidx</param>
        /// <param name="tNoDat">工具No</param>
        /// <param name="idxM">装着情報のidx</param>
        /// <param name="mpDat">装着情報</param>
        /// <param name="idxU">ユニットNoのidx</param>
        /// <param name="unitDat">ユニットNo</param>
        /// <param name="idxG">図形補正idx</param>
        /// <param name="geomDat">図形補正</param>
        /// <param name="dispFlg">図形補正表示フラグ</param>
        /// <param name="digit">数値表示桁数</param>
        /// <param name="isInch">フリーハンドウィンドウ単位系</param>
        /// <param name="qNo">図形補正原点番号</param>
        /// <param name="bFlg">1=最後の工具ポスト(サブ)、0=最後の工具ポスト以外</param>
        /// <param name="geomStr">図形補正文字列</param>
        /// <returns>戻り値</returns>
        private short GetGeomofsStr(int idxT, int[] tNoDat, int idxM, int[] mpDat, int idxU, int[] unitDat, int idxG, double[] geomDat,
            byte[] dispFlg, short digit, bool isInch, short qNo, short bFlg, out List<string> geomStr)
        {
            // Builds the geometry lines for the 15 tools of one post, starting at the given
            // offsets in each flat array. A tool is skipped when its number is 0 or less, or when
            // bit 0 of its fourth mount value is set.
            geomStr = new List<string>();
            int tNoIdx = idxT;
            int uNumIdx = idxU;
            int geomIdx = idxG;
            int mpIdx = idxM;
            List<string> tmpStr = new List<string>();
            string tenChar;
            short toolNum;
            int pNum;
            string pTmp;
            short ret;
            byte disp;

            //最終工具ポスト(スライド主軸)非表示
            if (bFlg == 1)
            {
                // For a back-flagged post the Q number is forced to 2, whatever its path number,
                // which also picks the second display-flag byte.
                qNo = 2;
            }

            if (dispFlg.Length < 3)
            {
                return 1999;
            }

            // qNo selects the display-flag byte, so it must be 1 to 3.
            disp = dispFlg[qNo - 1];

            //1工具ポスト分繰り返し (15工具)
            for (int i = 0; i < 15; i++)
            {
                tmpStr.Clear();

                //格納工具No.が0以下、装着情報のOn/Offが1の場合、出力しない
                if (tNoDat[tNoIdx] > 0)
                {
                    if (GetBit(mpDat[mpIdx + 3], (byte)0) == false)
                    {
                        // The first of the tool's 20 unit values encodes the unit count. 0 means a
                        // single unit. Other values from 1000 to 9999 are decoded by digit, and
                        // anything else fails with 1912.
                        pNum = unitDat[uNumIdx];
                        if (pNum == 0)
                        {
                            toolNum = 1;
                            tenChar = "0";
                        }
                        else if (pNum > 999 && pNum < 10000)
                        {
                            // Worked example: 1232 gives "1232". The fourth digit 2 is the unit
                            // count and the third digit "3" becomes tenChar, so the lines are
                            // numbered 31 and 32.
                            pTmp = unitDat[uNumIdx].ToString();
                            if (pTmp.Length != 4)
                            {
                                return 1999;
                            }

                            if (short.TryParse(pTmp.Substring(3, 1), out toolNum) != true)
                            {
                                DoLog("Err=" + 1912 + " func=" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                                return 1912;
                            }

                            if (toolNum == 0)
                            {
                                toolNum = 1;
                            }

                            // A count digit of 0 is treated as 1, and a single unit always uses
                            // tenChar "0". tenChar is then unused, because the per-tool builder
                            // writes "00".
                            if (toolNum == 1)
                            {
                                tenChar = "0";
                            }
                            else
                            {
                                tenChar = pTmp.Substring(2, 1);
                            }
                        }
                        else
                        {
                            DoLog("Err=" + 1912 + " func=" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                            return 1912;
                        }

                        // The twelfth unit value, at offset 11, is passed as rotAxis. When it is
                        // positive an A value is added.
                        if ((ret = GetGeomofsStr(tNoDat[tNoIdx], toolNum, tenChar, geomIdx, geomDat, disp,
                            digit, isInch, unitDat[uNumIdx + 11], qNo, out tmpStr)) != 0)
                        {
                            return ret;
                        }

                        geomStr.AddRange(tmpStr);
                    }
                }

                // The indexes advance for every tool, including skipped ones, so they stay aligned
                // with the 1, 20, 15 and 5 values per tool.
                tNoIdx++;
                uNumIdx += 20;
                geomIdx += 15;
                mpIdx += 5;
            }

            return 0;
        }

        /// <summary>
        /// 図形補正文字列作成(1工具)
        /// </summary>
        /// <param name="tNo">工具No</param>
        /// <param name="toolNum">ユニット個数</param>
        /// <param name="tenChar">10桁用文字</param>
        /// <param name="idxG">図形補正idx</param>
        /// <param name="geomDat">図形補正</param>
        /// <param name="dispFlg">図形補正表示フラグ</param>
        /// <param name="digit">数値表示桁数</param>
        /// <param name="isInch">フリーハンドウィンドウ単位系</param>
        /// <param name="geomStr">図形補正文字列</param>
        /// <returns>戻り値</returns>
        private short GetGeomofsStr(int tNo, short toolNum, string tenChar, int idxG, double[] geomDat, byte dispFlg, short digit, bool isInch, int rotAxis, short qNo, out List<string> geomStr)
        {
            //pda_base.ccp PRGDCOEFF→PRGDCファイル1行ずつ決めるフォーマットで作成している
            //PRGDCファイル作成時の幾何ユニット数には工具番号使用ユニットのユニット数を使用しているので、
            //set_file → G264T1Q1
            //         ┗G264T1Q2
            //対応。

            geomStr = new List<string>();
            string tmpStr;
            int geomIdx = idxG;

            // Writes one G265 line per unit. The unit code is "00" for a single unit, otherwise
            // tenChar plus the 1-based unit number. For example, tool 5 with tenChar "3" and two
            // units gives "G265T531..." and "G265T532...".
            for (short i = 0; i < toolNum; i++)
            {
                //①工具
                tmpStr = "G265T" + tNo.ToString();

                //②幾何ユニット
                if (toolNum == 1)
                {
                    tmpStr += "00";
                }
                else
                {
                    // The "0" format prints unit numbers of 10 or more in full, so the code then
                    // has three characters.
                    tmpStr += tenChar + (i + 1).ToString("0");
                }

                //図形補正
                tmpStr += GetGeomofsStr(geomIdx, geomDat, dispFlg, digit,
                    isInch, rotAxis, qNo);

                // Like the wear lines, each geometry line is padded to an even length.
                if (tmpStr.Length % 2 != 0)
                {
                    tmpStr += " ";
                }

                geomStr.Add(tmpStr);

                // Each unit takes the next three geometry values for X, Y and Z, so unit 2 of a
                // tool starting at 15 reads 18 to 20.
                geomIdx += 3;
            }

            return 0;
        }

        /// <summary>
        /// Builds the value part of one unit line from the display-flag byte. Each of X, Y and Z
        /// appears only when its bit is set, then an optional A and always a Q.
        /// </summary>
        private string GetGeomofsStr(int idx, double[] geomDat, byte dispFlg, short digit,
            bool isInch, int rotAxis, short qNo)
        {
            string str = "";

            // Bits 0x01, 0x02 and 0x04 of the chosen display byte select X, Y and Z. With a flag
            // byte of 0 only the Q part is written.
            if ((dispFlg & 0x01) != 0)
            {
                str += "X" + MakeNumStr(geomDat[idx], digit, isInch);
            }

            if ((dispFlg & 0x02) != 0)
            {
                str += "Y" + MakeNumStr(geomDat[idx + 1], digit, isInch);
            }

            if ((dispFlg & 0x04) != 0)
            {
                str += "Z" + MakeNumStr(geomDat[idx + 2], digit, isInch);
            }


            //B軸を考慮していないが、サポートしない。

            if (rotAxis > 0)
            {
                // The A value is read at offset 12 from the tool's 15-value block start, so every
                // unit of the tool uses the same A value.
                str += "A" + geomDat[idx - idx % 15 + 12].ToString("0.0");
            }

            // Q carries the post's path number, or 2 for a back-flagged post.
            str += "Q" + qNo.ToString();

            return str;
        }

        /// <summary>
        /// 工具環境PDデータ作成
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="unitStr">工具環境情報文字列</param>
        /// <returns>戻り値</returns>
        private short UploadToolUnitF(ushort commID, ushort hndl, out List<string> unitStr)
        {
            // Writes one "G264T<tool>Q<unit>" line per shown tool, framed by "<TOOLUNIT>" and "M99
            // ". It reads the same per-post tool-number and mount arrays as the geometry builder,
            // plus 15 unit numbers per post.
            unitStr = new List<string>();

            short ret, i;
            int tNoIdx = 0, mpIdx = 0, uNumIdx = 0;

            short toolPostNum;
            if ((ret = SG.GetToolPostNumber(hndl, out toolPostNum)) != 0)	//B軸含む
            {
                DoLogSG(commID, hndl, ret, "GetToolPostNumber");
                return ret;
            }

            // Unlike the geometry builder, a count below 1 returns 1999 without logging.
            if (toolPostNum < 1)
            {
                return 1999;
            }

            short[] pathNo = new short[toolPostNum];
            if ((ret = SG.GetPathNoOfToolPost(hndl, pathNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetPathNoOfToolPost");
                return ret;
            }

            short[] bFlg;
            if ((ret = GetToolPostBackFlg(out bFlg)) != 0)
            {
                return ret;
            }

            int[] tNo = new int[toolPostNum * 15];
            if ((ret = SG.GetToolNumber(hndl, tNo)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetToolNumber");
                return ret;
            }

            int[] uNum = new int[toolPostNum * 15];
            if ((ret = SG.GetUnitNumber(hndl, uNum)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetUnitNumber");
                return ret;
            }

            int[] mainData = new int[toolPostNum * 15 * 5];
            if ((ret = SG.GetMountPosData(hndl, mainData)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetMountPosData");
                return ret;
            }

            unitStr.Add("<TOOLUNIT>");


            List<string> tmpStr;
            for (i = 0; i < toolPostNum; i++)       //工具ポスト単位
            {
                //パス0非対応色替時以下処理必要
                if (((pathNo[i] == 1 || pathNo[i] == 3) && bFlg[i] == 0) ||
                    (pathNo[i] == 2))
                {
                    // A post is written when its path is 1 or 3 and its back flag is 0, or when
                    // its path is 2. For example, the third post has flag 1, so it is written only
                    // if its path number is 2.
                    if ((ret = GetToolUnitStr(tNoIdx, tNo, mpIdx, mainData, uNumIdx, uNum, out tmpStr)) != 0)
                    {
                        return ret;
                    }

                    unitStr.AddRange(tmpStr);
                }

                // Offsets advance even for posts that were not written, so later posts still read
                // their own blocks.
                tNoIdx += 15;
                mpIdx += 75;
                uNumIdx += 15;
            }

            unitStr.Add("M99 ");     // 工具環境終切れ通知

            return 0;
        }

        /// <summary>
        /// 工具環境PDデータ作成(1工具ポスト)
        /// </summary>
        /// <param name="idxT">工具Noのidx</param>
        /// <param name="tNoDat">工具No</param>
        /// <param name="idxM">装着情報のidx</param>
        /// <param name="mpDat">装着情報</param>
        /// <param name="idxU">ユニットNoのidx</param>
        /// <param name="uNum">ユニットNo</param>
        /// <param name="unitStr">工具環境情報文字列</param>
        /// <returns>戻り値</returns>
        private short GetToolUnitStr(int idxT, int[] tNoDat, int idxM, int[] mpDat, int idxU, int[] uNum, out List<string> unitStr)
        {
            // Covers the 15 tools of one post. Here the skip test uses bit 1 of the fourth mount
            // value, while the geometry builder uses bit 0.
            unitStr = new List<string>();
            string str = "";
            int tNoIdx = idxT;
            int mpIdx = idxM;
            int uNumIdx = idxU;

            //1工具ポスト分繰り返し (15工具)
            for (int i = 0; i < 15; i++)
            {
                //格納工具No.が0以下、装着情報のOn/Offが1の場合、出力しない
                if (tNoDat[tNoIdx] > 0)
                {
                    if (GetBit(mpDat[mpIdx + 3], (byte)1) == false)
                    {
                        //格納工具No.
                        str = "G264T" + tNoDat[tNoIdx].ToString();

                        //幾何ユニット番号Q
                        str += "Q" + uNum[uNumIdx].ToString();

                        // The even-length padding matches the other PD lines. For example,
                        // "G264T12Q3" gets one space.
                        if (str.Length % 2 != 0)
                        {
                            str += " ";
                        }
                        unitStr.Add(str);
                    }
                }
                tNoIdx++;
                mpIdx += 5;
                uNumIdx += 1;
            }

            return 0;
        }

        /// <summary>
        /// 各工具ポストの背面用(フラグ)取得
        /// </summary>
        /// <param name="bFlg">フラグ</param>
        /// <returns></returns>
        private short GetToolPostBackFlg(out short[] bFlg)
        {
            // Positions 1 and 2 have flag 0 and positions 3 to 5 have flag 1. The method always
            // succeeds.
            bFlg = new short[] { 0, 0, 1, 1, 1 };
            return 0;
        }

        /// <summary>
        /// PDデータ作成(情報)
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="composition">構成PD</param>
        /// <param name="fileVer">ファイルバージョン</param>
        /// <param name="infoStr">情報文字列</param>
        /// <param name="note">注釈</param>
        /// <returns></returns>
        private short UploadInformationDataF(ushort commID, ushort hndl, byte composition,
            double fileVer, string note, out List<string> infoStr)
        {
            // Reads the machine data, then adds the composition bits, the file version and the
            // note. GetInformationDataStr turns the result into lines.
            infoStr = new List<string>();

            short ret;
            InfoPD data;
            if ((ret = GetInformationDataF(commID, hndl, out data)) != 0)
            {
                return ret;
            }

            data.composition = composition;
            data.fileVer = fileVer;

            // An empty note is written as "NONE" so the NOTE line always has a value.
            if (note.Length < 1)	//0は6が飛んでこない。数値と認識している
            {
                data.note = "NONE";
            }
            else
            {
                data.note = note;
            }

            return GetInformationDataStr(data, out infoStr);
        }

        /// <summary>
        /// PDデータ作成用のデータ取得(情報)
        /// </summary>
        /// <param name="commID">通信ID</param>
        /// <param name="hndl">ハンドル</param>
        /// <param name="info">情報</param>
        /// <returns>戻り値</returns>
        private short GetInformationDataF(ushort commID, ushort hndl, out InfoPD info)
        {
            // The model and type strings and the six machine-info numbers are read in turn. The
            // first SG failure is logged and returned with info partly filled.
            info = new InfoPD();

            short ret;
            int modelJenerationCode;
            int verNumber;
            int classNumber;
            int bearingModelCode;
            int motorModelCode;
            int serialNumber;


            string modelTmp = "";
            //機種名
            if ((ret = SG.GetModelName(hndl, out modelTmp)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetModelName");
                return ret;
            }


            string modelType = "";
            //匠仕様
            if ((ret = SG.GetModelType(hndl, out modelType)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetModelType");
                return ret;
            }

            //機種名
            info.model = modelTmp + " " + modelType;

            // The out parameters arrive in the order generation code, version, class, serial,
            // bearing code, motor code. The assignments below map each to its own InfoPD field.
            if ((ret = SG.GetMachineInfo(hndl, out modelJenerationCode, out verNumber,
                out classNumber, out serialNumber, out bearingModelCode, out motorModelCode)) != 0)
            {
                DoLogSG(commID, hndl, ret, "GetMachineInfo");
                return ret;
            }

            info.serialNo =	serialNumber;
            info.modelCode = modelJenerationCode;
            info.verNo = verNumber;
            info.classNo = classNumber;
            info.modelCode2 = bearingModelCode;
            info.modelCode3 = motorModelCode;

            return 0;
        }

        /// <summary>
        /// PDデータ作成(情報)
        /// </summary>
        /// <param name="info">情報</param>
        /// <param name="infoStr">情報文字列</param>
        /// <returns>戻り値</returns>
        private short GetInformationDataStr(InfoPD info, out List<string> infoStr)
        {
            // Always returns 0. The output is one "<INFORMATION>" header followed by eleven
            // KEY=value lines in a fixed order.
            infoStr = new List<string>();

            infoStr.Add("<INFORMATION>");     // 情報開始認識識別子
            // The composition byte is written as eight binary digits. For example, 0x0F becomes
            // "00001111".
            infoStr.Add("COMPOSITION=" + Convert.ToString(info.composition, 2).PadLeft(8, '0'));
            // The version uses two decimals, so the 1.0 passed by UploadPDStrF is written as
            // "VER=1.00".
            infoStr.Add("VER=" + info.fileVer.ToString("0.00"));	//文字列先でファイルバージョンセット
            // The local time is formatted with en-US culture, so the "/" and ":" separators in the
            // pattern print as those characters whatever the server culture is.
            infoStr.Add("OUTPUT_TIME=" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss",
                (new CultureInfo("en-US"))));                         //出力時間
            infoStr.Add("MODEL=" + info.model);                        //機種名＋匠仕様
            infoStr.Add("NUM=" + info.serialNo);                      //制御BOXシリアル番号
            infoStr.Add("NOTE=" + info.note);
            infoStr.Add("D600=" + info.modelCode);
            infoStr.Add("D604=" + info.verNo);
            infoStr.Add("D608=" + info.classNo);
            infoStr.Add("D616=" + info.modelCode2);
            infoStr.Add("D620=" + info.modelCode3);

            return 0;
        }
    }
}
