namespace PrgMgrAdmin
{
	/// <summary>
	/// A PC data folder: serial number, id, display name and path.
	/// </summary>
	public class PcDataFolder
	{
		public int _sno { get; set; }
		public int _id { get; set; }
		public string _name { get; set; }
		public string _path { get; set; }

		public PcDataFolder()
		{
		}

		public PcDataFolder(PcDataFolder src)
		{
			_sno = src._sno;
			_id = src._id;
			_name = src._name;
			_path = src._path;
		}
	}
}
