using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using IniParser;
using IniParser.Model;
using PLL_Editor.Model;
using PLL_Setting;

namespace PLL_Editor.Ini
{
    /// <summary>
    /// Reads and writes the [SVO], [TXCLK] and [VCLKM] sections of the settings file. Every other
    /// section, key and comment is kept when the file is written.
    /// </summary>
    public class IniFileHandler
    {
        private const string SECTION_SVO = "SVO";
        private const string SECTION_TXCLK = "TXCLK";
        private const string SECTION_VCLKM = "VCLKM";
        private const string KEY_PREFIX = "INIKEY_";

        private readonly string filePath;
        private readonly FileIniDataParser parser = new FileIniDataParser();
        private readonly IniData data;

        /// <summary>
        /// Fills each INIKEY_X with the text of key X in [SVO]: null where the key is missing, ""
        /// where it has no value.
        /// </summary>
        public IniFileHandler(string filePath)
        {
            this.filePath = filePath;
            parser.Parser.Configuration.AssigmentSpacer = "";
            data = parser.ReadFile(filePath, Encoding.UTF8);
            SVOIni = new SVOIni();
            foreach (PropertyInfo property in typeof(SVOIni).GetProperties())
            {
                property.SetValue(SVOIni, data[SECTION_SVO][property.Name.Substring(KEY_PREFIX.Length)]);
            }
        }

        public SVOIni SVOIni { get; private set; }

        public List<TXCLKItem> GetTXCLKList()
        {
            return ReadEntries(SECTION_TXCLK).Select(e => new TXCLKItem(e.id, (float)e.frequency, e.values)).ToList();
        }

        public List<VCLKMItem> GetVCLKMList()
        {
            return ReadEntries(SECTION_VCLKM).Select(e => new VCLKMItem(e.id, e.frequency, e.values)).ToList();
        }

        public void AddItem(TXCLKItem item)
        {
            AddEntry(SECTION_TXCLK, item.ID, item.Frequency.ToString(CultureInfo.InvariantCulture), item.PLLValues);
        }

        public void AddItem(VCLKMItem item)
        {
            AddEntry(SECTION_VCLKM, item.ID, item.Frequency.ToString(CultureInfo.InvariantCulture), item.PLLValues);
        }

        public void RemoveItem(TXCLKItem item)
        {
            data[SECTION_TXCLK].RemoveKey(item.ID.ToString());
            Save();
        }

        public void RemoveItem(VCLKMItem item)
        {
            data[SECTION_VCLKM].RemoveKey(item.ID.ToString());
            Save();
        }

        /// <summary>
        /// Orders the [TXCLK] and [VCLKM] entries highest frequency first, as the pages list them.
        /// </summary>
        public void SortIni()
        {
            foreach (string section in new[] { SECTION_TXCLK, SECTION_VCLKM })
            {
                List<KeyData> keys = data[section].OrderByDescending(key => ParseFrequency(key.Value.Split(',')[0])).ToList();
                data[section].RemoveAllKeys();
                keys.ForEach(key => data[section].AddKey(key));
            }
            Save();
        }

        /// <summary>
        /// Takes the inputs from the view and the registers from the timing; writes nothing. The
        /// lane count is stored as an index into 1..4 lanes, and MIPI_DATA_RATE is 0 when the
        /// rate was generated, so the next start selects Auto Generate again.
        /// </summary>
        public void SetFromNvVideoTiming(NvVideoTiming timing, VideoView view)
        {
            SVOIni.INIKEY_PICWIDTH = view.ValidWidth.ToString();
            SVOIni.INIKEY_PICHEIGHT = view.ValidHeight.ToString();
            SVOIni.INIKEY_VSYNC = view.VSync.ToString();
            SVOIni.INIKEY_HSYNC = view.HSync.ToString();
            SVOIni.INIKEY_VBP = view.VBackPorch.ToString();
            SVOIni.INIKEY_VFP = view.VFrontPorch.ToString();
            SVOIni.INIKEY_HBP = view.HBackPorch.ToString();
            SVOIni.INIKEY_HFP = view.HFrontPorch.ToString();
            SVOIni.INIKEY_TARGET_FPS = timing.TARGET_FPS.ToString();
            SVOIni.INIKEY_MIPI_PIXEL_FORMAT = timing.PIXEL_FORMAT.ToString();
            SVOIni.INIKEY_VSSP = timing.VSSP.ToString();
            SVOIni.INIKEY_VSPP = timing.VSPP.ToString();
            SVOIni.INIKEY_HSSP = timing.HSSP.ToString();
            SVOIni.INIKEY_HSIP = timing.HSIP.ToString();
            SVOIni.INIKEY_HSPP = timing.HSPP.ToString();
            SVOIni.INIKEY_HSPR = timing.HSPR.ToString();
            SVOIni.INIKEY_DESP = timing.DESP.ToString();
            SVOIni.INIKEY_DEPP = timing.DEPP.ToString();
            SVOIni.INIKEY_DEPR = timing.DEPR.ToString();
            SVOIni.INIKEY_DEIP = timing.DEIP.ToString();
            SVOIni.INIKEY_MIPI_LANECOUNT = (timing.LANE_COUNT - 1).ToString();
            SVOIni.INIKEY_MIPI_DATA_RATE_GENERATED = timing.CLOCK_FREQ.ToString();
            SVOIni.INIKEY_MIPI_DATA_RATE = (timing.GenPLL == null ? timing.CLOCK_FREQ : 0).ToString();
        }

        /// <summary>
        /// Writes each SVOIni value that is not null into its [SVO] key and saves the file.
        /// </summary>
        public void WriteSVOIniKey()
        {
            foreach (PropertyInfo property in typeof(SVOIni).GetProperties())
            {
                string value = (string)property.GetValue(SVOIni);
                if (value != null)
                {
                    data[SECTION_SVO][property.Name.Substring(KEY_PREFIX.Length)] = value;
                }
            }
            Save();
        }

        /// <summary>
        /// Entries are written as ID=Frequency,A,B,C,D,E, the frequency in invariant culture.
        /// </summary>
        private void AddEntry(string section, Guid id, string frequency, PLLValues values)
        {
            data[section].AddKey(id.ToString(), string.Join(",", frequency, values.A, values.B, values.C, values.D, values.E));
            Save();
        }

        private IEnumerable<(Guid id, double frequency, PLLValues values)> ReadEntries(string section)
        {
            foreach (KeyData key in data[section])
            {
                string[] v = key.Value.Split(',');
                yield return (Guid.Parse(key.KeyName), ParseFrequency(v[0]),
                    new PLLValues(int.Parse(v[1]), int.Parse(v[2]), int.Parse(v[3]), int.Parse(v[4]), int.Parse(v[5])));
            }
        }

        private static double ParseFrequency(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private void Save()
        {
            parser.WriteFile(filePath, data, new UTF8Encoding(false));
        }
    }
}
