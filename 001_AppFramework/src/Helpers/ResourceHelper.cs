namespace AppFramework.Helpers;

public static class ResourceHelper
{
    /// <summary>
    /// The application resource with the key, merged dictionaries included (the app merges
    /// WelnelorStyles and WelnelorColors); KeyNotFoundException when there is none.
    /// </summary>
    public static T FindResource<T>(string key)
    {
        return (T)Application.Current.Resources[key];
    }
}
