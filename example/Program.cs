// Does the host's part for one window.
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Plugins.AutoDeskInventor;

// Constructing the registrator is what fills the registry, and the registrator object itself is
// not kept.
var registry = new Registry();
new PluginRegistrator(registry);
try
{
    // A missing registration throws KeyNotFoundException, and fewer than two args throw on
    // indexing. The catch reports both.
    var retriever = (IDocumentRetreiver)registry.Services[typeof(IDocumentRetreiver)]!;
    var document = retriever.GetDocument(new ApplicationInfo(args[0], args[1]));
    Console.WriteLine(document == null ? "no document"
        : $"{document.DocumentName}\n{document.DocumentGroupName}\n{document.DocumentType}");
}
catch (Exception e)
{
    // The host records no document then.
    Console.WriteLine($"no document: {e.Message}");
}

class Registry : IServiceRegistry
{
    public readonly Dictionary<Type, object?> Services = new();

    /// <summary>
    /// Entries are keyed by T, not by the instance's runtime type, so registering the same T again
    /// overwrites the earlier entry.
    /// </summary>
    public void RegisterInstance<T>(T instance) => Services[typeof(T)] = instance;
}
