namespace PrgMgrAdmin
{
	/// <summary>
	/// A registered machine (msetting.registermcn _id, _name, _group, _group2) with the read and
	/// read/write flags of the user being edited. The property names match the machine grid's
	/// DataPropertyName values.
	/// </summary>
	public class MachineData
	{
		public int id { get; set; }
		public string name { get; set; }
		public string group { get; set; }
		public string group2 { get; set; }
		public bool flgR { get; set; }
		public bool flgRW { get; set; }
	}
}
