namespace Valbera;

using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using uniffi.valbera_ffi;

/// <summary>Starts a new identity on this device when the master key is gone, and shows its new recovery words (plan: Recovering the master key).</summary>
public sealed partial class RecoverDialog:ContentDialog
{
    readonly Client client;

    // Holds the screen while the words are showing and keeps the dialog open while work runs.
    readonly WordsScreenHold words=new WordsScreenHold(()=>CaptureExclusion.Current);

    // Telling contacts about the change, per person who already has your address.
    readonly TellMarksState tellMarks=new();

    internal RecoverDialog(Client client,bool unfinished)
    {
        this.client=client;
        InitializeComponent();
        Title="Recover my identity";
        Explanation.Text=unfinished
            ?"A recovery was started and not finished. Type your old recovery words again to go on: your new identity is kept."
            :"If your master key is lost, or may be in the wrong hands, type your 24 recovery words. VALBERA makes a new identity on this PC, shows its new recovery words for you to write down, ends the old identity, and tells your contacts that your identity changed. The words are the proof: nothing else is asked.";
        NotTold.Text="Your contacts are not told by this PC and see you as a new person: tell them yourself. Typing the words on an old device that still works first is better.";
        WordsBox.Header="Your 24 recovery words";
        RecoverButton.Content="Recover";
        RetryButton.Content="Try again";
        NewWords.Kept+=OnKept;
        NewWords.TellToggled+=OnTellToggled;
        Opened+=(_,_)=>words.Open();
        Closing+=(_,e)=>e.Cancel=!words.MayClose;
        Closed+=(_,_)=>
        {
            WordsBox.Text="";            // typed master-key words must not linger
            // Reset also starts a new generation, so a mark save finishing after close is dropped.
            tellMarks.Reset();
            NewWords.Clear();
            words.Close();
        };
    }

    /// <summary>What the recovery left to do, once the user has made sure the new words are safe somewhere.</summary>
    internal RecoveryFinish? Finished { get; private set; }

    void OnWordsChanged(object sender,TextChangedEventArgs e)
    {
        Problem.Text="";
        RecoverButton.IsEnabled=RecoveryFlow.Words(WordsBox.Text)!=null;
    }

    async void OnRecover(object sender,RoutedEventArgs e)
    {
        var typed=RecoveryFlow.Words(WordsBox.Text);
        if(typed==null)
        {
            Problem.Text="Type all 24 recovery words, separated by spaces.";
            return;
        }
        RecoverButton.IsEnabled=false;
        words.Working=true;
        try
        {
            // Recovery runs off the UI thread with the normalised words, so the dialog stays
            // responsive while the hold keeps it open.
            var r=await Task.Run(()=>client.RecoverIdentity(typed));
            if(words.IsClosed) return;        // closed while recovering: this dialog is gone
            // Load starts a new generation, so a mark save still running from an earlier recovery
            // cannot write into this list.
            tellMarks.Load(r.PeopleToTell);
            WordsBox.Text="";                // words are out of the box: show them instead
            var screen=RecoveryFlow.ForNewWords(r);
            WordsStep.Visibility=Visibility.Collapsed;
            NewWords.Visibility=Visibility.Visible;
            NewWords.Show(screen.Columns,screen.KeptOnThisPc,screen.Notice);
            NewWords.ShowTellPeople(tellMarks.People,null);
            CloseButtonText="";              // only the Kept button ends this now
        }
        catch(Exception ex)
        {
            Problem.Text=ErrorText.For(ex);
            RecoverButton.IsEnabled=true;
        }
        finally
        {
            words.Working=false;
        }
    }

    async void OnTellToggled(string userId,bool on)
    {
        // Only one mark save at a time, and none while recovery or finish runs, so the list being
        // saved is the one finish reads.
        if(tellMarks.IsSaving||words.Working) return;
        words.Working=true;
        NewWords.SetBusy(true);
        try
        {
            await tellMarks.ToggleAsync(userId,on,ids=>Task.Run(()=>client.SetTellMarks(ids)));
        }
        catch(Exception ex)
        {
            // ToggleAsync turns save failures into tellMarks.Problem; anything reaching here is
            // only logged.
            Trace.TraceWarning("SetTellMarks failed: "+ex.Message);
        }
        finally
        {
            words.Working=false;
            // Closed has already cleared the panel, so drawing into it now would refill a dialog
            // that is gone.
            if(!words.IsClosed)
            {
                NewWords.SetBusy(false);
                // Redraw after every attempt: a failed save keeps the old marks, and the panel
                // must return to them.
                NewWords.ShowTellPeople(tellMarks.People,tellMarks.Problem);
            }
        }
    }

    async void OnKept()
    {
        await TryFinish();   // a failed attempt shows the error and a Try again button
    }

    async void OnRetry(object sender,RoutedEventArgs e)
    {
        await TryFinish();
    }

    // The user says they have noted the words: finish the recovery and close the dialog.
    async Task TryFinish()
    {
        // Waiting for any mark save means SelectedUserIds is the saved list, not one being
        // changed.
        if(tellMarks.IsSaving||words.Working) return;
        words.Working=true;
        try
        {
            var selected=tellMarks.SelectedUserIds;
            Finished=await Task.Run(()=>client.FinishRecovery(selected));
            words.Working=false;          // closing: release the hold
            Hide();
        }
        catch(Exception ex)
        {
            // Back to the screen with the words so the user can try again or record them first.
            words.Working=false;
            NewWords.Visibility=Visibility.Collapsed;
            WordsStep.Visibility=Visibility.Visible;
            // The typed words were cleared once recovery succeeded, so the box and Recover stay
            // hidden; Try again retries FinishRecovery only.
            WordsBox.Visibility=Visibility.Collapsed;
            RecoverButton.Visibility=Visibility.Collapsed;
            RetryButton.Visibility=Visibility.Visible;
            Problem.Text=ErrorText.For(ex);
            CloseButtonText="Close";
        }
    }
}
