using System.Windows;
using PLL_Editor.Ini;

namespace PLL_Setting
{
	/// <summary>
	/// MainWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// The settings file every page reads and writes.
		/// </summary>
		public static IniFileHandler iniFileHandler;
		public static MainWindow mainWindow;

		public MainWindow(string svoFilePath)
		{
			// Both are set first: the page view models read them when InitializeComponent
			// creates them.
			iniFileHandler = new IniFileHandler(svoFilePath);
			mainWindow = this;
			InitializeComponent();
		}
	}
}
