/*
 * Backs a WPF window that edits display timing: text boxes for active size, sync and porch widths
 * and target frame rate, plus pickers for pixel format, MIPI lane count and data rate. The
 * constructor fills every input from the SVO ini held by MainWindow.iniFileHandler. Each input
 * change parses its text into the shared VideoViewValues and asks VideoViewUpdate for a
 * recalculation. That recalculation runs on a pool thread under calculationLock, refreshes the
 * drawn layout sizes and rebuilds NvVideoTiming, either with no bitrate or with the chosen clock
 * item's bitrate. Status gates it: while Status reads CALCURATING, no new calculation starts.
 * SaveButton hands the last NvVideoTiming back to the ini handler, writes the file and closes the
 * main window.
 */
using System;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using PLL_Editor.Model;
using PLL_Editor.Ini;
using System.Threading.Tasks;


namespace PLL_Setting
{
	partial class EasyTimingGenViewModel : ObservableObject
	{
		#region EasyTimingGen
		[ObservableProperty]
		private string inputValidWidth;
		[ObservableProperty]
		private string inputValidHeight;
		[ObservableProperty]
		private string inputSyncTop;
		[ObservableProperty]
		private string inputSyncLeft;
		[ObservableProperty]
		private string inputPorchTop;
		[ObservableProperty]
		private string inputPorchButtom;
		[ObservableProperty]
		private string inputPorchLeft;
		[ObservableProperty]
		private string inputPorchRight;
		[ObservableProperty]
		public int maxInputValue = 1200;
		[ObservableProperty]
		public int minInputValue = 200;
		[ObservableProperty]
		private string inputTargetFPS;
		[ObservableProperty]
		private VideoView videoViewValues;
		[ObservableProperty]
		private double pixelWidth;
		[ObservableProperty]
		private double lineHeight;
		[ObservableProperty]
		private double porchWidth;
		[ObservableProperty]
		private double syncTop;
		[ObservableProperty]
		private double syncLeft;
		[ObservableProperty]
		private double porchHeight;
		[ObservableProperty]
		private double porchRight;
		[ObservableProperty]
		private double porchLeft;
		[ObservableProperty]
		private double porchButtom;
		[ObservableProperty]
		private double porchTop;
		[ObservableProperty]
		private double validWidth;
		[ObservableProperty]
		private double validHeight;
		[ObservableProperty]
		private Thickness porchMargin;
		[ObservableProperty]
		private Thickness syncMargin;

		[ObservableProperty]
		private float targetFPS;
		public ObservableCollection<VCLKMItem> VCLKMList
		{
			get; private set;
		} = new ObservableCollection<VCLKMItem>();
		[ObservableProperty]
		public ObservableCollection<combo_Format> pixelFormat = new ObservableCollection<combo_Format>() { new combo_Format(0, "YCbCr422"), new combo_Format(1, "RGB888") };
		[ObservableProperty]
		public ObservableCollection<int> laneCount = new ObservableCollection<int>() { 1, 2, 3, 4 };
		/// <summary>
		/// Entry Id 0 is the automatic choice and carries a null clock item; the constructor
		/// appends one entry per clock item, with an Id equal to its list position.
		/// </summary>
		[ObservableProperty]
		public ObservableCollection<combo_Format_rate> mipi_rate_list = new ObservableCollection<combo_Format_rate>() { new combo_Format_rate(0, "Auto Generate", null) };
		[ObservableProperty]
		public NvVideoTiming nvVideoTiming;
		[ObservableProperty]
		public combo_Format_rate selectedMipi_rate;
		[ObservableProperty]
		public combo_Format selectedPixelFormatValue;
		[ObservableProperty]
		public int selectedLaneCountValue;

		/// <summary>
		/// While this reads CALCURATING, VideoViewUpdate starts nothing, whether a calculation is
		/// running or the constructor is still loading inputs.
		/// </summary>
		[ObservableProperty]
		public Status status;

		/// <summary>
		/// AsyncIniSort only acts when this is CALCURATING; the sort task then moves it through
		/// STANDBY to FINALIZING.
		/// </summary>
		[ObservableProperty]
		public Status sortStatus;

		/// <summary>
		/// Serializes calculations so two pool threads never rebuild the layout and NvVideoTiming
		/// at once.
		/// </summary>
		private readonly object calculationLock = new();

