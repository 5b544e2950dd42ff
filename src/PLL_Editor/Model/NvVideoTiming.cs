/*
 * Computes a video mode's timing register values and searches PLL divider sets that reach a
 * requested clock. NvVideoTiming turns active size, porches and sync widths into the VSSP to DEIP
 * counts through CalculateVideoTiming. Its first constructor then asks a VCLKMItem for a clock
 * matching the frame's pixel rate and reruns the calculation at that rate, giving CLOCK_FREQ and
 * TMP_CALCULATED_FPS. PLLValues does the search: it enumerates integer sets, keeps those whose
 * computed frequency is exact or within 0.05 of the target, and stores in A through E the first
 * set that passes a range check, or all zeros. TXCLKItem, VCLKItem and VCLKMItem each run one
 * search and keep the frequency actually reached, floored to three decimals.
 */
using System;
using System.Collections.Generic;

namespace PLL_Editor.Model
{
    /// <summary>
    /// Holds one video mode's timing in register units. The constructors differ in where the clock
    /// comes from: a PLL search, a rate passed in, or no clock when the register values are given
    /// directly.
    /// </summary>
    public class NvVideoTiming
    {
        /// <summary>
        /// Leaves an empty timing. LANE_COUNT, the clock fields and the fps fields keep their
        /// default of 0, and GenPLL stays null.
        /// </summary>
        public NvVideoTiming()
        {
            ACTIVE_WIDTH = 0;
            ACTIVE_HEIGHT = 0;
            VSSP = 0;
            VSPP = 0;
            HSSP = 0;
            HSIP = 0;
            HSPP = 0;
            HSPR = 0;
            DESP = 0;
            DEPP = 0;
            DEPR = 0;
            DEIP = 0;
            PIXEL_FORMAT = 0;
        }

        public NvVideoTiming(int active_width, int active_height, float input_fps, int pixel_format, int lane_count ,int vsync, int hsync, int vbp, int vfp, int hbp, int hfp)
        {
            ACTIVE_WIDTH = active_width;
            ACTIVE_HEIGHT = active_height;
            PIXEL_FORMAT = pixel_format;
            TARGET_FPS = input_fps;
            LANE_COUNT = lane_count;
            // This first pass with a rate of 0 only fills VSSP and VSPP. Its fps result is 0/0,
            // which is NaN, because those were still 0 when it divided.
            CalculateVideoTiming(active_width, active_height, 0, pixel_format, lane_count, vsync, hsync, vbp, vfp, hbp, hfp);
            // Frame size in clock units times fps, divided by 1e6 and then multiplied by 8.
            // Example: VSSP+VSPP = 5580 at 60 fps gives 0.3348 * 8 = 2.6784, which is not above
            // 16, so the PLL search is skipped.
            TMP_CALCULATED_TX_CLOCK_FREQ = (double)(VSSP + VSPP) * input_fps / 1000000.0 * 8;
            if (TMP_CALCULATED_TX_CLOCK_FREQ > 16)
            {
                // Dividing by 8 again means the VCLKM search targets (VSSP+VSPP)*fps/1e6.
                VCLKMItem vItem = new VCLKMItem(TMP_CALCULATED_TX_CLOCK_FREQ / 8); // data rate calcurate
                GenPLL = new PLL(vItem.Frequency, vItem.PLLValues, DATATYPE.VCLKM);
                // GenPLL's frequency times 8 becomes the rate for the second pass.
                double PLLFreq = GenPLL.Frequency * 8;

                // A zero or NaN rate means no usable clock was found, and both outputs become NaN
                // instead of running a second pass.
                if (PLLFreq != 0 && !double.IsNaN(PLLFreq))
                {
                    // Second pass. VSSP and VSPP still hold the first pass's values, so
                    // TMP_CALCULATED_FPS = rate/8 * 1e6 / frame size. The geometry has not
                    // changed, so the register values come out the same.
                    CalculateVideoTiming(active_width, active_height, PLLFreq, pixel_format, lane_count, vsync, hsync, vbp, vfp, hbp, hfp);
                }
                else
                {
                    CLOCK_FREQ = double.NaN;
                    TMP_CALCULATED_FPS = double.NaN;
                }
            }
            else
            {
                // Rates of 16 or below skip the PLL search entirely.
                CLOCK_FREQ = double.NaN;
                TMP_CALCULATED_FPS = double.NaN;
            }
        }

