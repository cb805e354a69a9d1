namespace PrgMgrAdmin
{
	/// <summary>
	/// A login user. _pass holds the salted hash of the password and _salt its salt. _level is 10
	/// full access, 3 read/write or 2 read. The four _level* strings hold the rights as JSON
	/// {"read":[..],"write":[..]}: machine ids, PC data folder ids, group1 names and group2 names.
	/// </summary>
	public class LiUser
	{
		public string _loginid { get; set; }
		public string _name { get; set; }
		public string _pass { get; set; }
		public string _salt { get; set; }
		public int _level { get; set; }
		public string _levelncid { get; set; }
		public string _levelpcid { get; set; }
		public string _levelncgr1 { get; set; }
		public string _levelncgr2 { get; set; }

		public LiUser()
		{
		}

		public LiUser(LiUser src)
		{
			_loginid = src._loginid;
			_name = src._name;
			_pass = src._pass;
			_salt = src._salt;
			_level = src._level;
			_levelncid = src._levelncid;
			_levelpcid = src._levelpcid;
			_levelncgr1 = src._levelncgr1;
			_levelncgr2 = src._levelncgr2;
		}
	}
}
