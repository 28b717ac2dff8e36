// A plain stand-in for the time tracker's libraries, which no registry serves: only the members
// the plug-in calls. Linux has no COM, so no COM object is found running.
using System.Runtime.InteropServices;

namespace Finkit.ManicTime.Shared.Plugins
{
    public class PluginAttribute : Attribute { }

    public interface IServiceRegistry
    {
        void RegisterInstance<T>(T instance);
    }
}

namespace ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking
{
    public interface IDocumentRetreiver
    {
        DocumentInfo? GetDocument(ApplicationInfo application);
    }

    public record ApplicationInfo(string ProcessName, string WindowTitle);

    public class DocumentInfo
    {
        public string? DocumentGroupName { get; set; }
        public string? DocumentName { get; set; }
        public string? DocumentType { get; set; }
    }
}

namespace ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking
{
    using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;

    public enum DocumentCacheOption { AfterFirst }

    public class DocumentRetreiverAttribute : Attribute
    {
        public DocumentCacheOption DocumentCacheOption { get; set; }
    }

    public abstract class DocumentRetreiverBase : IDocumentRetreiver
    {
        public DocumentInfo? GetDocument(ApplicationInfo application) =>
            CheckForProcess(application) ? GetDocumentInfo(application) : null;

        protected abstract bool CheckForProcess(ApplicationInfo application);

        protected abstract DocumentInfo? GetDocumentInfo(ApplicationInfo application);
    }
}

namespace Finkit.ManicTime.Common.Win32.COM
{
    public static class MarshalEx
    {
        // MK_E_UNAVAILABLE, as Windows answers when nothing runs under the ProgID.
        public static object GetActiveObject(string progId) =>
            throw new COMException($"{progId} is not running.", unchecked((int)0x800401E3));
    }

    public static class ReflectionDynamicWrapperExtension
    {
        public static dynamic GetActualObject(object wrapper) => wrapper;
    }
}
