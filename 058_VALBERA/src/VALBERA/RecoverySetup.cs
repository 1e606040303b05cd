using System;

namespace Valbera;

// The words just created, numbered for the panel, and whether they have been kept. Whether the panel is
// still due comes from the pure RecoveryAccess, so the rule can be tested on its own.
internal sealed class RecoverySetup
{
   private string[]? created;

   private bool kept;

   public void Created(string words)
   {
      created = RecoveryWording.Numbered(words);
      // New words are never yet kept, even when earlier words were.
      kept = false;
   }

   public bool Pending(bool hasIdentity, bool holdsRootKey, bool storedHere) =>
      RecoveryAccess.SetupPending(hasIdentity, holdsRootKey, storedHere, created is not null, kept);

   // What the panel shows: the words just created, otherwise the stored words, and nothing when those
   // cannot be read.
   public string?[]? Columns(Func<string> stored) => created ?? RecoveryWording.SetupColumns(null, stored);

   /// <summary>
   /// Drops the words from memory but remembers they were kept. Reset forgets both.
   /// </summary>
   public void Done()
   {
      created = null;
      kept = true;
   }

   public void Reset()
   {
      created = null;
      kept = false;
   }
}
