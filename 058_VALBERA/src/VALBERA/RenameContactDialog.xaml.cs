using System;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Rename a contact. The name is whatever WE call them.
///
/// A contact may have given themselves a name, so this names what WE call
/// them. The two are independent.
/// </summary>
public sealed partial class RenameContactDialog : ContentDialog
{
    private readonly Client client;
    private readonly string contactId;

    /// <summary>
    /// Only the id is kept. The contact object itself is not used after the constructor.
    /// </summary>
    internal RenameContactDialog(Client client, Contact contact)
    {
        this.client = client;
        contactId = contact.Id;
        InitializeComponent();

        Title = "Rename contact";
        PrimaryButtonText = "Save";
        CloseButtonText = "Cancel";
        NameBox.Header = "Name";
        NameBox.Text = contact.Name;
        NoteText.Text =
            "Only you see this name. The contact is not told. Leave it empty to show the name "
            + "they gave themselves, if any.";

        // Selecting all on open means typing replaces the current name rather than adding to it.
        Opened += (_, _) =>
        {
            NameBox.Focus(FocusState.Programmatic);
            NameBox.SelectAll();
        };
    }

    private void OnSave(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        try
        {
            // An empty name means "no name set", so the name the contact gave
            // themselves is shown instead. The core treats it that way.
            client.RenameContact(contactId, NameBox.Text);
        }
        catch (Exception exception)
        {
            // Cancelling keeps the dialog open with the error shown, so the user can retry. A
            // successful save lets it close.
            args.Cancel = true;
            ErrorText.Text = Valbera.ErrorText.For(exception);
            ErrorText.Visibility = Visibility.Visible;
        }
    }
}
