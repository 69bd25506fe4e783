using System;
using System.Text;
using System.Windows;

namespace IxmeLor
{
    /// <summary>
    /// Writes the shadow registers REG00–REG02 in the form Import reads back: one tab-separated
    /// line each, the register's value in decimal as the seventh field.
    /// </summary>
    public partial class Save : Window
    {
        private MainWindow main;

        public Save(MainWindow main)
        {
            InitializeComponent();
            this.main = main;
        }

        /// <summary>
        /// Asks where to write a text file; null when the user cancels.
        /// </summary>
        internal static string ChooseTextFile()
        {
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = ".txt";
            dlg.Filter = "Text documents (.txt)|*.txt";
            return dlg.ShowDialog() == true ? dlg.FileName : null;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            string fileName = ChooseTextFile();
            if (fileName == null)
            {
                return;
            }
            main.change();
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < 3; i++)
            {
                int value = main.REGCHANGE[i];
                // Chip, chip address, register name, register address, binary, hex, decimal.
                text.Append(main.Title + "\t0x" + main.pmbus_addr.ToString("X2") + "\tREG0" + i + "\t0x0" + i + "\t"
                    + Convert.ToString(value, 2).PadLeft(8, '0') + "\t0x" + value.ToString("X2") + "\t" + value + "\r\n");
            }
            System.IO.File.WriteAllText(fileName, text.ToString());
            Close();
        }
    }
}
