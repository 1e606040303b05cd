/*
 * Holds one relay offer's wording, button labels and failure message for display.
 */
namespace Valbera;

internal sealed record RelayAskRow(string Relay, string Text, string YesLabel, string NoLabel, string Failure)
{
   /// <summary>
   /// Any non-empty Failure, even whitespace alone, counts as a problem.
   /// </summary>
   public bool HasProblem => Failure.Length > 0;

   public string Yes => "Use it";

   public string No => "No, thanks";
}
