using System;
using System.Linq;

namespace Valbera;

// What the panel says and shows, and nothing else: the words in four columns of six. The setup panel and
// the settings page say the same thing, so the wording lives here.
internal static class RecoveryWording
{
   // Said when the words are kept on the main device rather than this one.
   internal const string YourRecoveryWordsAreKeptOnYour =
      "Your recovery words are kept on your main device, the one that holds your master key. See them in Settings there.";

   // The page under the panel, saying what the words are for and what to do with them.
   public const string SetupTitle = "Write down your recovery words";

   public const string SetupStatement =
      "These 24 words are the only way to undo the loss or theft of your master key. Anyone who has them " +
      "can end your identity, and nobody, the project included, can bring them back if they are lost.";

   public const string SetupAdviceKept =
      "Write them down on paper, in order, and keep the paper somewhere safe. " +
      "Do not photograph them or save them in a note, a file or a message. " +
      "You can see them again in Settings, after Windows Hello checks that it is you.";

   /// <summary>
   /// Used only when this PC cannot keep the words. SetupAdviceFor picks between the two.
   /// </summary>
   public const string SetupAdviceNotKept =
      "Write them down on paper, in order, and keep the paper somewhere safe. " +
      "Do not photograph them or save them in a note, a file or a message. " +
      "This PC cannot keep them, so this is the only time they are shown.";

   // The confirmation that Continue waits for.
   public const string SetupConfirm = "I have written the words down and kept them somewhere safe";

   public const string SetupContinue = "Continue";

   // Settings' own section: the same statement and advice, and behind them the words themselves, shown
   // only once Windows Hello has checked, because anyone who can read them can end this identity.
   public const string SettingsHeading = "Recovery words";

   public const string SettingsExplanation =
      "The 24 words that can end your identity if your master key is lost or stolen. " +
      "Windows Hello checks that it is you before they are shown.";

   public const string ShowButton = "Show my recovery words";

   public const string HideButton = "Hide the words";

   // What the Windows Hello sheet says, naming the secret because that is what it is asking to be shown.
   public const string HelloMessage = "Show your recovery words";

   public const string NoHello =
      "To see your recovery words, set up Windows Hello on this PC (a PIN is enough) in Settings > Accounts > Sign-in options.";

   public const string HelloFailed = "Windows Hello could not check that it is you. Nothing is shown. Try again when you are ready.";

   // Settings when another device holds the words.
   public const string SecondaryNote = YourRecoveryWordsAreKeptOnYour;

   public const string KeepsNoneNote =
      "This PC keeps no recovery words: it has no TPM chip to keep them safely, so there is nothing to show here.";

   public const string ReadFailed = "The recovery words could not be read. Nothing is shown.";

   // The advice matching what the page is actually showing, so it never says "this is the only time" over
   // words that this PC keeps and can show again.
   public static string SetupAdviceFor(bool keptOnThisPc) => keptOnThisPc ? SetupAdviceKept : SetupAdviceNotKept;

   // What the setup panel shows: the words just created, otherwise the stored words; a failed read is
   // not words at all.
   public static string?[]? SetupColumns(string? created, Func<string> stored)
   {
      // Freshly created words win. The stored words are read only when there are none.
      var numbered = Numbered(created);
      if (numbered is not null)
         return numbered;

      // Any exception from the read gives null, so a failed read shows no words rather than an
      // error.
      try { return Numbered(stored()); }
      catch (Exception) { return null; }
   }

   // 24 words, numbered down each of four columns: 1 to 6, 7 to 12, 13 to 18, 19 to 24. Null when the
   // words are not there, so a machine whose words could not be read shows nothing rather than a phrase
   // that does not work.
   public static string?[]? Numbered(string? words)
   {
      // Split on single spaces. A double space leaves an empty entry, and a trailing space makes a
      // 25th, so either gives null.
      var list = words?.Split(' ');
      if (list is null || list.Length != 24 || list.Any(string.IsNullOrEmpty))
         return null;

      // Each column is one string of six lines joined by "\n". For example, column 1, row 0 is
      // index 6 and reads "7. " plus the seventh word. Column 3, row 5 is index 23 and reads "24.
      // " plus the last word.
      return Enumerable.Range(0, 4)
                       .Select(column => string.Join("\n", Enumerable.Range(0, 6)
                          .Select(row => 6 * column + row)
                          .Select(i => $"{i + 1}. {list[i]}")))
                       .ToArray();
   }
}
