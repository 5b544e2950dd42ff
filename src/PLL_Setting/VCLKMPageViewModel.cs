/*
 * Backs a page listing VCLKM frequencies, accepting entries from 1 to 1200. The constructor fills
 * VCLKMList from MainWindow.iniFileHandler, highest frequency first. The add and delete commands
 * change the collection and the handler together. A valid entry becomes a VCLKMItem, and if its
 * stored frequency differs from the typed value, a Japanese or English message reports the value
 * that was set instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PLL_Editor.Model;
using System.Globalization;

namespace PLL_Setting
{
    public partial class VCLKMPageViewModel : ObservableObject
    {
        /// <summary>
        /// Only the constructor and the two commands change this, each paired with a matching
        /// handler call.
        /// </summary>
        public ObservableCollection<VCLKMItem> VCLKMList { get; private set; } =
            new();

        [ObservableProperty]
        private string inputText;

        [ObservableProperty]
        public int maxInputValue = 1200;

        [ObservableProperty]
        public int minInputValue = 1;

        [ObservableProperty]
        private VCLKMItem selectedItem;

        public VCLKMPageViewModel()
        {
            VCLKMList.Clear();
            List<VCLKMItem> list = MainWindow.iniFileHandler.GetVCLKMList();
            // The reversed comparison sorts from high to low.
            list.Sort((n, n1) => n1.Frequency.CompareTo(n.Frequency));

            foreach (VCLKMItem item in list)
            {
                VCLKMList.Add(item);
            }
        }

        [RelayCommand]
        private void AddItem(object args)
        {
            if (args != null)
            {
                if (IsCorrectNumeric(args.ToString()) == true)
                {
                    VCLKMItem item = new(float.Parse(args.ToString()));
                    // Index 0 puts the new item on top regardless of its frequency.
                    VCLKMList.Insert(0, item);
                    MainWindow.iniFileHandler.AddItem(item);
                    // The cast to float lets the stored frequency be compared in the same type as
                    // the parsed input. For example, entering 2.5 and getting back any other value
                    // shows the warning.
                    if (float.Parse(args.ToString()) != (float)item.Frequency)
                    {
                        string errorMessageTitle;
                        string errorMessageBody;

                        if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja")
                        {
                            errorMessageTitle = "周波数生成エラー";
                            errorMessageBody = "入力された値に完全に合致する周波数の組み合わせを生成できませんでした。\n 以下の近似値が設定されています。";
                        }
                        else
                        {
                            errorMessageTitle = "Generate Error";
                            errorMessageBody = "Could not generate a frequency combination that exactly matched the input values. \n The following approximations were set";
                        }
                        System.Windows.MessageBox.Show(errorMessageBody + "\n" + args.ToString() + "→" + item.Frequency, errorMessageTitle);
                    }
                }
            }
            // Unlike the TXCLK page, this runs even for a null argument, so the entry always
            // clears after an add attempt, whether it was rejected or not.
            ClearEntry();
        }


        [RelayCommand]
        private void DeleteItem()
        {
            // With nothing selected the command does nothing. The handler is told first, and then
            // the item leaves the bound list.
            if (selectedItem != null)
            {
                MainWindow.iniFileHandler.RemoveItem(selectedItem);
                VCLKMList.Remove(selectedItem);
            }
        }

        private void ClearEntry()
        {
            InputText = string.Empty;
        }

        /// <summary>
        /// Accepts MinInputValue to MaxInputValue (1 to 1200) with at most three decimals: 2.5
        /// becomes 2500 and passes, while 2.3456 fails because 2345 differs from 2345.6.
        /// </summary>
        private bool IsCorrectNumeric(string item)
        {
            // Parsing uses the current culture, as float.Parse does in AddItem, so the validated
            // string parses the same way there.
            if (decimal.TryParse(item, NumberStyles.Float | NumberStyles.AllowThousands, null, out decimal result) == true)
            {
                if (result >= MinInputValue && result <= MaxInputValue && (int)(result * 1000) == (result * 1000))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
