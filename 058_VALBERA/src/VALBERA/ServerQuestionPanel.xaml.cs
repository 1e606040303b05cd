/*
 * Asks the user how VALBERA should find contacts: through its own servers, through a server they
 * host, or on the local network only. The constructor fills in the text, accessibility names and
 * explanation groups once. Show keeps the client and preselects an option from the stored choice.
 * Save & continue passes the selected option to Choose, which awaits the Chosen handler and, for
 * an own server, switches to a grid where addresses are added through
 * ServerLists.AddDirectoryEntry. The host gets control back through the Cancelled and Finished
 * events, and the choosing flag keeps a second save from starting while one is still running.
 */
using System;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using Microsoft.UI.Xaml.Media;
using uniffi.valbera_ffi;

namespace Valbera
{
    // The server question, inline.
    public sealed partial class ServerQuestionPanel : UserControl, IComponentConnector
    {
        /// <summary>
        /// Null until Show or ShowOwnSteps(Client) runs; while null, the own-server list has no
        /// source and adding an address does nothing.
        /// </summary>
        Client? client;
        /// <summary>
        /// Set while the Chosen handler is awaited, so a second save during that wait returns at
        /// once.
        /// </summary>
        bool choosing;

        public ServerQuestionPanel()
        {
            InitializeComponent();
            QuestionTitle.Text = "Privacy & advanced";
            IntroText.Text = "Choose how VALBERA finds your contacts. Change anytime in Settings.";
            ValberaServersTitleText.Text = "VALBERA's servers (Recommended)";
            ValberaServersDescText.Text = "Connects across Wi-Fi & cellular with push notifications. VALBERA sees network addresses, never messages.";
            // The accessible name and help text repeat the visible text, so a screen reader
            // announces what sighted users read.
            AutomationProperties.SetName(ValberaServersOption, "VALBERA's servers (Recommended)");
            AutomationProperties.SetHelpText(ValberaServersOption, "Connects across Wi-Fi & cellular with push notifications. VALBERA sees network addresses, never messages.");

            HostOwnTitleText.Text = "Host your own server";
            HostOwnDescText.Text = "Connect to your own helper server instead of VALBERA's.";
            AutomationProperties.SetName(HostOwnOption, "Host your own server");
            AutomationProperties.SetHelpText(HostOwnOption, "Connect to your own helper server instead of VALBERA's.");

            LocalOnlyTitleText.Text = "Local network only";
            LocalOnlyDescText.Text = "No servers. Find contacts only on the same Wi-Fi or via direct invites.";
            AutomationProperties.SetName(LocalOnlyOption, "Local network only");
            AutomationProperties.SetHelpText(LocalOnlyOption, "No servers. Find contacts only on the same Wi-Fi or via direct invites.");

            SaveContinueButton.Content = "Save & continue";
            WhatServersSeeExpander.Header = "What VALBERA's servers can see";
            DetailsIntroText.Text = "VALBERA works without any server. A server only helps when a contact can't be found on the same network or at the addresses you already have for them. Use VALBERA's helper servers (recommended) or host your own (advanced).";
            OwnStepsTitle.Text = "Host your own server";
            OwnSetupText.Text = "Use a small virtual machine with a fixed public address and one open UDP port, and run a Matrix or Construct server on it. The steps are in the FAQ, \"How do I run a Matrix or Construct server on a VPS?\". The company hosting the machine can see its traffic.";
            OwnHint.Text = "Paste the address the server prints, such as libp2p-kad:203.0.113.5:4433/… (Matrix) or valbera-construct:203.0.113.5:4433/… (Construct).";
            FaqLink.NavigateUri = new Uri("https://valbera.example/docs/faq.md#how-do-i-run-a-matrix-or-construct-server-on-a-vps");
            // Runs only in the constructor, so calling Show again does not append duplicate
            // explanation groups.
            PopulateServerDetails(ExplainedPanel);
        }

        // Raised with the choice the user saved.
        internal event Func<ServerChoice, Task>? Chosen;
        /// <summary>
        /// Raised only by the Cancel button, which is visible only when Show was called with again
        /// set to true.
        /// </summary>
        internal event Action? Cancelled;
        /// <summary>
        /// Raised by the Done button on the own-server grid.
        /// </summary>
        internal event Action? Finished;

        // Fill the server explanations.
        internal static void PopulateServerDetails(StackPanel target)
        {
            // Each call appends one heading group, so filling the same panel twice would duplicate
            // the explanations.
            Explain(target, "Matrix", ServerWording.MatrixInfo);
            Explain(target, "Construct", ServerWording.ConstructInfo);
            Explain(target, "What VALBERA's servers can see", ServerWording.ProjectSees);
            Explain(target, "If you host your own", new[] {
                "Run a server yourself, so that you see this instead of the project. The company hosting it can see its traffic. We show you how, and you can add its address now or later."});
            Explain(target, "If you choose Not now", new[] {
                "Turns on none of VALBERA's servers. Any server you added yourself keeps working. Otherwise your devices find contacts only on the same network and at the addresses in an invite. You can choose later in Settings."});
        }

