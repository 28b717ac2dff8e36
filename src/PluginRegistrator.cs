/*
 * The plugin host builds this class and registers one shared InventorRetriever with its service
 * registry.
 */
using Finkit.ManicTime.Shared.Plugins;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

namespace Plugins.AutoDeskInventor;

[Plugin]
public class PluginRegistrator
{
    public PluginRegistrator(IServiceRegistry serviceRegistry)
    {
        serviceRegistry.RegisterInstance<IDocumentRetreiver>(new InventorRetriever());
    }
}
