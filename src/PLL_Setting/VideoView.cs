/*
 * Two plain data holders. VideoView carries a video mode's active size, porch widths and sync
 * widths. combo_Format_rate pairs an integer id and a display name with one VCLKMItem clock
 * setting. Neither class computes anything; they only hold values for other code to read or
 * change.
 */
namespace PLL_Setting
{
    public class VideoView
    {
        /// <summary>
        /// Stores each value as given, with no range or sign checks. Zero or negative porches and
        /// sizes are accepted without complaint.
        /// </summary>
        public VideoView(int validWidth
                        , int validHeight
                        , int vBackPorch
                        , int vFrontPorch
                        , int hBackPorch
                        , int hFrontPorch
                        , int vSync
                        , int hSync)
        {
            this.ValidWidth = validWidth;
            this.ValidHeight = validHeight;
            this.VBackPorch = vBackPorch;
            this.VFrontPorch = vFrontPorch;
            this.HBackPorch = hBackPorch;
            this.HFrontPorch = hFrontPorch;
            this.VSync = vSync;
            this.HSync = hSync;
        }

        /// <summary>
        /// Private, so no other class can call it. It sets all eight values to 0.
        /// </summary>
        private VideoView()
        {
            this.ValidWidth = 0;
            this.ValidHeight = 0;
            this.VBackPorch = 0;
            this.VFrontPorch = 0;
            this.HBackPorch = 0;
            this.HFrontPorch = 0;
            this.VSync = 0;
            this.HSync = 0;
        }

        public int ValidWidth { get; set; }
        public int ValidHeight { get; set; }
        public int VBackPorch { get; set; }
        public int VFrontPorch { get; set; }
        public int HBackPorch { get; set; }
        public int HFrontPorch { get; set; }
        public int VSync { get; set; }
        public int HSync { get; set; }
    }

    public class combo_Format_rate
    {
        /// <summary>
        /// The VCLKMItem is held by reference, so later changes made through either reference are
        /// seen by both.
        /// </summary>
        public combo_Format_rate(int id, string name, PLL_Editor.Model.VCLKMItem vCLKM)
        {
            this.Id = id;
            this.Name = name;
            this.VCLKM = vCLKM;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public PLL_Editor.Model.VCLKMItem VCLKM { get; set; }
    }
}
