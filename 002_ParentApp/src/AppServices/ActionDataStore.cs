namespace ParentApp.AppServices
{
    /// <summary>
    /// Whether pages should refresh their action data; WraparoundCareDetailsPage clears it on leaving.
    /// </summary>
    public static class ActionDataStore
    {
        public static bool RefreshData { get; set; }
    }
}
