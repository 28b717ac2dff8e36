/*
 * Reads the active document's path from a running Inventor instance over COM and reports it as a
 * file, grouped by its folder. GetDocumentInfo calls QueryDocumentInfo and caches each result
 * under the window title. When the COM server answers that it is busy, the cached result for that
 * title is returned instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Finkit.ManicTime.Common.Win32.COM;
using ManicTime.Client.Tracker.EventTracking.Publishers.ApplicationTracking;
using ManicTime.Client.Tracker.Win.EventTracking.Publishers.ApplicationTracking.Handlers.DocumentTracking;

namespace Plugins.AutoDeskInventor;

[DocumentRetreiver(DocumentCacheOption = DocumentCacheOption.AfterFirst)]
public class InventorRetriever : DocumentRetreiverBase
{
    /// <summary>
    /// Compared after casting ErrorCode to uint, because this HRESULT has its high bit set and is
    /// negative as an int.
    /// </summary>
    private const uint RpcServerCallRetryLater = 0x8001010A;

    /// <summary>
    /// The comparison ignores case, so "inventor" also matches.
    /// </summary>
    protected override bool CheckForProcess(ApplicationInfo application)
    {
        return string.Equals(
            application.ProcessName,
            "INVENTOR",
            StringComparison.OrdinalIgnoreCase
        );
    }

    private DocumentInfo? QueryDocumentInfo()
    {
        dynamic? inventorApplication = null;
        try
        {
            inventorApplication = MarshalEx.GetActiveObject("Inventor.Application");
            dynamic activeDocument =
                ReflectionDynamicWrapperExtension.GetActualObject(inventorApplication).ActiveDocument;
            dynamic fullFileName =
                ReflectionDynamicWrapperExtension.GetActualObject(activeDocument).FullFileName;
            // With no path, null is returned and the window's cached entry is left unchanged.
            if (string.IsNullOrEmpty(fullFileName))
                return null;

            var documentInfo = new DocumentInfo();
            // For example, C:\Parts\bracket.ipt gives the group C:\Parts, and the full path
            // becomes the name.
            documentInfo.DocumentGroupName = Path.GetDirectoryName(fullFileName);
            documentInfo.DocumentName = fullFileName;
            documentInfo.DocumentType = "File";
            return documentInfo;
        }
        finally
        {
            // The finally block releases the application object whether the method returns or
            // throws.
            if (inventorApplication != null)
                Marshal.ReleaseComObject(inventorApplication);
        }
    }

    private readonly Dictionary<string, DocumentInfo> _documents = new();

    protected override DocumentInfo? GetDocumentInfo(ApplicationInfo application)
    {
        // Any other COM error propagates to the caller.
        try
        {
            var documentInfo = QueryDocumentInfo();
            if (documentInfo != null)
                _documents[application.WindowTitle] = documentInfo;
            return documentInfo;
        }
        catch (COMException e) when ((uint)e.ErrorCode == RpcServerCallRetryLater)
        {
            // The application is busy, so the window keeps the document last found for it.
            return _documents.GetValueOrDefault(application.WindowTitle);
        }
    }
}
