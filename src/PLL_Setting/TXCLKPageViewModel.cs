/*
 * Backs a page listing TXCLK frequencies. The constructor copies the items read through
 * MainWindow.iniFileHandler into TXCLKList, highest frequency first. The add and delete commands
 * change both that collection and the handler, so the two stay matched. Typed input must pass
 * IsCorrectNumeric before an item is built, and if the built item reports a frequency other than
 * the typed one, a Japanese or English message shows both values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PLL_Editor.Model;
using System.Globalization;

namespace PLL_Setting
{
    public partial class TXCLKPageViewModel : ObservableObject
    {
        /// <summary>
        /// The view's list. Only the constructor and the two commands change its contents, and each
        /// command pairs the change with a handler call.
        /// </summary>
        public ObservableCollection<TXCLKItem> TXCLKList { get; private set; } =
            new();

        [ObservableProperty]
        private string inputText;

        [ObservableProperty]
        public int maxInputValue = 1200;

        [ObservableProperty]
        public int minInputValue = 200;

        [ObservableProperty]
        private TXCLKItem selectedItem;

        public TXCLKPageViewModel()
        {
            TXCLKList.Clear();
            List<TXCLKItem> list = MainWindow.iniFileHandler.GetTXCLKList();
            // The comparison is reversed (n1 against n), so the sort runs from high to low and
            // 1200 lands before 200.
            list.Sort((n,n1) => n1.Frequency.CompareTo(n.Frequency));
            foreach (TXCLKItem item in list)
            {
                TXCLKList.Add(item);
            }
        }

        [RelayCommand]
        private void AddItem(object args)
        {
            if (args != null)
            {
                if (IsCorrectNumeric(args.ToString()) == true)
                {
                    TXCLKItem item = new(float.Parse(args.ToString()));
                    // Index 0 puts a new entry at the top rather than in its frequency position.
                    TXCLKList.Insert(0,item);
                    MainWindow.iniFileHandler.AddItem(item);
                    // The item's Frequency can differ from what was requested. When it does,
                    // typing 250.5 and reading back any other value raises the message below.
                    if(float.Parse(args.ToString()) != item.Frequency)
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
                // This runs for rejected input too, so a bad value is cleared with no message. A
                // null argument leaves the text untouched.
                ClearEntry();
            }
        }

        [RelayCommand]
        private void DeleteItem()
        {
            if (selectedItem != null)
            {
                MainWindow.iniFileHandler.RemoveItem(selectedItem);
                TXCLKList.Remove(selectedItem);
            }
        }

        private void ClearEntry()
        {
            InputText = string.Empty;
        }

        /// <summary>
        /// Accepts MinInputValue to MaxInputValue (200 to 1200) with at most three decimals: 250.5
        /// becomes 250500 and passes, while 250.1234 fails because 250123 differs from 250123.4.
        /// </summary>
        private bool IsCorrectNumeric(string item)
        {
            // float.Parse in AddItem also uses the current culture with Float and AllowThousands,
            // so any string accepted here parses there too.
            if (decimal.TryParse(item, NumberStyles.Float | NumberStyles.AllowThousands, null, out decimal result) == true)
            {
                if (result >= MinInputValue && result <= MaxInputValue && (int)(result * 1000) == (result*1000))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
