using System.Runtime.CompilerServices;
using uniffi.valbera_ffi;

namespace Valbera
{
    /// <summary>One crumb in the breadcrumb path.</summary>
    internal sealed record FolderBreadcrumb(string FolderId, string Name);

    /// <summary>A selectable row in the move-destination picker.</summary>
    internal sealed record MoveDestination(string FolderId, string Label);

    /// <summary>A file reference resolved against the current file list,
    /// with its display label and whether the file is still available.</summary>
    internal sealed record ResolvedBoardFileRef(string FileId, FfiFileItem File, string DisplayLabel, bool IsAvailable);
}
