using System;
using System.Drawing;

namespace VALBERA.Windows.Forms
{
    /// <summary>
    /// Splits a control's client area between its image and its text by TextImageRelationStyle.
    /// </summary>
    public static class TextImageRelation
    {
        /// <summary>
        /// As below, the text getting what the image's height leaves of the client's.
        /// </summary>
        public static Rectangle CalculateTextImageRelationRectangle(TextImageRelationStyle style, Rectangle client, Image image, out Rectangle textRect)
        {
            int textHeight = image != null ? Math.Max(0, client.Height - image.Height) : client.Height;
            return CalculateTextImageRelationRectangle(style, client, image, out textRect, textHeight);
        }

        /// <summary>
        /// Returns the image's rectangle and gives the text's in textRect. Image above text leaves
        /// textHeight at the bottom for the text (text above image, at the top); image before text
        /// gives the image its width on the left (text before image, on the right); the overlay
        /// styles give both the whole area.
        /// </summary>
        public static Rectangle CalculateTextImageRelationRectangle(TextImageRelationStyle style, Rectangle client, Image image, out Rectangle textRect, int textHeight)
        {
            int imageWidth = image != null ? image.Width : 0;
            switch (style)
            {
                case TextImageRelationStyle.ImageAboveText:
                case TextImageRelationStyle.Vertical:
                    textRect = new Rectangle(client.X, client.Bottom - textHeight, client.Width, textHeight);
                    return new Rectangle(client.X, client.Y, client.Width, client.Height - textHeight);
                case TextImageRelationStyle.TextAboveImage:
                    textRect = new Rectangle(client.X, client.Y, client.Width, textHeight);
                    return new Rectangle(client.X, client.Y + textHeight, client.Width, client.Height - textHeight);
                case TextImageRelationStyle.ImageBeforeText:
                case TextImageRelationStyle.ImageLeftTextRight:
                case TextImageRelationStyle.TextRight:
                case TextImageRelationStyle.TextRightImage:
                case TextImageRelationStyle.TextRightImageLeft:
                case TextImageRelationStyle.TextBesideImage:
                case TextImageRelationStyle.Horizontal:
                case TextImageRelationStyle.Horz:
                    textRect = new Rectangle(client.X + imageWidth, client.Y, client.Width - imageWidth, client.Height);
                    return new Rectangle(client.X, client.Y, imageWidth, client.Height);
                case TextImageRelationStyle.TextBeforeImage:
                case TextImageRelationStyle.TextLeft:
                case TextImageRelationStyle.BesideLeftText:
                    textRect = new Rectangle(client.X, client.Y, client.Width - imageWidth, client.Height);
                    return new Rectangle(client.Right - imageWidth, client.Y, imageWidth, client.Height);
                default:
                    textRect = client;
                    return client;
            }
        }
    }
}
