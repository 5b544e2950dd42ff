namespace PLL_Editor.Model
{
    /// <summary>
    /// Holds the text of each display timing key in the [SVO] section, named INIKEY_ plus the key.
    /// Every property is a settable string with no default, so each stays null until assigned.
    /// </summary>
    public class SVOIni
    {
        #region Settings Keys

        /// <summary>
        /// Picture size keys come first, then MIPI link, sync and porch keys, then the target frame
        /// rate.
        /// </summary>
        public string INIKEY_PICWIDTH { get; set; }
        public string INIKEY_PICHEIGHT { get; set; }

        public string INIKEY_MIPI_LANECOUNT { get; set; }
        public string INIKEY_MIPI_DATA_RATE { get; set; }
        /// <summary>
        /// Kept apart from INIKEY_MIPI_DATA_RATE so a generated data rate has its own key.
        /// </summary>
        public string INIKEY_MIPI_DATA_RATE_GENERATED { get; set; }
        public string INIKEY_MIPI_PIXEL_FORMAT { get; set; }
        public string INIKEY_VSSP { get; set; }
        public string INIKEY_HSSP { get; set; }
        public string INIKEY_HSPP { get; set; }
        public string INIKEY_HSPR { get; set; }
        public string INIKEY_HSIP { get; set; }

        public string INIKEY_DESP { get; set; }
        public string INIKEY_DEIP { get; set; }
        public string INIKEY_VSPP { get; set; }
        public string INIKEY_DEPP { get; set; }
        public string INIKEY_DEPR { get; set; }
        public string INIKEY_VFP { get; set; }
        public string INIKEY_VBP { get; set; }
        public string INIKEY_HFP { get; set; }
        public string INIKEY_HBP { get; set; }
        public string INIKEY_VSYNC { get; set; }
        public string INIKEY_HSYNC { get; set; }
        public string INIKEY_TARGET_FPS { get; set; }

        #endregion
    }
}