        /// <summary>
        /// Works like the first constructor, but the rate is passed in instead of found by a PLL
        /// search. TMP_CALCULATED_TX_CLOCK_FREQ is still computed and stored, but nothing here uses
        /// it.
        /// </summary>
        public NvVideoTiming(double MIPIRate, int active_width, int active_height, float input_fps, int pixel_format, int lane_count, int vsync, int hsync, int vbp, int vfp, int hbp, int hfp)
        {
            ACTIVE_WIDTH = active_width;
            ACTIVE_HEIGHT = active_height;
            PIXEL_FORMAT = pixel_format;
            LANE_COUNT = lane_count;
            TARGET_FPS = input_fps;
            // The first pass fills VSSP and VSPP so that the second pass can divide by a real
            // frame size when it derives the fps.
            CalculateVideoTiming(active_width, active_height, 0, pixel_format, lane_count, vsync, hsync, vbp, vfp, hbp, hfp);
            TMP_CALCULATED_TX_CLOCK_FREQ = (double)(VSSP + VSPP) * input_fps / 1000000.0 * 8;
            
            if (MIPIRate != 0 && !double.IsNaN(MIPIRate))
            {
                CalculateVideoTiming(active_width, active_height, MIPIRate, pixel_format, lane_count, vsync, hsync, vbp, vfp, hbp, hfp);
            }
            else
            {
                CLOCK_FREQ = double.NaN;
                TMP_CALCULATED_FPS = double.NaN;
            }
        }

        /// <summary>
        /// Stores the register values as given and runs no calculation. LANE_COUNT, TARGET_FPS,
        /// CLOCK_FREQ and the calculated fields keep their defaults.
        /// </summary>
        public NvVideoTiming(int active_width,int active_height,int pixel_format, int vssp, int vspp, int hssp, int hsip, int hspp, int hspr, int desp, int depp, int depr, int deip)
        {
            ACTIVE_WIDTH = active_width;
            ACTIVE_HEIGHT = active_height;
            VSSP = vssp;
            VSPP = vspp;
            HSSP = hssp;
            HSIP = hsip;
            HSPP = hspp;
            HSPR = hspr;
            DESP = desp;
            DEPP = depp;
            DEPR = depr;
            DEIP = deip;
            PIXEL_FORMAT = pixel_format;
        }

        /// <summary>
        /// Rate = total pixels * fps * bits / lanes, with 24 bits for format 1 and 8 otherwise. The
        /// second form is cut down to a whole multiple of 1000 by the int cast. Example: 1234
        /// pixels at 60 fps on 4 lanes gives 148080, which is returned as 148000.
        /// </summary>
        public float GetMIPIRate(int totalPixel, int pixel_format, int lane_count, float fps)
        {
            if (pixel_format == 1)
            {
                return (totalPixel * fps * 24) / lane_count;
            }
            else
            {
                return (int)(((totalPixel * fps * 8) / lane_count)/1000) * 1000;
            }
        }

