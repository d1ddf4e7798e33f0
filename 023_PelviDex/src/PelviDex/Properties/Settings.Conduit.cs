namespace PelviDex.Properties {

    // The conduit-run command's last choices (read through RevitMainApp.ModuleSettings).
    internal sealed partial class Settings {

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TSConduitRunPts_NamingOpt {
            get {
                return ((int)(this["TSConduitRunPts_NamingOpt"]));
            }
            set {
                this["TSConduitRunPts_NamingOpt"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TSConduitRunPts_TagLocation {
            get {
                return ((int)(this["TSConduitRunPts_TagLocation"]));
            }
            set {
                this["TSConduitRunPts_TagLocation"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TSConduitRunPts_Direction {
            get {
                return ((int)(this["TSConduitRunPts_Direction"]));
            }
            set {
                this["TSConduitRunPts_Direction"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int TSConduitRunPts_SelectMode {
            get {
                return ((int)(this["TSConduitRunPts_SelectMode"]));
            }
            set {
                this["TSConduitRunPts_SelectMode"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TSConduitRunPts_ByType {
            get {
                return ((bool)(this["TSConduitRunPts_ByType"]));
            }
            set {
                this["TSConduitRunPts_ByType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int TSConduitRunPts_Footage {
            get {
                return ((int)(this["TSConduitRunPts_Footage"]));
            }
            set {
                this["TSConduitRunPts_Footage"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MarkPropertiesPts_Append {
            get {
                return ((bool)(this["MarkPropertiesPts_Append"]));
            }
            set {
                this["MarkPropertiesPts_Append"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Marking_LabelPrefix {
            get {
                return ((string)(this["Marking_LabelPrefix"]));
            }
            set {
                this["Marking_LabelPrefix"] = value;
            }
        }
    }
}
