namespace AppFramework.HandlerMappers;

/// <summary>
/// Adds the framework's handler mappings at start-up; pages then switch them on and off with
/// EntryHandlerMapper.Init and EditorHandlerMapper.Init.
/// </summary>
public static class WelnelorHandlerMappers
{
    public static void Init()
    {
        Microsoft.Maui.Handlers.EntryHandler.Mapper.AppendToMapping(nameof(EntryHandlerMapper), EntryHandlerMapper.Map);
        Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping(nameof(EditorHandlerMapper), EditorHandlerMapper.Map);
    }
}
