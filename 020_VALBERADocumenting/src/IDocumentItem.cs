/*
 * Read-only contract for a document entry. It has getters only, so callers cannot change an item
 * through this interface.
 */
using System;

namespace VALBERA.Documenting
{
    public interface IDocumentItem
    {
        Guid ItemID { get; }
        string ItemName { get; }
        VALBERA.Documenting.Common.InstrumentCategory ItemCategory { get; }
        DateTime ItemCreationTime { get; }
        string ItemSN { get; }
        int ItemChildTaskCount { get; }
        int ItemChildGroupCount { get; }
    }
}
