using System.Windows.Controls;

namespace IxmeLor
{
    /// <summary>
    /// Title-bar button; it carries no art of its own, so the window gives each one a short Content.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
