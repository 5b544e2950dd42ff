/*
 * Pairs a frequency with its PLLValues and a DATATYPE tag in one object whose properties stay
 * settable after construction.
 */
namespace PLL_Editor.Model
{
    public class PLL
    {
        public PLLValues PLLValues { get; set; }
        public double Frequency { get; set; }

        public DATATYPE DataType { get; set; }

        /// <summary>
        /// Arguments are stored unchecked, so a null pllValues is kept as given.
        /// </summary>
        public PLL(double frequency,PLLValues pllValues,DATATYPE dataType)
        { 
            this.PLLValues = pllValues;
            this.Frequency = frequency;
            this.DataType = dataType;
        }
    }
}
