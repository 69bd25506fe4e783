using System.Windows;

namespace IxmeLor {
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application {
    }
}