        /// <summary>
        /// Converts pixel-based timing into register counts and also sets CLOCK_FREQ and
        /// TMP_CALCULATED_FPS. It returns false when VSPP, HSIP or DEIP is not positive, but the
        /// properties are overwritten whether it returns true or false.
        /// </summary>
        public bool CalculateVideoTiming(int active_width, int active_height, double mipi_rate, int pixel_format, int lane_count, int vsync, int hsync, int vbp, int vfp, int hbp, int hfp)
        {
            double TGT_BPP_PACK_FACTOR, TGT_PIXEL_PER_CYCLE;

            // Format 1 uses 6/lanes as its factor and other formats use 4/lanes; pixels per cycle
            // is one less than the factor. Example: format 1 on 4 lanes gives 1.5 and 0.5.
            if (pixel_format == 1)
            {
                TGT_BPP_PACK_FACTOR = 6.0 / lane_count;
                TGT_PIXEL_PER_CYCLE = TGT_BPP_PACK_FACTOR - 1;
            }
            else
            {
                TGT_BPP_PACK_FACTOR = 4.0 / lane_count;
                TGT_PIXEL_PER_CYCLE = TGT_BPP_PACK_FACTOR - 1;
            }
            double TGT_MIPI_HOR_SYNC_WIDTH, TGT_MIPI_H_BACK_PORCH, TGT_MIPI_H_FRONT_PORCH;

            TGT_MIPI_HOR_SYNC_WIDTH = hsync * TGT_BPP_PACK_FACTOR;
            TGT_MIPI_H_BACK_PORCH = (hbp * TGT_BPP_PACK_FACTOR);
            // The active width's extra cycles, width times pixels per cycle, are added to the
            // front porch rather than to the active region. Example: hsync 4, hbp 10, hfp 10 and
            // width 100 give 6, 15 and 15+50 = 65.
            TGT_MIPI_H_FRONT_PORCH = ((hfp * TGT_BPP_PACK_FACTOR) + (active_width * TGT_PIXEL_PER_CYCLE));

            // Continuing the example: 6 + 15 + 100 + 65 = 186.
            double TGT_TOTAL_WIDTH = TGT_MIPI_HOR_SYNC_WIDTH + TGT_MIPI_H_BACK_PORCH + active_width + TGT_MIPI_H_FRONT_PORCH;

            // The rate is divided by 8 here, and the next line multiplies by 1e6 before dividing
            // by the frame size.
            double MIPIBitRate = mipi_rate / 8;
            this.CLOCK_FREQ = mipi_rate;
            // Reads VSSP and VSPP as the previous call left them, before they are reassigned
            // below. On a fresh object the divisor is 0, giving NaN for a rate of 0 and infinity
            // for any other rate.
            TMP_CALCULATED_FPS = (MIPIBitRate * 1000000) / (VSSP + VSPP);

            // Total lines per frame; it becomes HSPR.
            int tgt_height = vsync + vbp + vfp + active_height;

            // The product is cast to int before halving, so odd values round down. Example: vsync
            // 2 gives 372/2 = 186. With vbp 3, vfp 5 and height 50, VSPP = 186*58/2 = 5394.
            VSSP = (int)(TGT_TOTAL_WIDTH * vsync) / 2;

            VSPP = (int)(TGT_TOTAL_WIDTH * (vbp + vfp + active_height)) / 2;

            HSSP = (int)TGT_MIPI_HOR_SYNC_WIDTH / 2;
            // Example: (15 + 100 + 65)/2 = 90.
            HSPP = (int)((TGT_MIPI_H_BACK_PORCH + active_width + TGT_MIPI_H_FRONT_PORCH) / 2);
            HSIP = HSSP;
            HSPR = tgt_height;
            // Example: (2+3)*186 + 6 + 15 = 951, halved to 475.
            DESP = (int)(((vsync + vbp) * TGT_TOTAL_WIDTH) + TGT_MIPI_HOR_SYNC_WIDTH + TGT_MIPI_H_BACK_PORCH) / 2;
            DEPP = (active_width / 2);
            // Example: (6 + 15 + 65)/2 = 43.
            DEIP = (int)(TGT_MIPI_HOR_SYNC_WIDTH + TGT_MIPI_H_BACK_PORCH + TGT_MIPI_H_FRONT_PORCH) / 2;
            DEPR = active_height;

            if (VSPP <= 0 || HSIP <= 0 || DEIP <= 0)
            {
                return false;
            }
            return true;
        }

