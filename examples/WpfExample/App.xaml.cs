namespace WpfExample
{
    public partial class App : System.Windows.Application
    {
    }
}
