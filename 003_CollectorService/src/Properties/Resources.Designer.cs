namespace CollectorService.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CollectorService.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string IDS_DATE {
            get {
                return ResourceManager.GetString("IDS_DATE", resourceCulture);
            }
        }
        
        internal static string IDS_IPADDRESS {
            get {
                return ResourceManager.GetString("IDS_IPADDRESS", resourceCulture);
            }
        }
        
        internal static string IDS_MACHINENAME {
            get {
                return ResourceManager.GetString("IDS_MACHINENAME", resourceCulture);
            }
        }
        
        internal static string IDS_MAIL_ALMHEAD {
            get {
                return ResourceManager.GetString("IDS_MAIL_ALMHEAD", resourceCulture);
            }
        }
        
        internal static string IDS_MAIL_DISCONHEAD {
            get {
                return ResourceManager.GetString("IDS_MAIL_DISCONHEAD", resourceCulture);
            }
        }
        
        internal static string IDS_MAIL_MSGHEAD {
            get {
                return ResourceManager.GetString("IDS_MAIL_MSGHEAD", resourceCulture);
            }
        }
        
        internal static string IDS_MAIL_SUBJECT {
            get {
                return ResourceManager.GetString("IDS_MAIL_SUBJECT", resourceCulture);
            }
        }
        
        internal static string IDS_MAIL_TESTSUBJECT {
            get {
                return ResourceManager.GetString("IDS_MAIL_TESTSUBJECT", resourceCulture);
            }
        }
        
        internal static string IDS_MAIL_TESTTEXT {
            get {
                return ResourceManager.GetString("IDS_MAIL_TESTTEXT", resourceCulture);
            }
        }
        
        internal static string IDS_OPRMSG {
            get {
                return ResourceManager.GetString("IDS_OPRMSG", resourceCulture);
            }
        }
        
        internal static string IDS_TIME {
            get {
                return ResourceManager.GetString("IDS_TIME", resourceCulture);
            }
        }
    }
}