		/// <summary>
		/// Setting the Input* properties below fires their change hooks. Status stays CALCURATING
		/// until every input is set, so those hooks start no calculation; the last line starts one.
		/// </summary>
		public EasyTimingGenViewModel()
		{
			Status = Status.CALCURATING;
			// Placeholder geometry; the Input* hooks below overwrite it field by field, and any
			// ini value that is not an integer leaves its placeholder in place.
			VideoViewValues = new VideoView(640, 480, 50, 50, 50, 50, 300, 300);
			VideoViewLayoutUpdate();

			SVOIni ini = MainWindow.iniFileHandler.SVOIni;
			List<VCLKMItem> vclkms = MainWindow.iniFileHandler.GetVCLKMList();
			// The ini value is parsed as a float, truncated and used as an index, so "1" picks
			// RGB888; any index other than 0 or 1 throws.
			SelectedPixelFormatValue = PixelFormat[(int)float.Parse(ini.INIKEY_MIPI_PIXEL_FORMAT)];
			if (ini.INIKEY_MIPI_LANECOUNT != null)
			{
				// The ini value is an index, not a count: "1" selects LaneCount[1], which is 2
				// lanes.
				SelectedLaneCountValue = LaneCount[(int)float.Parse(ini.INIKEY_MIPI_LANECOUNT)];
			}
			else
			{
				// Here 2 is the lane count itself, not an index.
				SelectedLaneCountValue = 2;
			}
			// Stays on the automatic entry unless a clock item's bitrate matches the ini data rate
			// below.
			SelectedMipi_rate = Mipi_rate_list[0];
			int index = 1;
			// Compared for exact float equality, so the ini must hold the bitrate exactly; if
			// several items match, the last one wins.
			float mipi_rate_ini = float.Parse(ini.INIKEY_MIPI_DATA_RATE);


			foreach (var item in vclkms)
			{
				// index starts at 1 and grows with each Add, so Mipi_rate_list[index] is always
				// the entry just added.
				Mipi_rate_list.Add(new combo_Format_rate(index, item.Bitrate.ToString("F3") + " Mbps", item));
				if (mipi_rate_ini == (float)item.Bitrate)
					SelectedMipi_rate = Mipi_rate_list[index];
				index++;
			}

			// With no picture width but a DEPP value, the width is DEPP doubled: "400" becomes
			// "800".
			if (ini.INIKEY_PICWIDTH == "" && ini.INIKEY_DEPP != null)
			{
				InputValidWidth = (int.Parse(ini.INIKEY_DEPP) * 2).ToString();
			}
			else
			{
				InputValidWidth = ini.INIKEY_PICWIDTH;
			}
			InputValidHeight = ini.INIKEY_PICHEIGHT;
			InputSyncTop = ini.INIKEY_VSYNC;
			InputSyncLeft = ini.INIKEY_HSYNC;
			InputPorchTop = ini.INIKEY_VBP;
			InputPorchButtom = ini.INIKEY_VFP;
			InputPorchLeft = ini.INIKEY_HBP;
			InputPorchRight = ini.INIKEY_HFP;
			InputTargetFPS = ini.INIKEY_TARGET_FPS;
			// Opens the gate only after all inputs are loaded, so exactly one calculation runs,
			// with the complete set of values.
			Status = Status.STANDBY;

			VideoViewUpdate();
		}

		private void AsyncIniSort()
		{
			// Flipping to STANDBY before starting means a second call made before the sort ends
			// starts no second sort.
			if (SortStatus == Status.CALCURATING)
			{
				SortStatus = Status.STANDBY;
				_ = AsyncIniSortTask();
			}
		}

		private async Task AsyncIniSortTask()
		{
			await Task.Run(() =>
			{
				MainWindow.iniFileHandler.SortIni();
				// Set from the pool thread once SortIni returns; if SortIni throws, the status
				// stays STANDBY and the exception stays in the discarded task.
				SortStatus = Status.FINALIZING;
			});
		}

