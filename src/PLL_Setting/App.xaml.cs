/*
 * Chooses which .svo file the main window opens at startup. An existing file named by the first
 * command-line argument comes first. SVOgenerator.svo in the current directory comes next.
 * Otherwise the user picks a file in an open dialog.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System.IO;
using System.Windows;

namespace PLL_Setting
{
	/// <summary>
	/// App.xaml の相互作用ロジック
	/// </summary>
	public partial class App : Application
	{
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			if (e.Args.Length > 0 && File.Exists(e.Args[0] ?? ""))
			{
				new MainWindow(e.Args[0] ?? "").Show();
				return;
			}

			//カレントディレクトリのSVOgenerator.svoを使用
			if (File.Exists("./SVOgenerator.svo"))
			{
				// The relative path is resolved against the current directory, so the window
				// receives an absolute path.
				new MainWindow(Path.GetFullPath("./SVOgenerator.svo")).Show();
				return;
			}
			var dlg = new CommonOpenFileDialog
			{
				Title = "SVOgenerator.svo ファイルを選択してください",
				RestoreDirectory = true,
				IsFolderPicker = false
			};
			dlg.Filters.Add(new CommonFileDialogFilter("SVO", "*.svo"));
			var r = dlg.ShowDialog();
			if (r == CommonFileDialogResult.Ok)
			{
				new MainWindow(Path.GetFullPath(dlg.FileName)).Show();
			}
			else if (r == CommonFileDialogResult.Cancel || r == CommonFileDialogResult.None)
			{
				// Cancelling or closing the dialog shuts the application down; any other result
				// falls through without opening a window.
				Shutdown();
			}
		}
	}
}
