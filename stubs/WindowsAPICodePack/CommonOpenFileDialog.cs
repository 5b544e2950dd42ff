// Stand-in for the Windows API Code Pack's file dialog, which no NuGet package serves here. Only
// the members that App.xaml.cs calls; ShowDialog hands on to WPF's Microsoft.Win32.OpenFileDialog.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
	public enum CommonFileDialogResult
	{
		None,
		Ok,
		Cancel
	}

	public class CommonFileDialogFilter
	{
		public CommonFileDialogFilter(string displayName, string extensionList)
		{
			DisplayName = displayName;
			ExtensionList = extensionList;
		}

		public string DisplayName { get; }
		public string ExtensionList { get; }
	}

	public class CommonOpenFileDialog
	{
		public string Title { get; set; }
		public bool RestoreDirectory { get; set; }
		/// <summary>
		/// Kept for the caller; the WPF dialog picks files only.
		/// </summary>
		public bool IsFolderPicker { get; set; }
		public List<CommonFileDialogFilter> Filters { get; } = new();
		public string FileName { get; private set; }

		public CommonFileDialogResult ShowDialog()
		{
			var dlg = new Microsoft.Win32.OpenFileDialog
			{
				Title = Title,
				RestoreDirectory = RestoreDirectory,
				Filter = string.Join("|", Filters.Select(f => f.DisplayName + "|" + f.ExtensionList))
			};
			if (dlg.ShowDialog() != true)
			{
				return CommonFileDialogResult.Cancel;
			}
			FileName = dlg.FileName;
			return CommonFileDialogResult.Ok;
		}
	}
}
