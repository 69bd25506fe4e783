using System.Reflection;
using System.Windows;

namespace IxmeLor
{
    /// <summary>
    /// Shows the program's title and version, both taken from the assembly.
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            programTitle.Text = name.Name;
            programVersion.Text = "Version " + name.Version;
        }
    }
}
