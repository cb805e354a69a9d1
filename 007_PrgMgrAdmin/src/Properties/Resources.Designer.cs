namespace PrgMgrAdmin.Properties
{
	/// <summary>
	/// Typed access to the strings of Properties/Resources.resx (the form of a
	/// StronglyTypedResourceBuilder class).
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("PrgMgrAdmin.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>The message shown when the login ID is already taken.</summary>
		internal static string IDS_ALRDYEXISID
		{
			get { return ResourceManager.GetString("IDS_ALRDYEXISID", resourceCulture); }
		}

		/// <summary>The folder grid's display name column header.</summary>
		internal static string IDS_DISPNAME
		{
			get { return ResourceManager.GetString("IDS_DISPNAME", resourceCulture); }
		}

		/// <summary>The folder grid's path column header.</summary>
		internal static string IDS_FLDRPATH
		{
			get { return ResourceManager.GetString("IDS_FLDRPATH", resourceCulture); }
		}
	}
}
