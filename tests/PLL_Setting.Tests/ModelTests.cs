/*
 * Calls the divider searches and the timing register calculation with the arguments the pages
 * pass. The tests assert the nearest reachable frequency, the derived bitrate and register values,
 * and the NaN result when no PLL fits.
 */
using PLL_Editor.Model;
using Xunit;

namespace PLL_Setting.Tests
{
    /// <summary>
    /// The PLL divider search and the timing registers, called as the pages call them.
    /// </summary>
    public class ModelTests
    {
        [Theory]
        [InlineData(594f, 594f)]
        [InlineData(250.3f, 250.299f)]
        public void TXCLKItemFindsTheNearestFrequency(float input, float expected)
        {
            // 250.3 has no exact divider set; the nearest one found is 250.299, and that equals
            // twice the TXCLK frequency computed from the chosen dividers.
            TXCLKItem item = new TXCLKItem(input);

            Assert.Equal(expected, item.Frequency, 0.0005f);
            Assert.Equal(item.Frequency, item.PLLValues.CalcurateFrequency(item.PLLValues, DATATYPE.TXCLK) * 2, 0.001f);
        }

        /// <summary>
        /// The VCLKM page passes its input, the SVS page the bitrate / 8.
        /// </summary>
        [Theory]
        [InlineData(1188.0 / 8, 148.5)]
        [InlineData(99.999, 99.998)]
        public void VCLKMItemFindsTheNearestFrequency(double input, double expected)
        {
            // The cast through float reproduces a float input. 1188 / 8 = 148.5 is reachable
            // exactly.
            VCLKMItem item = new VCLKMItem((double)(float)input);

            Assert.Equal(expected, item.Frequency, 0.0005);
            Assert.Equal(item.Frequency * 8, item.Bitrate, 0.0005);
            Assert.Equal(1, item.PLLValues.E);
        }

        [Theory]
        [InlineData(148.5f, 148.5f)]
        [InlineData(33.333f, 33.332f)]
        public void VCLKItemFindsTheNearestFrequency(float input, float expected)
        {
            Assert.Equal(expected, new VCLKItem(input).Frequency, 0.0005f);
        }

        /// <summary>
        /// 1080p60 with Auto Generate: YCbCr422 on 2 lanes, and on 3, where the pixels per cycle
        /// must stay fractional.
        /// </summary>
        [Theory]
        [InlineData(2, 1188.0, 11000, 2464000, 44, 2156, 90392, 1240)]
        [InlineData(3, 791.992, 7333, 1642666, 29, 1437, 60261, 506)]
        public void AutoRateTimingSearchesAPLL(int lanes, double clock, int vssp, int vspp, int hssp, int hspp, int desp, int deip)
        {
            // HSPR is 1125 in both rows, which is 1080 + 5 + 36 + 4. With 3 lanes the clock falls
            // to 791.992 and most registers scale with it.
            NvVideoTiming timing = new NvVideoTiming(1920, 1080, 60f, 0, lanes, 5, 44, 36, 4, 148, 88);

            Assert.NotNull(timing.GenPLL);
            Assert.Equal(clock, timing.CLOCK_FREQ, 0.0005);
            Assert.Equal(60, timing.TMP_CALCULATED_FPS, 0.01);
            Assert.Equal(new[] { vssp, vspp, hssp, hssp, hspp, 1125, desp, 960, 1080, deip },
                new[] { timing.VSSP, timing.VSPP, timing.HSSP, timing.HSIP, timing.HSPP, timing.HSPR, timing.DESP, timing.DEPP, timing.DEPR, timing.DEIP });
        }

        [Fact]
        public void ListedRateIsUsedAsItIs()
        {
            // 594 is half of the 1188 that 2-lane 1080p60 needs, so the computed rate is 30 fps.
            // VSSP still matches the 2-lane auto case.
            NvVideoTiming timing = new NvVideoTiming(594.0, 1920, 1080, 60f, 0, 2, 5, 44, 36, 4, 148, 88);

            Assert.Null(timing.GenPLL);
            Assert.Equal(594.0, timing.CLOCK_FREQ);
            Assert.Equal(30, timing.TMP_CALCULATED_FPS, 0.001);
            Assert.Equal(11000, timing.VSSP);
        }

        [Fact]
        public void TooLowEstimateLeavesTheClockUnknown()
        {
            // A 32x24 frame at 1 fps finds no PLL; the clock and FPS are NaN instead of an
            // exception being thrown.
            NvVideoTiming timing = new NvVideoTiming(32, 24, 1f, 0, 4, 1, 1, 1, 1, 1, 1);

            Assert.Null(timing.GenPLL);
            Assert.True(double.IsNaN(timing.CLOCK_FREQ));
            Assert.True(double.IsNaN(timing.TMP_CALCULATED_FPS));
        }
    }
}
