using System.Collections.Generic;
using System.Threading.Tasks;
using uniffi.valbera_ffi;

namespace Valbera;

// The notice talks to the core through its own narrow view; this is the
// one backed by the real Client.
internal sealed class ClientRetiredContacts : IRetiredContacts
{
    private Client client;

    public ClientRetiredContacts(Client core) => client = core;

    /// <summary>
    /// Each member hands its arguments to the same-named Client call and returns its result as is,
    /// so any exception from the core reaches the notice model's own catch blocks.
    /// </summary>
    public IReadOnlyList<Contact> Contacts() => client.Contacts();
    public IReadOnlyList<RetiredContact> RetiredContacts() => client.RetiredContacts();
    public bool ConfirmSuccessor(string userId) => client.ConfirmSuccessor(userId);
    public bool MarkRetirementTold(string userId) => client.MarkRetirementTold(userId);
    public SuccessorOffer SuccessorOffer(string userId) => client.SuccessorOffer(userId);
    public Task<Contact> ConnectToSuccessor(string userId, string name) =>
        client.ConnectToSuccessor(userId, name);
}
