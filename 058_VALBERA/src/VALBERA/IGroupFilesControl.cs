using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>A group's shared files, as the files session uses them.</summary>
internal interface IGroupFilesControl
{
    FfiGroupFilesSnapshot ListGroupFiles(string conversationId);
    Task<FfiFolderItem> CreateGroupFolder(string conversationId, string parentId, string name);
    Task<FfiFileItem> UploadGroupFile(string conversationId, string parentId, string name, string mimeType, string sourcePath);
    Task DownloadGroupFile(string conversationId, string fileId, string destPath);
    Task RenameGroupFileItem(string conversationId, string targetId, string name);
    Task MoveGroupFileItem(string conversationId, string targetId, string parentId);
    Task DeleteGroupFileItem(string conversationId, string targetId);
    FfiDownloadCapCheck CheckGroupFileDownloadCap(string conversationId, string fileId);
    FfiFileBlobEvictionStats SetGroupFileCacheCap(string conversationId, ulong? maxBytes);
}
