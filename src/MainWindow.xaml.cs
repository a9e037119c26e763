using System.Reflection;
using System.Resources;
using System.Windows;

namespace eReader
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // A second copy finds this window by its title, so it must be exactly the resource
            // "Title" that App reads.
            Title = new ResourceManager("eReader.Properties.Resources", Assembly.GetExecutingAssembly()).GetString("Title");
        }
    }
}
