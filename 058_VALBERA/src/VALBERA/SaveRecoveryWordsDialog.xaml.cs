/*
 * Puts the recovery words into four text columns while a screen hold is open, and blanks them and
 * closes the hold again when the dialog closes. Saved turns true only through the Done handler.
 */
using System;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

namespace Valbera;

/// <summary>
/// Shows the recovery words for the person to write down, and clears them
/// from the screen when it closes.
/// </summary>
public sealed partial class SaveRecoveryWordsDialog : ContentDialog
{
    /// <summary>
    /// The hold gets a function rather than a value, so CaptureExclusion.Current is looked up each
    /// time the hold calls it, not once here.
    /// </summary>
    private readonly WordsScreenHold wordsScreen = new(() => CaptureExclusion.Current);

    internal SaveRecoveryWordsDialog()
    {
        InitializeComponent();
        Title = "Write down your recovery words";
        StatementText.Text = "These 24 words are the only way to undo the loss or theft of your master key. Anyone who has them can end your identity, and nobody, the project included, can bring them back if they are lost.";
        AdviceText.Text = "Write them down on paper, in order, and keep the paper somewhere safe. Do not photograph them or save them in a note, a file or a message. You can see them again in Settings, after Windows Hello checks that it is you.";
        // Clearing on Closed empties the columns and closes the hold however the dialog is
        // dismissed.
        Closed += (_, _) => Clear();
    }

    internal bool Saved { get; private set; }

    /// <summary>
    /// Opens the hold first. Any exception from fetching or numbering the words is swallowed,
    /// leaves columns null, closes the hold and returns false, so the caller learns only that
    /// loading failed.
    /// </summary>
    internal bool TryLoad(Client core)
    {
        wordsScreen.Open();
        string[]? columns = null;
        try
        {
            columns = RecoveryWording.Numbered(core.RecoveryWords());
        }
        catch (Exception)
        {
        }

        if (columns is null)
        {
            wordsScreen.Close();
            return false;
        }

        // Numbered must return at least four strings, one per column, or this indexing throws.
        Column1.Text = columns[0];
        Column2.Text = columns[1];
        Column3.Text = columns[2];
        Column4.Text = columns[3];
        return true;
    }

    internal void Clear()
    {
        Column1.Text = "";
        Column2.Text = "";
        Column3.Text = "";
        Column4.Text = "";
        wordsScreen.Close();
    }

    private void OnDone(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        // No other member sets Saved, so it stays false when the dialog closes any other way.
        Saved = true;
    }
}
