/*
 * Forwards every group-files operation on IGroupFilesControl straight to the injected UniFFI
 * Client, passing the conversation id first and adding no validation, caching or error translation
 * of its own. Listing, the download-cap check and the cache-cap change return synchronously.
 * Folder creation, upload, download, rename, move and delete hand back the client's Task
 * unchanged, so callers await it and see any exception themselves.
 */
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera
{
    /// <summary>Group Files backend adapter over the UniFFI client.</summary>
    internal sealed class ClientGroupFilesControl : IGroupFilesControl
    {
        private readonly Client _client;

        /// <summary>
        /// The client is not null-checked here, so a null argument only surfaces as a
        /// NullReferenceException on the first forwarded call, not at construction.
        /// </summary>
        public ClientGroupFilesControl(Client client)
        {
            _client = client;
        }

        public FfiGroupFilesSnapshot ListGroupFiles(string conversationId)
        {
            return _client.ListGroupFiles(conversationId);
        }

        public Task<FfiFolderItem> CreateGroupFolder(string conversationId, string parentId, string name)
        {
            return _client.CreateGroupFolder(conversationId, parentId, name);
        }

        public Task<FfiFileItem> UploadGroupFile(string conversationId, string parentId, string name,
            string mimeType, string sourcePath)
        {
            return _client.UploadGroupFile(conversationId, parentId, name, mimeType, sourcePath);
        }

        public Task DownloadGroupFile(string conversationId, string fileId, string destPath)
        {
            return _client.DownloadGroupFile(conversationId, fileId, destPath);
        }

        public Task RenameGroupFileItem(string conversationId, string targetId, string name)
        {
            return _client.RenameGroupFileItem(conversationId, targetId, name);
        }

        public Task MoveGroupFileItem(string conversationId, string targetId, string parentId)
        {
            return _client.MoveGroupFileItem(conversationId, targetId, parentId);
        }

        public Task DeleteGroupFileItem(string conversationId, string targetId)
        {
            return _client.DeleteGroupFileItem(conversationId, targetId);
        }

        public FfiDownloadCapCheck CheckGroupFileDownloadCap(string conversationId, string fileId)
        {
            return _client.CheckGroupFileDownloadCap(conversationId, fileId);
        }

        /// <summary>
        /// The nullable cap is forwarded as-is, so what a null maxBytes means is decided by the
        /// client, and its eviction stats return to the caller untouched.
        /// </summary>
        public FfiFileBlobEvictionStats SetGroupFileCacheCap(string conversationId, ulong? maxBytes)
        {
            return _client.SetGroupFileCacheCap(conversationId, maxBytes);
        }
    }
}
