using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;

namespace Valbera;

// The panel that shows the 24-word recovery phrase in four columns of six numbered words, and whose Continue
// does nothing until "I have written the words down and kept them somewhere safe" is ticked: those words are
// all that can undo the loss or theft of the master key, and nobody, the project included, can bring them back.
public sealed partial class RecoveryKeyPanel : UserControl
{
   private IDisposable? hold;
   private bool syncingTell;
   private bool busy;
   private readonly List<(string UserId, ToggleSwitch Switch)> tellSwitches = [];

   public RecoveryKeyPanel()
   {
      InitializeComponent();
      TitleText.Text = RecoveryWording.SetupTitle;
      StatementText.Text = RecoveryWording.SetupStatement;
      AdviceText.Text = RecoveryWording.SetupAdviceKept;
      TellHeading.Text = "People to tell";
      TellNote.Text = "Each contact whose switch is on will learn your new identity's network addresses " +
                      "and can connect to it once they confirm it is you. A contact you switch off learns " +
                      "only that your identity changed.";
      KeptBox.Content = RecoveryWording.SetupConfirm;
      ContinueButton.Content = RecoveryWording.SetupContinue;
   }

   internal event Action? Kept;
   internal event Action<string, bool>? TellToggled;

   // With no columns to show, a notice takes the advice's place; otherwise it follows the advice. The
   // capture exclusion is held from the first Show until Clear.
   internal void Show(string?[]? columns, bool keptOnThisPc, string? notice = null)
   {
      // ??= so a repeated Show keeps the one hold it already has, rather than taking another that
      // Clear would never dispose.
      hold ??= CaptureExclusion.Current.Hold();
      // With no columns, the notice replaces the advice. With columns, the notice follows the
      // advice after one space, for example "...shown. " plus the notice.
      AdviceText.Text = columns is null && notice is not null
         ? notice : RecoveryWording.SetupAdviceFor(keptOnThisPc) + (notice is null ? "" : " " + notice);
      Column1.Text = columns?[0] ?? "";
      Column2.Text = columns?[1] ?? "";
      Column3.Text = columns?[2] ?? "";
      Column4.Text = columns?[3] ?? "";
      // Each Show starts not busy and unticked, so Continue waits for a fresh confirmation of the
      // words now on screen.
      busy = false;
      KeptBox.IsChecked = false;
      UpdateContinueEnabled();
   }

   // The switches are built once per set of contacts: a call with the same contacts only reflects their
   // values, so focus stays where it is. syncingTell keeps IsOn assignment from firing the Toggled that
   // records it, so a reflect is never a decision.
   internal void ShowTellPeople(IReadOnlyList<ToldLine> people, string? problem = null)
   {
      syncingTell = true;
      try
      {
         TellSection.Visibility = people.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
         TellProblem.Show(problem);
         // Counts as the same set only when the count matches and the ids match in the same order;
         // a reorder rebuilds every switch.
         if (tellSwitches.Count == people.Count && tellSwitches.Zip(people)
                .All(pair => pair.First.UserId == pair.Second.UserId))
         {
            foreach (var pair in tellSwitches.Zip(people))
            {
               pair.First.Switch.IsOn = pair.Second.Tell;
               pair.First.Switch.IsEnabled = !busy;
            }

            return;
         }

         TellSwitches.Children.Clear();
         tellSwitches.Clear();
         foreach (var person in people)
         {
            // A switch built mid-save starts disabled, like the others.
            var sw = new ToggleSwitch { Header = person.Name, OnContent = "On", OffContent = "Off", IsOn = person.Tell, IsEnabled = !busy };

            AutomationProperties.SetAutomationId(sw, "tell-" + person.UserId);
            // The id this switch was built for, so its Toggled always reports that contact.
            var id = person.UserId;

            sw.Toggled += (_, _) =>
            {
               if (!syncingTell)
                  TellToggled?.Invoke(id, sw.IsOn);
            };

            TellSwitches.Children.Add(sw);
            tellSwitches.Add((id, sw));
         }
      }
      finally
      {
         syncingTell = false;
      }
   }

   // Mid-save, neither Continue nor a switch can act, so a click cannot race the rewrite whose result
   // this panel is about to show.
   internal void SetBusy(bool value)
   {
      busy = value;
      foreach (var (_, sw) in tellSwitches)
         sw.IsEnabled = !busy;
      UpdateContinueEnabled();
   }

   internal void Clear()
   {
      Column1.Text = "";
      Column2.Text = "";
      Column3.Text = "";
      Column4.Text = "";

      syncingTell = true;
      try
      {
         TellSwitches.Children.Clear();
         tellSwitches.Clear();
         TellProblem.Clear();
         TellSection.Visibility = Visibility.Collapsed;
      }
      finally
      {
         syncingTell = false;
      }

      busy = false;
      KeptBox.IsChecked = false;
      UpdateContinueEnabled();
      // Released and nulled so the next Show takes a new hold.
      hold?.Dispose();
      hold = null;
   }

   private void UpdateContinueEnabled() => ContinueButton.IsEnabled = !busy && KeptBox.IsChecked == true;

   private void OnKeptChanged(object sender, RoutedEventArgs e) => UpdateContinueEnabled();

   private void OnContinue(object sender, RoutedEventArgs e)
   {
      // Continue is disabled while busy, but a click that still arrives does nothing.
      if (busy) return;
      // Cleared before Kept is raised, so the words are off screen and the hold is released before
      // any handler runs.
      Clear();
      Kept?.Invoke();
   }

}