        public int ACTIVE_WIDTH { get; set; }
        public int ACTIVE_HEIGHT { get; set; }
        public int VSSP { get; set; }
        public int VSPP { get; set; }
        public int HSSP { get; set; }
        public int HSIP { get; set; }
        public int HSPP { get; set; }
        public int HSPR { get; set; }
        public int DESP { get; set; }
        public int DEPP { get; set; }
        public int DEPR { get; set; }
        public int DEIP { get; set; }
        public int PIXEL_FORMAT { get; set; }
        public int LANE_COUNT { get; set; }
        /// <summary>
        /// The rate given to the last CalculateVideoTiming call, or NaN when no usable rate was
        /// found.
        /// </summary>
        public double CLOCK_FREQ { get; set; }
        public double TMP_CALCULATED_TX_CLOCK_FREQ { get; set; }
        /// <summary>
        /// The frame rate implied by CLOCK_FREQ and the previous frame size; NaN when there was no
        /// usable rate.
        /// </summary>
        public double TMP_CALCULATED_FPS { get; set; }
        public float TARGET_FPS { get; set; }
        /// <summary>
        /// In this class only the first constructor sets it, and only when the pixel rate exceeds
        /// 16; otherwise it stays null.
        /// </summary>
        public PLL GenPLL { get; set; }
    }


    /// <summary>
    /// A to E hold one PLL setting. VCLK stores A to D one below their real values, while VCLKM and
    /// TXCLK store them as they are. All zeros means the search found nothing.
    /// </summary>
    public class PLLValues
    {
        /// <summary>
        /// Any other type runs no search and leaves A through E at 0.
        /// </summary>
        public PLLValues(double frequency, DATATYPE type)
        {
            switch (type)
            {
                case DATATYPE.VCLK:
                    GenerateVCLKValues(frequency);
                    break;
                case DATATYPE.VCLKM:
                    GenerateVCLKMValues(frequency);
                    break;
                case DATATYPE.TXCLK:
                    GenerateTXCLKValues(frequency);
                    break;
                default:
                    break;

            }
        }

        public PLLValues(int a, int b, int c, int d, int e)
        {
            A = a;
            B = b;
            C = c;
            D = d;
            E = e;
        }

        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }
        public int E { get; set; }

        private void setValue(int a, int b, int c, int d, int e)
        {
            A = a; B = b; C = c; D = d; E = e;
        }

