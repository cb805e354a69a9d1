using System;

namespace StarGate
{
    /// <summary>Number of folders and files in a CNC memory folder (SG.Rdpdf_subdirn).</summary>
    public struct OPDFNFIL
    {
        public int dir_num;
        public int file_num;
    }

    /// <summary>Request of SG.Rdpdf_alldir: the folder, the first entry number, size and list kind.</summary>
    public struct IPDFADIR
    {
        public string path;
        public short req_num;
        public short size_kind;
        public short type;
    }

    /// <summary>One folder entry from SG.Rdpdf_alldir (data_kind 0 folder, 1 file).</summary>
    public struct OPDFADIR
    {
        public short data_kind;
        public short year;
        public short mon;
        public short day;
        public short hour;
        public short min;
        public short sec;
        public int size;
        public string d_f;
        public string comment;
    }

    public struct PRGDATE
    {
        public short year;
        public short month;
        public short day;
        public short hour;
        public short minute;
    }

    /// <summary>One O-number program from SG.Rdprogdir3_2.</summary>
    public struct PDIR3_2
    {
        public int number;
        public int length;
        public string comment;
        public PRGDATE mdate;
    }

    /// <summary>Detail of the last error (SG.Getdtailerr).</summary>
    public struct OERR
    {
        public short err_no;
        public short err_dgn;
    }

    /// <summary>Tool wear offset layout (SG.Rdtofsinfo2).</summary>
    public struct OTLINF2
    {
        public short ofs_type;
        public short use_no;
        public short ofs_enable;
    }

    /// <summary>Tool offset of layout A (data[0..3] = X, Y, Z, R).</summary>
    public struct TOFSA
    {
        public int[] data;
        public short tip;
    }

    /// <summary>Tool offset of layout B (data[4..7] = X, Y, Z, R).</summary>
    public struct TOFSB
    {
        public int[] data;
        public short tip;
    }

    /// <summary>Tool offsets read and written by SG.Rdtofsr / SG.Wrtofsr.</summary>
    public struct IOTO
    {
        public TOFSA[] t_ofs_a;
        public TOFSB[] t_ofs_b;
    }
}
