using System.Windows;

namespace IxmeLor
{
    /// <summary>
    /// Asks for the password before the OTP settings are written for ATE; a wrong or empty
    /// password writes nothing.
    /// </summary>
    public partial class PassWord : Window
    {
        private MainWindow main;

        public PassWord(MainWindow main)
        {
            InitializeComponent();
            this.main = main;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            if (password.Text != main.str)
            {
                MessageBox.Show("Wrong password");
                return;
            }
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = ".txt";
            dlg.Filter = "Text documents (.txt)|*.txt";
            if (dlg.ShowDialog() != true)
            {
                return;
            }
            main.OTP();
            System.IO.File.WriteAllText(dlg.FileName, main.s_otp + main.s_Other + main.s_otp1);
            Close();
        }
    }
}
