/*
 * Turns a BoardType into its display text. Four types look up a localized string through
 * StringsManager, ACM uses the fixed text "ACM", and any other value yields an empty string.
 */
namespace VALBERA.Diagnosis
{
    using VALBERA.Diagnosis.Type;
    using VALBERA.Resources;

    public static class Utility
    {
        public static string GetBoardTypeText(BoardType boardType)
        {
            // A value with no matching case falls through the switch and returns "" rather than
            // null.
            string text = string.Empty;
            switch (boardType)
            {
                case BoardType.MainBoard:
                    text = StringsManager.GetString("MainBoard");
                    break;

                case BoardType.EMModule:
                    text = StringsManager.GetString("ElectricMModule");
                    break;

                case BoardType.ESModule:
                    text = StringsManager.GetString("ElectricSModule");
                    break;

                case BoardType.TMSModule:
                    text = StringsManager.GetString("TMSModule");
                    break;

                case BoardType.ACM:
                    text = "ACM";
                    break;
            }
            return text;
        }
    }
}
