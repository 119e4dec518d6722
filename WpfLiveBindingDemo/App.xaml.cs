namespace WpfLiveBindingDemo {
    public partial class App : System.Windows.Application {
    }
}
