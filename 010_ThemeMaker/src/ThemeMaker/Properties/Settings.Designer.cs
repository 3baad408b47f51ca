namespace ThemeMaker.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    public sealed partial class Settings :
        global::System.Configuration.ApplicationSettingsBase {
        
        public Settings() {}
        private static Settings defaultInstance = ((Settings)((global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings()))));
        
        private void SettingChangingEventHandler(object sender, global::System.Configuration.SettingChangingEventArgs e) {}
        private void SettingsSavingEventHandler(object sender, global::System.ComponentModel.CancelEventArgs e) {}

        public static Settings Default 
        {
            get { return defaultInstance; }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CaptureFolderPath 
        {
            get { return ((string)(this["CaptureFolderPath"])); }
            set { this["CaptureFolderPath"] = value; }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Both")]
        public string CaptureTypeStr 
        {
            get { return ((string)(this["CaptureTypeStr"])); }
            set { this["CaptureTypeStr"] = value; }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory0 {
            get { return ((string)(this["YamlHistory0"])); }
            set { this["YamlHistory0"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory1 {
            get { return ((string)(this["YamlHistory1"])); }
            set { this["YamlHistory1"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory2 {
            get { return ((string)(this["YamlHistory2"])); }
            set { this["YamlHistory2"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory3 {
            get { return ((string)(this["YamlHistory3"])); }
            set { this["YamlHistory3"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory4 {
            get { return ((string)(this["YamlHistory4"])); }
            set { this["YamlHistory4"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory5 {
            get { return ((string)(this["YamlHistory5"])); }
            set { this["YamlHistory5"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory6 {
            get { return ((string)(this["YamlHistory6"])); }
            set { this["YamlHistory6"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory7 {
            get { return ((string)(this["YamlHistory7"])); }
            set { this["YamlHistory7"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory8 {
            get { return ((string)(this["YamlHistory8"])); }
            set { this["YamlHistory8"] = value; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string YamlHistory9 {
            get { return ((string)(this["YamlHistory9"])); }
            set { this["YamlHistory9"] = value; }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("output")]
        public string ExportFolderName {
            get {
                return ((string)(this["ExportFolderName"]));
            }
            set {
                this["ExportFolderName"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double ColorSetWindowX {
            get {
                return ((double)(this["ColorSetWindowX"]));
            }
            set {
                this["ColorSetWindowX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double ColorSetWindowY {
            get {
                return ((double)(this["ColorSetWindowY"]));
            }
            set {
                this["ColorSetWindowY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double RootWindowX {
            get {
                return ((double)(this["RootWindowX"]));
            }
            set {
                this["RootWindowX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double RootWindowY {
            get {
                return ((double)(this["RootWindowY"]));
            }
            set {
                this["RootWindowY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PreviewSetWindowX {
            get {
                return ((double)(this["PreviewSetWindowX"]));
            }
            set {
                this["PreviewSetWindowX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double PreviewSetWindowY {
            get {
                return ((double)(this["PreviewSetWindowY"]));
            }
            set {
                this["PreviewSetWindowY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double CaptureSetWindowX {
            get {
                return ((double)(this["CaptureSetWindowX"]));
            }
            set {
                this["CaptureSetWindowX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double CaptureSetWindowY {
            get {
                return ((double)(this["CaptureSetWindowY"]));
            }
            set {
                this["CaptureSetWindowY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ExportSetWindowX {
            get {
                return ((double)(this["ExportSetWindowX"]));
            }
            set {
                this["ExportSetWindowX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double ExportSetWindowY {
            get {
                return ((double)(this["ExportSetWindowY"]));
            }
            set {
                this["ExportSetWindowY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double lytviewerX {
            get {
                return ((double)(this["lytviewerX"]));
            }
            set {
                this["lytviewerX"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double lytviewerY {
            get {
                return ((double)(this["lytviewerY"]));
            }
            set {
                this["lytviewerY"] = value;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedLanguage {
            get {
                return ((string)(this["SelectedLanguage"]));
            }
            set {
                this["SelectedLanguage"] = value;
            }
        }
    }
}
