namespace ApManager {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LicStatusMessage {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LicStatusMessage() {
        }
        
        /// <summary>
        ///   このクラスで使用されるキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ApManager.LicStatusMessage", typeof(LicStatusMessage).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   yyyy/MM/dd に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string dateformat {
            get {
                return ResourceManager.GetString("dateformat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LicenseRegistration に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string form_license {
            get {
                return ResourceManager.GetString("form_license", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Setup Program Activation に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string install_fail {
            get {
                return ResourceManager.GetString("install_fail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   License に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string license {
            get {
                return ResourceManager.GetString("license", resourceCulture);
            }
        }
        
        /// <summary>
        ///   This password is different , please try again. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string regmes_cmp_reg {
            get {
                return ResourceManager.GetString("regmes_cmp_reg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please enter your password. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string regmes_input_pw {
            get {
                return ResourceManager.GetString("regmes_input_pw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Other error. Contact Technical Center. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string regmes_other_err {
            get {
                return ResourceManager.GetString("regmes_other_err", resourceCulture);
            }
        }
        
        /// <summary>
        ///   This password is invalid. Enter again with the password displayed on the license registration screen. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string regmes_pw_error {
            get {
                return ResourceManager.GetString("regmes_pw_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   The setup program is not registered. Contact Technical Center or register your password. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string regmes_sno_error {
            get {
                return ResourceManager.GetString("regmes_sno_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Expired. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string status_exp {
            get {
                return ResourceManager.GetString("status_exp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Invalid licence に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string status_invalid {
            get {
                return ResourceManager.GetString("status_invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ok に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string status_ok {
            get {
                return ResourceManager.GetString("status_ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Expire :  yyyy/MM/dd に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string status_valid {
            get {
                return ResourceManager.GetString("status_valid", resourceCulture);
            }
        }
    }
}
