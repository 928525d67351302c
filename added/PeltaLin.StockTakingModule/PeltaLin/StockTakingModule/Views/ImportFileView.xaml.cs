/*
 * Lets the user pick one or more CSV files and imports each into the count page's view model,
 * listing one result per file. Each file is read whole as UTF-8 and parsed by
 * StockTakingImportFile.Read. It is then passed with its bare file name to
 * PageStoreViewModel.ImportCounts, whose return value is shown.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;

namespace PeltaLin.StockTakingModule.Views
{
    /// <summary>
    /// Imports counts from CSV files (the import template: barcode, counted stock) into the count
    /// page and lists each file's result.
    /// </summary>
    public partial class ImportFileView : Window
    {
        private readonly PageStoreViewModel pageStore;
        /// <summary>
        /// Grows with every import and is never cleared, so several picks accumulate in the list.
        /// </summary>
        private readonly ObservableCollection<ImportFileItemViewModel> results = new ObservableCollection<ImportFileItemViewModel>();

        public ImportFileView(PageStoreViewModel pageStore)
        {
            InitializeComponent();
            this.pageStore = pageStore;
            ResultList.ItemsSource = results;
        }

        private void BtnChooseFile(object sender, RoutedEventArgs e)
        {
            // The WinForms dialog is disposed when the using block ends.
            using (var dialog = new System.Windows.Forms.OpenFileDialog())
            {
                dialog.Filter = "*.csv|*.csv";
                dialog.Multiselect = true;
                // Cancelling the dialog adds no results.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                foreach (var file in dialog.FileNames)
                {
                    // Files are imported one by one in the order the dialog returns them.
                    results.Add(pageStore.ImportCounts(Path.GetFileName(file), StockTakingImportFile.Read(File.ReadAllText(file, Encoding.UTF8))));
                }
            }
        }

        private void BtnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
