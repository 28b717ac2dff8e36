/*
 * The test class acts as the host registry: PluginRegistrator calls back into RegisterInstance,
 * which records each type and instance pair. One test expects a single IDocumentRetreiver
 * registration holding an InventorRetriever. The other expects a foreign process to yield null,
 * and the Inventor process to reach the stubbed COM lookup, which throws.
 */
using System.Runtime.InteropServices;
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using Xunit;

namespace Plugins.AutoDeskInventor.Tests;

/// <summary>The tests are the host's registry.</summary>
public class PluginTests : IServiceRegistry
{
    /// <summary>
    /// This is a list rather than a dictionary, so duplicate registrations still fail
    /// Assert.Single.
    /// </summary>
    private readonly List<(Type Type, object? Instance)> _registered = new();

    void IServiceRegistry.RegisterInstance<T>(T instance) => _registered.Add((typeof(T), instance));

    [Fact]
    public void RegistersOneInventorRetriever()
    {
        new PluginRegistrator(this);
        var (type, instance) = Assert.Single(_registered);
        Assert.Equal(typeof(IDocumentRetreiver), type);
        Assert.IsType<InventorRetriever>(instance);
    }

    [Fact]
    public void OnlyTheInventorProcessIsLookedUp()
    {
        new PluginRegistrator(this);
        var retriever = (IDocumentRetreiver)_registered[0].Instance!;
        Assert.Null(retriever.GetDocument(new ApplicationInfo("notepad", "a.txt")));
        var e = Assert.Throws<COMException>(
            () => retriever.GetDocument(new ApplicationInfo("inventor", "Part1.ipt")));
        Assert.Contains("Inventor.Application", e.Message);
    }
}
