internal partial class Module1
{
    /// <summary>
    /// Maps a signed code in -17..17 to 0 or a value in 100..131 by table lookup; each listed input
    /// gets its own result, so distinct listed inputs never share an output.
    /// </summary>
    internal static short MapErrorCode(short ferr)
    {
        short r;
        switch (ferr)
        {
            // The three lowest inputs, -17 to -15, give 101 to 103; -14 to -12 have no case and
            // fall through to the default.
            case -17:
                r = 101;
                break;
            case -16:
                r = 102;
                break;
            case -15:
                r = 103;
                break;
            // From -11 through -1 each step up in input adds one to the result, so -11 gives 104
            // and -1 gives 114.
            case -11:
                r = 104;
                break;
            case -10:
                r = 105;
                break;
            case -9:
                r = 106;
                break;
            case -8:
                r = 107;
                break;
            case -7:
                r = 108;
                break;
            case -6:
                r = 109;
                break;
            case -5:
                r = 110;
                break;
            case -4:
                r = 111;
                break;
            case -3:
                r = 112;
                break;
            case -2:
                r = 113;
                break;
            case -1:
                r = 114;
                break;
            // Zero is the only input returned unchanged.
            case 0:
                r = 0;
                break;
            // Inputs 1 through 17 give the input plus 114, continuing the run: 1 gives 115 and 17
            // gives 131.
            case 1:
                r = 115;
                break;
            case 2:
                r = 116;
                break;
            case 3:
                r = 117;
                break;
            case 4:
                r = 118;
                break;
            case 5:
                r = 119;
                break;
            case 6:
                r = 120;
                break;
            case 7:
                r = 121;
                break;
            case 8:
                r = 122;
                break;
            case 9:
                r = 123;
                break;
            case 10:
                r = 124;
                break;
            case 11:
                r = 125;
                break;
            case 12:
                r = 126;
                break;
            case 13:
                r = 127;
                break;
            case 14:
                r = 128;
                break;
            case 15:
                r = 129;
                break;
            case 16:
                r = 130;
                break;
            case 17:
                r = 131;
                break;
            // Any other value, such as -14 to -12, anything above 17 or anything below -17,
            // becomes 100, which no listed case returns.
            default:
                r = 100;
                break;
        }
        // Every branch, the default included, assigns r, so it always holds a value here.
        return r;
    }
}