        /// <summary>
        /// Brute-force search over m, n and l, with vc derived from them. The output is
        /// 25*vc*l/(n*m).
        /// </summary>
        public void GenerateVCLKValues(double frequency)
        {
            List<int> arrM = new List<int>();
            // m keeps counting while frequency*m stays at or below 1200, but only values up to 256
            // are kept. A frequency above 1200 leaves the list empty and the result all zero.
            // Example: 100 gives m = 1 to 12.
            for (int m = 1; frequency * m <= 1200; m++)
            {
                if (m <= 256)
                {
                    arrM.Add(m);
                }
            }

            List<System.Tuple<int, int, int>> candidates = new List<System.Tuple<int, int, int>>();
            foreach (var m in arrM)
            {
                for (int n = 1; n <= 256; n++)
                {
                    for (int l = 1; l <= 256; l++)
                    {
                        // vc is truncated, so the rebuilt frequency can fall short of the target.
                        // Such sets survive only if they land within 0.05.
                        int vc = (int)((frequency * m) * ((double)n / (double)l) * 1.0 / 25.0);

                        // The product frequency*m*n/l must lie in 600 to 1200 and vc in 1 to 256.
                        // 25*vc/n must lie in 5 to 333, and 25*vc*l/n in 600 to 1200.
                        if (600 <= frequency * m * n / l && frequency * m * n / l <= 1200
                            && (1 <= vc && vc <= 256) && 5 <= (double)(25f * vc) / (double)n && (double)(25f * vc) / (double)n <= 333
                            && 600f <= 25f * (vc * l) / n && 25f * (vc * l) / n <= 1200f)
                        {
                            candidates.Add(new Tuple<int, int, int>(m, n, l));
                        }
                    }
                }
            }

            List<System.Tuple<double, int, int, int, int>> matches = new List<System.Tuple<double, int, int, int, int>>();
            foreach (var candidate in candidates)
            {
                int n = candidate.Item2;
                int l = candidate.Item3;
                int m = candidate.Item1;

                int vc = (int)((frequency * m) * ((double)n / (double)l) * 1.0 / 25.0);
                // Example: m 8, n 4 and l 4 give vc = 32 and 25*32*4/(4*8) = 100, an exact hit.
                double freq = CalcurateFrequency_spartan(vc, n, l, m);
                // The square root of the square is the absolute difference.
                double error = Math.Sqrt((frequency - freq) * (frequency - freq));

                if (error == 0)
                {
                    matches.Add(new Tuple<double, int, int, int, int>(error, vc, n, l, m));
                    continue;
                }
                // Exact hits are always kept. Near hits stop being added once the list holds 30000
                // entries, exact hits included.
                if ((0 < error && error <= 0.05) && matches.Count < 30000)
                {
                    matches.Add(new Tuple<double, int, int, int, int>(error, vc, n, l, m));
                    continue;
                }
            }

            // The later sort by error decides the final order, so sets with the smallest error are
            // tried first.
            matches.Sort((n, n1) => n.Item2.CompareTo(n1.Item2));
            matches.Sort((n, n1) => n.Item1.CompareTo(n1.Item1));

            foreach (var set in matches)
            {
                if (IsCheckRightValue_VCLK(set.Item2, set.Item3, set.Item4, set.Item5, 1))
                {
                    // Stores each value minus one, with E fixed at 1, and CalcurateFrequency adds
                    // the one back for VCLK. The example above is stored as 31, 3, 3, 7, 1.
                    setValue(set.Item2 - 1, set.Item3 - 1, set.Item4 - 1, set.Item5 - 1, 1);
                    return;
                }
            }
            // No candidate passed the check.
            setValue(0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Uses the same search shape as the VCLK search, but on a base of 20: 20*vc*l/(n*m). m is
        /// limited to multiples of 8, and the stored values have no minus-one offset.
        /// </summary>
        public void GenerateVCLKMValues(double frequency)
        {
            List<int> arrM = new List<int>();
            List<int> arrMOver1024 = new List<int>();
            // m starts at 4800 divided by the truncated frequency, which throws
            // DivideByZeroException when the frequency truncates to 0. It runs while frequency*m/8
            // stays at or below 1200. Example: 100 gives m = 48 to 96, and 48, 56, 64, 72, 80, 88
            // and 96 are kept.
            for (int m = 4800 / (int)frequency; frequency * m / 8.0 <= 1200; m++)
            {
                if ((m % 8 == 0) && m != 0 && m <= 1024)
                {
                    arrM.Add(m);
                }
                else if ((m % 8 == 0) && m != 0)
                {
                    arrMOver1024.Add(m);
                }
            }

            // Multiples of 8 above 1024 are used only when none at or below 1024 exist.
            if (arrM.Count == 0)
            {
                arrM = arrMOver1024;
            }

            List<System.Tuple<int, int, int>> candidates = new List<System.Tuple<int, int, int>>();
            foreach (int m in arrM)
            {
                for (int n = 8; n <= 1024; n++)
                {
                    for (int l = 16; l <= 512; l++)
                    {
                        // vc = frequency*m*n/(20*l), truncated.
                        int vc = (int)(frequency * (m / 8.0) * ((double)n / (double)l) * 8.0 / 20.0);
                        // The frequency term frequency*m/8*n/l must lie in 600 to 1200 and vc in
                        // 16 to 512. 20*vc*l/(8n) must also lie in 600 to 1200.
                        if (600 <= frequency * (m / 8.0) * n / l && frequency * m / 8.0 * n / l <= 1200
                            && (16 <= vc && vc <= 512) && 600 <= 20f * (vc * l) / (n * 8.0) && 20f * (vc * l) / (n * 8.0) <= 1200)
                        {
                            candidates.Add(new System.Tuple<int, int, int>(m, n, l));
                        }
                    }
                }
            }

            List<System.Tuple<double, int, int, int, int>> matches = new List<System.Tuple<double, int, int, int, int>>();
            foreach (var candidate in candidates)
            {
                int n = candidate.Item2;
                int l = candidate.Item3;
                int m = candidate.Item1;

                int vc = (int)(frequency * (m / 8.0) * ((double)n / (double)l) * 8.0 / 20.0);
                double freq = CalcurateFrequency_artix(vc, n, l, m);
                double error = Math.Sqrt((frequency - freq) * (frequency - freq));

                if (error == 0)
                {
                    matches.Add(new Tuple<double, int, int, int, int>(error, vc, n, l, m));
                    continue;
                }
                if ((0 < error && error <= 0.05) && matches.Count < 30000)
                {
                    matches.Add(new Tuple<double, int, int, int, int>(error, vc, n, l, m));
                    continue;
                }
            }

            matches.Sort((n, n1) => n.Item2.CompareTo(n1.Item2));
            matches.Sort((n, n1) => n.Item1.CompareTo(n1.Item1));

            foreach (var set in matches)
            {
                // The counts are equal after the swap above. In that case m is split into D, a
                // multiple of 8 counting up from 8, and E = m/D by integer division, and the first
                // split that passes the check is kept.
                if (arrM.Count == arrMOver1024.Count)
                {
                    for (int dd = 8; dd <= set.Item5; dd += 8)
                    {
                        if ((IsCheckRightValue_VCLKM(set.Item2, set.Item3, set.Item4, dd, set.Item5 / dd)))
                        {
                            setValue(set.Item2, set.Item3, set.Item4, dd, set.Item5 / dd);
                            return;
                        }
                    }
                }
                else if (IsCheckRightValue_VCLKM(set.Item2, set.Item3, set.Item4, set.Item5, 1))
                {
                    // Otherwise D is m itself and E is 1.
                    setValue(set.Item2, set.Item3, set.Item4, set.Item5, 1);
                    return;
                }
            }
            setValue(0, 0, 0, 0, 0);
        }


        /// <summary>
        /// Solves for half the requested frequency, and TXCLKItem doubles the result back. m is
        /// limited to 16, 32, 48 and 64, and E is always stored as 1.
        /// </summary>
        public void GenerateTXCLKValues(double frequency)
        {
            double half_freq = frequency / 2;

            List<int> arrM = new List<int>();
            // The start value is 1 / (int)half_freq, which is 0 for any half_freq of 2 or more. It
            // throws when (int)half_freq is 0.
            for (int m = 1 / (int)half_freq; half_freq * m / 8.0 <= 1200; m++)
            {
                // Example: half_freq 100 lets m reach 96, so all of 16, 32, 48 and 64 are kept.
                // Above 150, the loop stops before 64.
                if (m != 0 && m <= 64 && m % 16 == 0)
                {
                    arrM.Add(m);
                }
            }

            List<System.Tuple<int, int, int>> candidates = new List<System.Tuple<int, int, int>>();
            foreach (var m in arrM)
            {
                for (int n = 8; n <= 1024; n++)
                {
                    for (int l = 16; l <= 512; l++)
                    {
                        int vc = (int)(half_freq * (m / 8.0) * ((double)n / (double)l) * 8.0 / 20.0);
                        if (600 <= half_freq * (m / 8.0) * n / l && half_freq * m / 8.0 * n / l <= 1200
                            && (16 <= vc && vc <= 512) && 600 <= 20f * (vc * l) / (n * 8.0) && 20f * (vc * l) / (n * 8.0) <= 1200)
                        {
                            candidates.Add(new System.Tuple<int, int, int>(m, n, l));
                        }
                    }
                }
            }

            List<System.Tuple<double, int, int, int, int>> matches = new List<System.Tuple<double, int, int, int, int>>();
            foreach (var candidate in candidates)
            {
                int n = candidate.Item2;
                int l = candidate.Item3;
                int m = candidate.Item1;

                int vc = (int)(half_freq * (m / 8.0) * ((double)n / (double)l) * 8.0 / 20.0);
                double freq = CalcurateFrequency_artix(vc, n, l, m);
                // The error is measured against half_freq, not against the requested frequency.
                double error = Math.Sqrt((half_freq - freq) * (half_freq - freq));

                if (error == 0)
                {
                    matches.Add(new Tuple<double, int, int, int, int>(error, vc, n, l, m));
                    continue;
                }
                if ((0 < error && error <= 0.05) && matches.Count < 30000)
                {
                    matches.Add(new Tuple<double, int, int, int, int>(error, vc, n, l, m));
                    continue;
                }
            }

            matches.Sort((n, n1) => n.Item2.CompareTo(n1.Item2));
            matches.Sort((n, n1) => n.Item1.CompareTo(n1.Item1));

            foreach (var set in matches)
            {
                if (IsCheckRightValue_TXCLK(set.Item2, set.Item3, set.Item4, set.Item5, 1))
                {
                    setValue(set.Item2, set.Item3, set.Item4, set.Item5, 1);
                    return;
                }
            }
            setValue(0, 0, 0, 0, 0);
        }

        /// <summary>
        /// The spartan forms use a base of 25 and the artix forms a base of 20. All of them compute
        /// base*a*c/(b*d*e), and the four-argument forms take d*e as one number. a*c is multiplied
        /// as int before the cast.
        /// </summary>
        private double CalcurateFrequency_spartan(int a, int b, int c, int d, int e)
        {
            return 25 * (((double)(a * c)) / ((double)(b * d * e)));
        }

        private double CalcurateFrequency_spartan(int a, int b, int c, int de)
        {
            return 25 * (((double)(a * c)) / ((double)(b * de)));
        }

        private double CalcurateFrequency_artix(int a, int b, int c, int d, int e)
        {
            return 20 * (((double)(a * c)) / ((double)(b * d * e)));
        }

        private double CalcurateFrequency_artix(int a, int b, int c, int de)
        {
            return 20 * (((double)(a * c)) / ((double)(b * de)));
        }



        /// <summary>
        /// Reads only the values argument, not this instance's fields. For VCLK it adds one to A
        /// through D to undo the stored offset. An all-zero VCLKM or TXCLK set gives 0/0, which is
        /// NaN; an all-zero VCLK set gives 25/0, which is positive infinity.
        /// </summary>
        public float CalcurateFrequency(PLLValues values, DATATYPE datatype)
        {
            switch (datatype)
            {
                case DATATYPE.VCLKM:
                    return (float)CalcurateFrequency_artix(values.A, values.B, values.C, values.D, values.E);
                case DATATYPE.VCLK:
                    return (float)CalcurateFrequency_spartan((values.A + 1), (values.B + 1), (values.C + 1), (values.D + 1), (values.E));
                case DATATYPE.TXCLK:
                    return (float)CalcurateFrequency_artix(values.A, values.B, values.C, values.D, values.E);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// E must be 1. 25*a in 600 to 1200 limits a to 24 to 48.
        /// </summary>
        private bool IsCheckRightValue_VCLK(int a, int b, int c, int d, int e)
        {
            if (!(1 <= a && a <= 256)
                || !(1 <= c && c <= 256)
                || !(1 <= b && b <= 256)
                || !(1 <= d && d <= 256)
                || !(1 <= e && e <= 1)
                || !(600f <= 25f * a && 25f * a <= 1200f)
                || !(600f <= 25f * (a * c) / b && 25f * (a * c) / b <= 1200f))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 20*a/8 in 600 to 1200 limits a to 240 to 480. D must be a multiple of 8 from 8 to 1024.
        /// </summary>
        private bool IsCheckRightValue_VCLKM(int a, int b, int c, int d, int e)
        {
            if (!(16 <= a && a <= 512)
                || !(16 <= c && c <= 512)
                || !(8 <= b && b <= 1024)
                || !(8 <= d && d <= 1024) || d % 8 != 0
                || !(1 <= e && e <= 16383)
                || !(600 <= 20f * a / 8.0 && 20f * a / 8.0 <= 1200)
                || !(600 <= 20f * (a * c) / (b * 8.0) && 20f * (a * c) / (b * 8.0) <= 1200))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same bounds as VCLKM, except that D runs from 1 to 64 with no multiple-of-8 rule and E
        /// must be 1.
        /// </summary>
        public bool IsCheckRightValue_TXCLK(int a, int b, int c, int d, int e)
        {
            if (!(16 <= a && a <= 512)
                || !(16 <= c && c <= 512)
                || !(8 <= b && b <= 1024)
                || !(1 <= d && d <= 64)
                || !(1 <= e && e <= 1)
                || !(600 <= 20f * a / 8.0 && 20f * a / 8.0 <= 1200)
                || !(600 <= 20f * (a * c) / (b * 8.0) && 20f * (a * c) / (b * 8.0) <= 1200))
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Pairs a TXCLK PLL setting with the frequency it reaches and a Guid identity. The target
    /// constructor runs the search; the other constructors store their arguments as given.
    /// </summary>
    public class TXCLKItem
    {
        public TXCLKItem(float targetFrequency)
        {
            this.ID = Guid.NewGuid();
            this.PLLValues = new PLLValues(targetFrequency, DATATYPE.TXCLK);
            // Doubles the result because the TXCLK search solved for half the target.
            float f = this.PLLValues.CalcurateFrequency(this.PLLValues, DATATYPE.TXCLK) * 2;
            // Floors to three decimals; for example 123.4567 becomes 123.456. A failed search
            // leaves NaN.
            this.Frequency = (float)Math.Floor((f * 1000)) / 1000;
        }

        public TXCLKItem(float frequency, PLLValues pLLValues)
        {
            this.ID = Guid.NewGuid();
            this.Frequency = frequency;
            this.PLLValues = pLLValues;
        }

        public TXCLKItem(Guid id, float frequency, PLLValues pLLValues)
        {
            this.ID = id;
            this.Frequency = frequency;
            this.PLLValues = pLLValues;
        }

        public Guid ID { get; set; }
        public float Frequency { get; set; }
        public PLLValues PLLValues { get; set; }
    }

    public class VCLKItem
    {
        public VCLKItem(float targetFrequency)
        {
            this.ID = Guid.NewGuid();
            this.PLLValues = new PLLValues(targetFrequency, DATATYPE.VCLK);
            // No doubling here, because the VCLK search targets the full frequency. After a failed
            // search this is infinity.
            float f = this.PLLValues.CalcurateFrequency(this.PLLValues, DATATYPE.VCLK);
            this.Frequency = (float)Math.Floor((f * 1000)) / 1000;
        }

        public VCLKItem(float frequency, PLLValues pLLValues)
        {
            this.ID = Guid.NewGuid();
            this.Frequency = frequency;
            this.PLLValues = pLLValues;
        }

        public VCLKItem(Guid id, float frequency, PLLValues pLLValues)
        {
            this.ID = id;
            this.Frequency = frequency;
            this.PLLValues = pLLValues;
        }

        public Guid ID { get; set; }
        public float Frequency { get; set; }
        public PLLValues PLLValues { get; set; }
    }

    public class VCLKMItem
    {
        public VCLKMItem(double targetFrequency)
        {
            this.ID = Guid.NewGuid();
            this.PLLValues = new PLLValues(targetFrequency, DATATYPE.VCLKM);
            // A failed VCLKM search makes this NaN.
            float f = this.PLLValues.CalcurateFrequency(this.PLLValues, DATATYPE.VCLKM);
            // Example: f = 99.99987 gives a Frequency of 99.999 and a Bitrate of 799.992.
            this.Frequency = Math.Floor((f * 1000)) / 1000;
            this.Bitrate = Math.Floor((f * 1000)) / 1000 * 8;
        }

        public VCLKMItem(double frequency, PLLValues pLLValues)
        {
            this.ID = Guid.NewGuid();
            this.Frequency = frequency;
            // Bitrate is computed once as eight times the frequency. Setting Frequency later does
            // not update it.
            this.Bitrate = frequency * 8;
            this.PLLValues = pLLValues;
        }

        public VCLKMItem(Guid id, double frequency, PLLValues pLLValues)
        {
            this.ID = id;
            this.Frequency = frequency;
            this.Bitrate = frequency * 8;
            this.PLLValues = pLLValues;
        }

        public Guid ID { get; set; }
        public double Frequency { get; set; }
        public double Bitrate { get; set; }
        public PLLValues PLLValues { get; set; }
    }
}
