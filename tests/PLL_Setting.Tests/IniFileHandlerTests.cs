/*
 * Runs IniFileHandler against a new temp file for each test, written by WriteFile with an [SVO]
 * section, two [TXCLK] entries, one [VCLKM] entry, an unrelated [OTHER] section and a comment.
 * Each test changes the file through one handler and then opens a second handler on the same path,
 * so the assertions check what reached the disk, not the first handler's in-memory data.
 */
using System;
using System.IO;
using System.Linq;
using PLL_Editor.Ini;
using PLL_Editor.Model;
using Xunit;

namespace PLL_Setting.Tests
{
    /// <summary>
    /// The settings file as the view models use it, on files written to a temp folder.
    /// </summary>
    public class IniFileHandlerTests
    {
        /// <summary>
        /// Static, so the keys that WriteFile writes and the IDs the tests expect are the same
        /// values within one run.
        /// </summary>
        private static readonly Guid TX_LOW = Guid.NewGuid();
        private static readonly Guid TX_HIGH = Guid.NewGuid();
        private static readonly Guid VCLKM_ID = Guid.NewGuid();

        private static string WriteFile()
        {
            // A new name on each call, so no two tests share a file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".svo");
            // TX_LOW (297) comes before TX_HIGH (594), so sorting must reverse them. The blank
            // PICHEIGHT gives the "" case and the absent DEPP the null case. The comment,
            // OTHER=keep and [OTHER] test that unrelated content is kept.
            File.WriteAllText(path,
                "; kept comment\n[SVO]\nPICWIDTH=1920\nPICHEIGHT=\nTARGET_FPS=60\nOTHER=keep\n" +
                "[TXCLK]\n" + TX_LOW + "=297,480,500,495,64,1\n" + TX_HIGH + "=594,240,150,297,32,1\n" +
                "[VCLKM]\n" + VCLKM_ID + "=74.25,480,500,495,128,1\n" +
                "[OTHER]\nX=1\n");
            return path;
        }

        [Fact]
        public void ReadsSvoKeysAsNullWhenMissingAndEmptyWhenBlank()
        {
            SVOIni ini = new IniFileHandler(WriteFile()).SVOIni;

            Assert.Equal("1920", ini.INIKEY_PICWIDTH);
            Assert.Equal("", ini.INIKEY_PICHEIGHT);
            // DEPP has no key in [SVO], so reflection sets the property to null rather than "".
            Assert.Null(ini.INIKEY_DEPP);
        }

        [Fact]
        public void ListsEntriesInFileOrder()
        {
            IniFileHandler handler = new IniFileHandler(WriteFile());

            var tx = handler.GetTXCLKList();
            Assert.Equal(new[] { TX_LOW, TX_HIGH }, tx.Select(i => i.ID));
            // The frequency is parsed as a double and cast to float, and 594 is exact in both, so
            // no tolerance is needed.
            Assert.Equal(594f, tx[1].Frequency);
            Assert.Equal(new[] { 240, 150, 297, 32, 1 }, Dividers(tx[1].PLLValues));
            VCLKMItem vclkm = Assert.Single(handler.GetVCLKMList());
            // The bitrate is eight times the stored frequency: 74.25 * 8 = 594.
            Assert.Equal(594, vclkm.Bitrate);
            Assert.Equal(128, vclkm.PLLValues.D);
        }

        [Fact]
        public void AddedAndRemovedItemsAreWrittenToTheFile()
        {
            string path = WriteFile();
            IniFileHandler handler = new IniFileHandler(path);
            // The item is built with explicit dividers, so AddItem writes exactly 1..5 and the
            // read-back can be compared value by value.
            TXCLKItem tx = new TXCLKItem(250.5f, new PLLValues(1, 2, 3, 4, 5));
            VCLKMItem vclkm = new VCLKMItem(77.777, new PLLValues(6, 7, 8, 9, 10));

            handler.AddItem(tx);
            handler.AddItem(vclkm);
            IniFileHandler reread = new IniFileHandler(path);
            Assert.Equal(250.5f, reread.GetTXCLKList().Single(i => i.ID == tx.ID).Frequency);
            VCLKMItem read = reread.GetVCLKMList().Single(i => i.ID == vclkm.ID);
            // Compared without tolerance: the double written with invariant ToString must parse
            // back to the same value.
            Assert.Equal(77.777, read.Frequency);
            Assert.Equal(new[] { 6, 7, 8, 9, 10 }, Dividers(read.PLLValues));

            // Removal matches on the ID string. The VCLKM item is taken from the list so that its
            // ID is the VCLKM_ID key in the file.
            handler.RemoveItem(tx);
            handler.RemoveItem(handler.GetVCLKMList().Single(i => i.ID == VCLKM_ID));
            reread = new IniFileHandler(path);
            // Removing the added item leaves the two original entries in their original file
            // order.
            Assert.Equal(new[] { TX_LOW, TX_HIGH }, reread.GetTXCLKList().Select(i => i.ID));
            Assert.Equal(new[] { vclkm.ID }, reread.GetVCLKMList().Select(i => i.ID));
        }

