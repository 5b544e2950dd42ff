/*
 * Backs a page where the user types a value eight times the VCLKM frequency. It reads the same
 * GetVCLKMList data through MainWindow.iniFileHandler, highest frequency first, into
 * VCLKM_SVSList. Adding divides the checked entry by 8 before building the item, and deleting
 * removes the selected item from the handler and the list. Any mismatch after the round trip is
 * reported in entry units, meaning the stored frequency times 8.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PLL_Editor.Model;
using System.Globalization;

namespace PLL_Setting
{
    public partial class VCLKM_SVS_PageViewModel : ObservableObject
    {
        /// <summary>
        /// Only the constructor and the two commands change this list, and each change is paired
        /// with a handler call.
        /// </summary>
        public ObservableCollection<VCLKMItem> VCLKM_SVSList { get; private set; } =
            new();

        [ObservableProperty]
        private string inputText;

        [ObservableProperty]
        private VCLKMItem selectedItem;

        /// <summary>
        /// These limits sit eight times above the VCLKM page's range of 1 to 1200 and apply to the
        /// typed value, not the stored one.
        /// </summary>
        [ObservableProperty]
        public int maxInputValue = 9600;

        [ObservableProperty]
        public int minInputValue = 8;

        public VCLKM_SVS_PageViewModel()
        {
            VCLKM_SVSList.Clear();
            List<VCLKMItem> list = MainWindow.iniFileHandler.GetVCLKMList();
            // The comparison is reversed (n1 against n), so the sort is descending.
            list.Sort((n, n1) => n1.Frequency.CompareTo(n.Frequency));
            foreach (VCLKMItem item in list)
            {
                VCLKM_SVSList.Add(item);
            }
        }

        [RelayCommand]
        private void AddItem(object args)
        {
            if (args != null)
            {
                if (IsCorrectNumeric(args.ToString()) == true)
                {
                    // The stored frequency is one eighth of the entry, so 800 is stored as 100 and
                    // 8 as 1.
                    VCLKMItem item = new((float.Parse(args.ToString())/8));
                    // Index 0 puts the new item first, outside the sorted order.
                    VCLKM_SVSList.Insert(0, item);
                    MainWindow.iniFileHandler.AddItem(item);
                    // Multiplying back by 8 compares in the units the user typed. For example, 800
                    // goes to 100 and back to 800, which matches and shows no message.
                    if (float.Parse(args.ToString()) != (float)(item.Frequency*8))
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
                        // Both sides are shown in entry units: the parsed input and the stored
                        // frequency times 8.
                        System.Windows.MessageBox.Show(errorMessageBody + "\n" + float.Parse(args.ToString()) + "→" + (item.Frequency * 8), errorMessageTitle);
                    }
                }
                // A rejected entry is cleared here with no message. A null argument skips this.
                ClearEntry();
            }
        }

        [RelayCommand]
        private void DeleteItem()
        {
            if (selectedItem != null)
            {
                MainWindow.iniFileHandler.RemoveItem(selectedItem);
                VCLKM_SVSList.Remove(selectedItem);
            }
        }

        private void ClearEntry()
        {
            InputText = string.Empty;
        }

        /// <summary>
        /// Accepts MinInputValue to MaxInputValue (8 to 9600) with at most three decimals: 12.5
        /// becomes 12500 and passes, while 12.3456 fails because 12345 differs from 12345.6.
        /// </summary>
        private bool IsCorrectNumeric(string item)
        {
            // The decimal check uses the current culture with Float and AllowThousands, matching
            // the float.Parse calls in AddItem.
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