		/// <summary>
		/// Runs on a pool thread, so the properties set here raise change notifications off the UI
		/// thread. A calculation already running is waited for, and Status returns to STANDBY even
		/// when the calculation throws.
		/// </summary>
		private async Task VideoViewUpdateTask()
		{
			await Task.Run(() =>
			{
				lock (calculationLock)
				{
					Status = Status.CALCURATING;
					try
					{
						// The layout is refreshed before the timing, inside the lock, so both
						// reflect the same VideoViewValues.
						VideoViewLayoutUpdate();
						// Id 0 is the automatic entry, whose clock item is null, so only the other
						// branch reads VCLKM.Bitrate.
						if (SelectedMipi_rate.Id == 0)
						{
							NvVideoTiming = new NvVideoTiming(
								VideoViewValues.ValidWidth, VideoViewValues.ValidHeight, TargetFPS,
								SelectedPixelFormatValue.Id,
								SelectedLaneCountValue,
								VideoViewValues.VSync, VideoViewValues.HSync, VideoViewValues.VBackPorch, VideoViewValues.VFrontPorch,
								VideoViewValues.HBackPorch, VideoViewValues.HFrontPorch);
						}
						else
						{
							NvVideoTiming = new NvVideoTiming(SelectedMipi_rate.VCLKM.Bitrate, VideoViewValues.ValidWidth, VideoViewValues.ValidHeight, TargetFPS,
																						SelectedPixelFormatValue.Id,
																						SelectedLaneCountValue, // 1, 2, 3, or 4 Lane
																						VideoViewValues.VSync, VideoViewValues.HSync, VideoViewValues.VBackPorch, VideoViewValues.VFrontPorch, VideoViewValues.HBackPorch, VideoViewValues.HFrontPorch);
						}
					}
					finally
					{
						Status = Status.STANDBY;
					}
				}
			}
			);
		}
		/// <summary>
		/// 비디오 뷰의 위치, P/L 업데이트
		/// </summary>
		private void VideoViewLayoutUpdate()
		{
			// k and length are scale factors; at 1 and 1 each value is only truncated to int,
			// while length 0.5 would draw a 640 width as 320.
			var k = 1;

			double length = 1;
			VideoView videoView = new VideoView((int)(VideoViewValues.ValidWidth * length / k),
					(int)(VideoViewValues.ValidHeight * length / k),
					(int)(VideoViewValues.VBackPorch * length / k),
					(int)(VideoViewValues.VFrontPorch * length / k),
					(int)(VideoViewValues.HBackPorch * length / k),
					(int)(VideoViewValues.HFrontPorch * length / k),
					(int)(VideoViewValues.VSync * length / k),
					(int)(VideoViewValues.HSync * length / k));
			// Full line width is sync plus back porch plus active plus front porch: 300 + 50 + 640
			// + 50 gives 1040; LineHeight sums the vertical parts the same way.
			PixelWidth = videoView.HSync + videoView.HBackPorch + videoView.ValidWidth + videoView.HFrontPorch;
			LineHeight = videoView.VSync + videoView.VBackPorch + videoView.ValidHeight + videoView.VFrontPorch;
			PorchWidth = videoView.HBackPorch + videoView.ValidWidth + videoView.HFrontPorch;
			PorchHeight = videoView.VBackPorch + videoView.ValidHeight + videoView.VFrontPorch;
			// Thickness takes left, top, right, bottom, so the porch box is inset by back porch on
			// the left and top and by front porch on the right and bottom.
			PorchMargin = new Thickness(videoView.HBackPorch, videoView.VBackPorch, videoView.HFrontPorch, videoView.VFrontPorch);
			// The sync band only offsets the left and top edges; it has no right or bottom part.
			SyncMargin = new Thickness(videoView.HSync, videoView.VSync, 0, 0);
			SyncLeft = videoView.HSync;
			SyncTop = videoView.VSync;
			PorchRight = videoView.HFrontPorch;
			PorchLeft = videoView.HBackPorch;
			PorchButtom = videoView.VFrontPorch;
			PorchTop = videoView.VBackPorch;
			ValidWidth = videoView.ValidWidth;
			ValidHeight = videoView.ValidHeight;
		}
		private void VideoViewUpdate()
		{
			// A request made while a calculation runs is dropped, not queued, so the value stored
			// in VideoViewValues waits for the next trigger.
			if (Status != Status.CALCURATING)
			{
				_ = VideoViewUpdateTask();
			}
		}
		[RelayCommand]
		public void SaveButton()
		{
			// FINALIZING is not CALCURATING, so it does not block VideoViewUpdate.
			Status = Status.FINALIZING;
			// Must precede WriteSVOIniKey so the written file holds the new timing and geometry.
			MainWindow.iniFileHandler.SetFromNvVideoTiming(NvVideoTiming, VideoViewValues);
			MainWindow.iniFileHandler.WriteSVOIniKey();
			MainWindow.mainWindow.Close();
		}
		[RelayCommand]
		public void ExitButton()
		{
			MainWindow.mainWindow.Close();
		}
		#endregion

		#region Button
		[RelayCommand]
		private void AddItemValidWidth(Object args)
		{
			// GetCorrectNumeric also returns -1 when the text is "-1" itself, so that entry is
			// treated as invalid and the box is cleared; clearing fires the matching hook, which
			// ignores empty text.
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.ValidWidth = v;
			else
				InputValidWidth = "";
			// Runs even when the text was rejected, recalculating with the unchanged stored value.
			VideoViewUpdate();
		}

