/*
 * Pairs a piece of text with a Truncation flag, both set once by the constructor.
 */
namespace VALBERA.UI.Setup.Service.Maintenance
{
    public class ComplexText
    {
        public string Text;
        public bool Truncation;
        public ComplexText(string text, bool truncation)
        {
            Text = text;
            Truncation = truncation;
        }
    }
}
