namespace AppFramework;

/// <summary>
/// Application class that loads the shared application resources.
/// </summary>
public partial class App : Application
{
    /// <summary>
	/// Initializes the application and loads its shared resources.
	/// </summary>
    public App()
    {
        // Merges the shared styles, which pages created later resolve by key.
        InitializeComponent();
    }
}
