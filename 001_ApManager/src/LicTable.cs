/*
 * Holds one record of two integer and five string auto-properties with no logic of its own; each
 * property stays zero or null until a caller sets it.
 */
namespace ApManager
{
    class LicTable
    {
        public int C_sno
        {
            get; set;
        }
        public int C_id
        {
            get; set;
        }
        public string C_value1
        {
            get; set;
        }
        public string C_value2
        {
            get; set;
        }
        public string C_reserve1
        {
            get; set;
        }
        public string C_reserve2
        {
            get; set;
        }
        public string C_reserve3
        {
            get; set;
        }
    }
}