        // Show it for the core. A skipped choice checks local-only, an own
        // server checks host-your-own, anything else checks VALBERA's servers.
        internal void Show(Client core, bool again)
        {
            client = core;
            QuestionSteps.Visibility = Visibility.Visible;
            OwnSteps.Visibility = Visibility.Collapsed;
            WhatServersSeeExpander.IsExpanded = false;
            // Cancel appears only when the question is asked again, so the first time a choice
            // must be saved.
            CancelButton.Visibility = again ? Visibility.Visible : Visibility.Collapsed;
            Problem.Clear();

            var stored = ServerChoice.NotChosen;
            // If reading the stored choice throws, the value stays NotChosen and the switch below
            // preselects from that.
            try { stored = core.ServerChoice(); }
            catch (Exception) { /* an unreadable choice counts as not chosen */ }

            // The switch works on the mapped value from EffectiveWelcomeChoice, not the raw stored
            // one, so the preselection follows that mapping.
            switch (OnboardingWording.EffectiveWelcomeChoice(stored))
            {
                case ServerChoice.Skipped:
                    LocalOnlyOption.IsChecked = true;
                    break;
                case ServerChoice.Own:
                    HostOwnOption.IsChecked = true;
                    break;
                default:
                    ValberaServersOption.IsChecked = true;
                    break;
            }
        }

        // Open straight on the own-server grid.
        internal void ShowOwnSteps(Client core)
        {
            client = core;
            ShowOwnSteps();
        }

        // True while the own-server grid is showing.
        internal bool InOwnSteps => OwnSteps.Visibility == Visibility.Visible;

        static void Explain(StackPanel target, string heading, string[] paragraphs)
        {
            // The casts expect these resource keys to hold a double, a Style and Brushes.
            var group = new StackPanel { Spacing = (double)Application.Current.Resources["ValberaSpace2"] };
            group.Children.Add(new TextBlock
            {
                Text = heading,
                Style = (Style)Application.Current.Resources["BodyStrongTextBlockStyle"],
                Foreground = (Brush)Application.Current.Resources["ValberaTextPrimaryBrush"]
            });
            // Adds one wrapped, secondary-coloured TextBlock per paragraph; an empty array leaves
            // only the heading.
            foreach (var paragraph in paragraphs)
                group.Children.Add(new TextBlock
                {
                    Text = paragraph,
                    TextWrapping = TextWrapping.Wrap,
                    Foreground = (Brush)Application.Current.Resources["ValberaTextSecondaryBrush"]
                });
            target.Children.Add(group);
        }

        // Lock the choice controls while a choice runs.
        void SetChoiceControlsEnabled(bool enabled)
        {
            ValberaServersOption.IsEnabled = enabled;
            HostOwnOption.IsEnabled = enabled;
            LocalOnlyOption.IsEnabled = enabled;
            SaveContinueButton.IsEnabled = enabled;
            // Cancel is locked too, so the panel cannot be dismissed while a save is running.
            CancelButton.IsEnabled = enabled;
        }

        ServerChoice SelectedChoice()
        {
            // Host-your-own is checked first, then local-only. If nothing is checked, as before
            // Show has run, the result is Project.
            if (HostOwnOption.IsChecked == true)
                return ServerChoice.Own;
            return LocalOnlyOption.IsChecked == true ? ServerChoice.Skipped : ServerChoice.Project;
        }

        async Task Choose(ServerChoice choice)
        {
            if (choosing)
                return;
            // The flag is set before any await, so a click that arrives during the await below
            // hits the check above.
            choosing = true;
            SetChoiceControlsEnabled(false);
            Problem.Clear();
            try
            {
                // With no subscriber, nothing is saved but an own-server choice still opens the
                // grid. A handler that throws skips the grid and shows the error in Problem.
                if (Chosen is { } go)
                    await go(choice);
                if (choice == ServerChoice.Own)
                    ShowOwnSteps();
            }
            catch (Exception error)
            {
                Problem.Show(error);
            }
            finally
            {
                // Runs even when the handler throws, so the controls never stay locked. After the
                // grid opens they are re-enabled, ready for a later Show.
                choosing = false;
                SetChoiceControlsEnabled(true);
            }
        }

        void ShowOwnSteps()
        {
            QuestionSteps.Visibility = Visibility.Collapsed;
            OwnSteps.Visibility = Visibility.Visible;
            OwnProblem.Clear();
            // When client is null, the source becomes null and the list shows nothing.
            OwnEntries.ItemsSource = client?.DirectoryEntries();
            OwnAddress.Focus(FocusState.Programmatic);
        }

        /// <summary>
        /// Choose catches its own exceptions, so this async void handler does not pass errors from
        /// the save to the caller.
        /// </summary>
        async void OnSaveContinue(object sender, RoutedEventArgs e) => await Choose(SelectedChoice());

        void OnCancel(object sender, RoutedEventArgs e) => Cancelled?.Invoke();

        async void OnOwnAdd(object sender, RoutedEventArgs e)
        {
            // Blank input, or no client yet, leaves the list and the field untouched.
            if (client is not { } core || string.IsNullOrWhiteSpace(OwnAddress.Text))
                return;
            OwnProblem.Clear();
            // Disabled while the add is awaited so the same address cannot be submitted twice; the
            // finally block turns it back on.
            OwnAdd.IsEnabled = false;
            try
            {
                var entries = await ServerLists.AddDirectoryEntry(core, OwnAddress.Text);
                // The list is replaced with the entries returned by the add, not appended to.
                OwnEntries.ItemsSource = entries;
                // The field is cleared only on success, so a rejected address stays there to be
                // corrected.
                OwnAddress.Text = "";
            }
            catch (Exception error)
            {
                OwnProblem.Show(error);
            }
            finally
            {
                OwnAdd.IsEnabled = true;
            }
        }

        void OnOwnDone(object sender, RoutedEventArgs e) => Finished?.Invoke();
    }
}