        [Fact]
        public void SortIniOrdersHighestFirstAndKeepsTheRest()
        {
            string path = WriteFile();
            IniFileHandler handler = new IniFileHandler(path);
            // AddKey appends, so 148.5 follows 74.25 in the file until SortIni reorders the
            // section.
            handler.AddItem(new VCLKMItem(148.5, new PLLValues(480, 500, 495, 64, 1)));

            handler.SortIni();

            IniFileHandler reread = new IniFileHandler(path);
            Assert.Equal(new[] { TX_HIGH, TX_LOW }, reread.GetTXCLKList().Select(i => i.ID));
            Assert.Equal(new[] { 148.5, 74.25 }, reread.GetVCLKMList().Select(i => i.Frequency));
            // Line endings are normalised so the checks hold whichever ending the parser writes.
            string text = File.ReadAllText(path).Replace("\r\n", "\n");
            Assert.Contains("; kept comment", text);
            Assert.Contains("OTHER=keep", text);
            // Sorting clears and rebuilds only [TXCLK] and [VCLKM]; the other section and its key
            // must still be there.
            Assert.Contains("[OTHER]\nX=1", text);
        }

        /// <summary>
        /// Save on the Easy Timing Gen page, then the values the page reads at its next start.
        /// </summary>
        [Theory]
        [InlineData(0.0)]
        [InlineData(1188.0)]
        public void SavedTimingIsReadBack(double listedRate)
        {
            string path = WriteFile();
            IniFileHandler handler = new IniFileHandler(path);
            VideoView view = new VideoView(1920, 1080, 36, 4, 148, 88, 5, 44);
            // 0 selects the constructor without a rate (Auto Generate, GenPLL set), which stores
            // MIPI_DATA_RATE 0. 1188 passes the rate first, GenPLL stays null, and 1188 is stored.
            NvVideoTiming timing = listedRate == 0
                ? new NvVideoTiming(1920, 1080, 60f, 0, 2, 5, 44, 36, 4, 148, 88)
                : new NvVideoTiming(listedRate, 1920, 1080, 60f, 0, 2, 5, 44, 36, 4, 148, 88);

            handler.SetFromNvVideoTiming(timing, view);
            handler.WriteSVOIniKey();

            IniFileHandler reread = new IniFileHandler(path);
            SVOIni ini = reread.SVOIni;
            // Sizes, syncs and porches come from the view; the target FPS 60 and pixel format 0
            // come from the timing.
            Assert.Equal(new[] { "1920", "1080", "5", "44", "36", "4", "148", "88", "60", "0" },
                new[] { ini.INIKEY_PICWIDTH, ini.INIKEY_PICHEIGHT, ini.INIKEY_VSYNC, ini.INIKEY_HSYNC, ini.INIKEY_VBP,
                    ini.INIKEY_VFP, ini.INIKEY_HBP, ini.INIKEY_HFP, ini.INIKEY_TARGET_FPS, ini.INIKEY_MIPI_PIXEL_FORMAT });
            Assert.Equal(new[] { timing.VSSP, timing.VSPP, timing.HSSP, timing.HSIP, timing.HSPP, timing.HSPR, timing.DESP, timing.DEPP, timing.DEPR, timing.DEIP },
                new[] { ini.INIKEY_VSSP, ini.INIKEY_VSPP, ini.INIKEY_HSSP, ini.INIKEY_HSIP, ini.INIKEY_HSPP, ini.INIKEY_HSPR,
                    ini.INIKEY_DESP, ini.INIKEY_DEPP, ini.INIKEY_DEPR, ini.INIKEY_DEIP }.Select(int.Parse));
            // A lane count of 2 is stored as index 1, and looking that index up in 1..4 gives 2
            // back.
            Assert.Equal(2, new[] { 1, 2, 3, 4 }[int.Parse(ini.INIKEY_MIPI_LANECOUNT)]);
            // 1188 in both cases: the auto search for 2 lanes finds 1188, and the listed rate is
            // used unchanged.
            Assert.Equal(1188f, float.Parse(ini.INIKEY_MIPI_DATA_RATE_GENERATED));
            Assert.Equal((float)listedRate, float.Parse(ini.INIKEY_MIPI_DATA_RATE));
            // Writing [SVO] leaves the entry sections and the unknown keys as they were.
            Assert.Equal(2, reread.GetTXCLKList().Count);
            Assert.Single(reread.GetVCLKMList());
            Assert.Contains("OTHER=keep", File.ReadAllText(path));
        }

        /// <summary>
        /// Flattens the five dividers so that Assert.Equal compares them element by element.
        /// </summary>
        private static int[] Dividers(PLLValues v)
        {
            return new[] { v.A, v.B, v.C, v.D, v.E };
        }
    }
}
