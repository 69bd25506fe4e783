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
            string fileName = Save.ChooseTextFile();
            if (fileName == null)
            {
                return;
            }
            main.OTP();
            System.IO.File.WriteAllText(fileName, main.s_otp + main.s_Other + main.s_otp1);
            Close();
        }
    }
}
