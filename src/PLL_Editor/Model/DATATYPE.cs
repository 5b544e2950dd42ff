namespace PLL_Editor.Model
{
    /// <summary>
    /// The PLL a divider set is searched for.
    /// </summary>
    public enum DATATYPE
    {
        VCLK,
        VCLKM,
        TXCLK
    }
}