		[RelayCommand]
		private void AddItemValidHeight(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.ValidHeight = v;
			else
				InputValidHeight = "";
			VideoViewUpdate();
		}

		[RelayCommand]
		private void AddItemSyncTop(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.VSync = v;
			else
				InputSyncTop = "";
			VideoViewUpdate();
		}
		[RelayCommand]
		private void AddItemSyncLeft(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.HSync = v;
			else
				InputSyncLeft = "";
			VideoViewUpdate();
		}

		[RelayCommand]
		private void AddItemPorchTop(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.VBackPorch = v;
			else
				InputPorchTop = "";
			VideoViewUpdate();
		}

		[RelayCommand]
		private void AddItemPorchButtom(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.VFrontPorch = v;
			else
				InputPorchButtom = "";
			VideoViewUpdate();
		}
		[RelayCommand]
		private void AddItemPorchLeft(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.HBackPorch = v;
			else
				InputPorchLeft = "";
			VideoViewUpdate();
		}

		[RelayCommand]
		private void AddItemPorchRight(Object args)
		{
			var v = GetCorrectNumeric(args.ToString());
			if (-1 != v)
				VideoViewValues.HFrontPorch = v;
			else
				InputPorchRight = "";
			VideoViewUpdate();
		}
		#endregion

		#region ComboBox
		[RelayCommand]
		partial void OnInputValidWidthChanged(string value)
		{
			// Text that is not an integer is ignored and leaves the last good value in
			// VideoViewValues; negative integers pass and are stored.
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.ValidWidth = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}

		[RelayCommand]
		partial void OnInputValidHeightChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.ValidHeight = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnInputSyncTopChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.VSync = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnInputSyncLeftChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.HSync = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnInputPorchTopChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.VBackPorch = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}

		[RelayCommand]
		partial void OnInputPorchButtomChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.VFrontPorch = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnInputPorchLeftChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.HBackPorch = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnInputPorchRightChanged(string value)
		{
			if (IsCorrectNumericUnsafe(value))
			{
				VideoViewValues.HFrontPorch = GetCorrectNumeric(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnInputTargetFPSChanged(string value)
		{
			// Any float the current culture parses is accepted, including zero and negatives, and
			// is handed straight to the timing calculation.
			if (IsCorrectFloatUnsafe(value))
			{
				TargetFPS = GetCorrectFloat(value);
				VideoViewUpdate();
			}
		}
		[RelayCommand]
		partial void OnSelectedMipi_rateChanged(combo_Format_rate value)
		{
			// Changing the pixel format, lane count or rate selection recalculates, since each is
			// passed into NvVideoTiming.
			VideoViewUpdate();
		}
		[RelayCommand]
		partial void OnSelectedPixelFormatValueChanged(combo_Format value)
		{
			VideoViewUpdate();
		}
		[RelayCommand]
		partial void OnSelectedLaneCountValueChanged(int value)
		{
			VideoViewUpdate();
		}
		#endregion

		#region Utility
		/// <summary>
		/// 숫자 문자열이면 해당 숫자, 아니면 -1 반환 
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		int GetCorrectNumeric(string? item)
		{
			// Uses int.TryParse with the current culture; text that is empty, fractional or out of
			// int range gives -1.
			int result;
			if (item != null)
				if (int.TryParse(item, out result))
				{
					return result;
				}
			return -1;
		}
		/// <summary>
		/// 숫자 문자열이면 true
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		bool IsCorrectNumericUnsafe(string? item)
		{
			int result;
			if (item != null)
				if (int.TryParse(item, out result))
					return true;
			return false;
		}
		/// <summary>
		/// 실수 문자열이면 true
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		bool IsCorrectFloatUnsafe(string? item)
		{
			float result;
			// float.TryParse follows the current culture, so the decimal separator depends on
			// system settings: "59,94" may parse on one machine and fail on another.
			if (item != null)
				if (float.TryParse(item, out result))
					return true;
			return false;
		}
		/// <summary>
		/// 실수 문자열이면 해당 실수 , 아니면 -1 반환
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		float GetCorrectFloat(string? item)
		{
			// The -1.0f fallback is never reached from OnInputTargetFPSChanged, which checks
			// IsCorrectFloatUnsafe first.
			float result;
			if (item != null)
				if (float.TryParse(item, out result))
					return result;
			return -1.0f;
		}
		#endregion Utility
	}
}
