/*
 * Turns a chat message's markdown plan into a tree of WinUI elements. Build takes a fast path when
 * the plan yields one plain string. Otherwise it splits the blocks into segments: each rich-text
 * segment becomes one RichTextBlock of paragraphs, and each code segment becomes a bordered,
 * horizontally scrolling monospace block. Several segments are stacked with 6 px between them.
 * Inline spans become styled Runs, with list markers, quote bars and mentions colored by whether
 * the bubble is the user's own and by high-contrast mode. Each selectable text element gets a
 * triple-click handler that feeds mouse presses into a TripleClickTracker and selects all of its
 * text on the third click.
 */
using System;
using System.Collections.Generic;
using Microsoft.UI;
using Microsoft.UI.Input;
using Microsoft.UI.Text;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using uniffi.valbera_ffi;
using Windows.Foundation;
using TextDecorations = Windows.UI.Text.TextDecorations;

namespace Valbera;

/// <summary>
/// Renders a <see cref="ChatBodyPlan"/> into native WinUI elements. Code fences split the
/// bubble into segments so they can scroll independently; paragraphs stay in one
/// <see cref="RichTextBlock"/> for cross-block selection.
/// </summary>
internal static class ChatMarkdownRenderer
{
    /// <summary>
    /// Every code block and inline code span shares this one FontFamily instance.
    /// </summary>
    private static readonly FontFamily MonoFont = new("Consolas");

    public static UIElement Build(
        ChatBodyPlan plan,
        Brush bodyBrush,
        Windows.UI.Text.FontStyle bodyStyle,
        bool fromMe,
        ElementTheme theme)
    {
        // A single plain string skips segmenting and paragraph building and becomes one wrapping,
        // selectable TextBlock.
        if (plan.TryGetSinglePlainText() is { } plain)
        {
            var textBlock = new TextBlock
            {
                Text = plain,
                TextWrapping = TextWrapping.Wrap,
                IsTextSelectionEnabled = true,
                FontStyle = bodyStyle,
                Foreground = bodyBrush,
            };
            AttachTripleClickSelectAll(textBlock, textBlock.SelectAll);
            return textBlock;
        }

        var segments = ChatBodyPlan.SegmentBlocks(plan.Blocks);
        // A lone segment is returned as it is, with no StackPanel around it.
        if (segments.Count == 1)
        {
            return BuildSegment(segments[0], bodyBrush, fromMe, theme);
        }

        var panel = new StackPanel { Spacing = 6 };
        foreach (var segment in segments)
        {
            panel.Children.Add(BuildSegment(segment, bodyBrush, fromMe, theme));
        }

        return panel;
    }

    /// <summary>
    /// Any segment kind not matched here renders as an empty selectable TextBlock, so the caller
    /// still gets an element.
    /// </summary>
    private static UIElement BuildSegment(
        MarkdownRenderSegment segment,
        Brush bodyBrush,
        bool fromMe,
        ElementTheme theme) => segment switch
        {
            MarkdownRenderSegment.RichTextSegment text => BuildRichText(
                text.Blocks,
                bodyBrush,
                fromMe,
                theme),
            MarkdownRenderSegment.CodeBlockSegment code => BuildCodeBlock(code.Lang, code.Code, theme),
            _ => new TextBlock
            {
                Text = "",
                TextWrapping = TextWrapping.Wrap,
                IsTextSelectionEnabled = true,
                Foreground = bodyBrush,
            }
        };

    /// <summary>
    /// The language label is added only when it is non-null and non-empty. The code keeps NoWrap,
    /// so long lines scroll sideways inside the ScrollViewer. Vertical scrolling is disabled, so
    /// the block takes its full height.
    /// </summary>
    private static UIElement BuildCodeBlock(string? lang, string code, ElementTheme theme)
    {
        var stack = new StackPanel { Spacing = 4 };
        if (!string.IsNullOrEmpty(lang))
        {
            stack.Children.Add(new TextBlock
            {
                Text = lang,
                FontFamily = MonoFont,
                FontSize = 11,
                Foreground = ValberaTheme.Brush("TextSecondary", theme),
                IsTextSelectionEnabled = false,
            });
        }

        var codeText = new TextBlock
        {
            Text = code,
            FontFamily = MonoFont,
            FontSize = 13,
            TextWrapping = TextWrapping.NoWrap,
            IsTextSelectionEnabled = true,
            Foreground = ValberaTheme.Brush("TextPrimary", theme),
        };
        // The code is its own TextBlock, so a triple click here selects only this block's code,
        // not the text of the surrounding segments.
        AttachTripleClickSelectAll(codeText, codeText.SelectAll);

        var scroll = new ScrollViewer
        {
            HorizontalScrollMode = ScrollMode.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
            VerticalScrollMode = ScrollMode.Disabled,
            VerticalScrollBarVisibility = ScrollBarVisibility.Disabled,
            Content = codeText,
        };
        stack.Children.Add(scroll);

        return new Border
        {
            Background = ValberaTheme.Brush("SurfaceSunken", theme),
            BorderBrush = ValberaTheme.Brush("Border", theme),
            BorderThickness = new Thickness(1),
            CornerRadius = new CornerRadius(8),
            Padding = new Thickness(10, 8, 10, 8),
            Child = stack,
        };
    }

    private static RichTextBlock BuildRichText(
        FfiMarkdownBlock[] blocks,
        Brush bodyBrush,
        bool fromMe,
        ElementTheme theme)
    {
        var rich = new RichTextBlock
        {
            TextWrapping = TextWrapping.Wrap,
            IsTextSelectionEnabled = true,
            Foreground = bodyBrush,
        };

        // Each block is passed its predecessor so BuildParagraph can choose the spacing above it;
        // the first block gets null.
        for (var i = 0; i < blocks.Length; i++)
        {
            var previous = i > 0 ? blocks[i - 1] : null;
            rich.Blocks.Add(BuildParagraph(blocks[i], previous, bodyBrush, fromMe, theme));
        }

        AttachTripleClickSelectAll(rich, rich.SelectAll);
        return rich;
    }

    private static Paragraph BuildParagraph(
        FfiMarkdownBlock block,
        FfiMarkdownBlock? previous,
        Brush bodyBrush,
        bool fromMe,
        ElementTheme theme)
    {
        // Worked spacing: the first block gets 0; a bullet after a bullet gets 2; a bullet after a
        // paragraph, or an ordered item after a bullet, gets 6.
        var spacingBefore = previous is null ? 0.0 : IsConsecutiveSameListKind(previous, block) ? 2.0 : 6.0;
        // List items are indented 4 and quotes 2; the margin is applied even to block kinds that
        // the switch below leaves empty.
        var indent = block switch
        {
            FfiMarkdownBlock.BulletItem or FfiMarkdownBlock.OrderedItem => 4.0,
            FfiMarkdownBlock.Blockquote => 2.0,
            _ => 0.0,
        };

        var paragraph = new Paragraph { Margin = new Thickness(indent, spacingBefore, 0, 0) };

        switch (block)
        {
            case FfiMarkdownBlock.Paragraph p:
                AppendSpans(paragraph.Inlines, p.Spans, bodyBrush, fromMe, theme);
                break;
            case FfiMarkdownBlock.Blockquote bq:
                AppendBlockquoteInlines(paragraph.Inlines, bq.Spans, bodyBrush, fromMe, theme);
                break;
            case FfiMarkdownBlock.BulletItem item:
                paragraph.Inlines.Add(new Run
                {
                    Text = "• ",
                    Foreground = ListMarkerBrush(bodyBrush, fromMe, theme),
                });
                AppendSpans(paragraph.Inlines, item.Spans, bodyBrush, fromMe, theme);
                break;
            case FfiMarkdownBlock.OrderedItem item:
                // The marker comes from the item's own Number, so an item with Number 3 shows "3.
                // " whatever its position in the list.
                paragraph.Inlines.Add(new Run
                {
                    Text = $"{item.Number}. ",
                    Foreground = ListMarkerBrush(bodyBrush, fromMe, theme),
                });
                AppendSpans(paragraph.Inlines, item.Spans, bodyBrush, fromMe, theme);
                break;
        }

        return paragraph;
    }

    /// <summary>
    /// True only when both blocks are the same list kind; a bullet followed by an ordered item
    /// counts as a new list.
    /// </summary>
    private static bool IsConsecutiveSameListKind(FfiMarkdownBlock previous, FfiMarkdownBlock current) =>
        previous switch
        {
            FfiMarkdownBlock.BulletItem when current is FfiMarkdownBlock.BulletItem => true,
            FfiMarkdownBlock.OrderedItem when current is FfiMarkdownBlock.OrderedItem => true,
            _ => false,
        };

    /// <summary>
    /// List markers use the secondary text color in received bubbles; sent bubbles
    /// and high contrast use the body brush.
    /// </summary>
    private static Brush ListMarkerBrush(Brush bodyBrush, bool fromMe, ElementTheme theme) =>
        fromMe || ValberaTheme.HighContrast
            ? bodyBrush
            : ValberaTheme.Brush("TextSecondary", theme);

    private static void AppendSpans(
        InlineCollection inlines,
        FfiInlineSpan[] spans,
        Brush bodyBrush,
        bool fromMe,
        ElementTheme theme)
    {
        foreach (var span in spans)
        {
            inlines.Add(BuildInline(span, bodyBrush, fromMe, theme));
        }
    }

    private static void AppendBlockquoteInlines(
        InlineCollection inlines,
        FfiInlineSpan[] spans,
        Brush bodyBrush,
        bool fromMe,
        ElementTheme theme)
    {
        // Sent bubbles draw the bar in the body brush. Received bubbles use AccentText, or Border
        // in high contrast.
        var barBrush = fromMe
            ? bodyBrush
            : ValberaTheme.Brush(ValberaTheme.HighContrast ? "Border" : "AccentText", theme);
        // The quote opens with one bar; each later line gets its own bar from
        // AppendQuoteSpanLines.
        inlines.Add(new Run { Text = "▎ ", Foreground = barBrush });

        foreach (var span in spans)
        {
            switch (span)
            {
                case FfiInlineSpan.TextSpan text:
                    AppendQuoteSpanLines(inlines, text.Text, barBrush, part => new Run { Text = part });
                    break;
                case FfiInlineSpan.BoldSpan bold:
                    AppendQuoteSpanLines(inlines, bold.Text, barBrush,
                        part => new Run { Text = part, FontWeight = FontWeights.Bold });
                    break;
                case FfiInlineSpan.ItalicSpan italic:
                    AppendQuoteSpanLines(inlines, italic.Text, barBrush,
                        part => new Run { Text = part, FontStyle = Windows.UI.Text.FontStyle.Italic });
                    break;
                case FfiInlineSpan.StrikethroughSpan strike:
                    AppendQuoteSpanLines(inlines, strike.Text, barBrush,
                        part => new Run { Text = part, TextDecorations = TextDecorations.Strikethrough });
                    break;
                case FfiInlineSpan.CodeSpan code:
                    AppendQuoteSpanLines(inlines, code.Text, barBrush,
                        part => new Run { Text = part, FontFamily = MonoFont, FontSize = 13 });
                    break;
                // Mentions are not split on newlines; each becomes a single run.
                case FfiInlineSpan.MentionSpan mention:
                    inlines.Add(BuildMentionRun(mention, bodyBrush, fromMe, theme));
                    break;
            }
        }
    }

    /// <summary>
    /// Splits a span on '\n' and repeats the bar after every line break, so each visual line of the
    /// quote starts with a bar. Worked example: "a\n\nb" gives ["a", "", "b"] and emits Run a,
    /// LineBreak, bar, LineBreak, bar, Run b. Empty lines keep their bar but get no text run. The
    /// first piece gets no bar because it continues the current line.
    /// </summary>
    private static void AppendQuoteSpanLines(
        InlineCollection inlines,
        string text,
        Brush barBrush,
        Func<string, Run> makeRun)
    {
        var lines = text.Split('\n');
        for (var i = 0; i < lines.Length; i++)
        {
            if (i > 0)
            {
                inlines.Add(new LineBreak());
                inlines.Add(new Run { Text = "▎ ", Foreground = barBrush });
            }

            if (lines[i].Length > 0)
            {
                inlines.Add(makeRun(lines[i]));
            }
        }
    }

    /// <summary>
    /// Each element gets its own tracker. Both handlers pass handledEventsToo, so they still see
    /// presses and releases that were already marked handled.
    /// </summary>
    private static void AttachTripleClickSelectAll(FrameworkElement element, Action selectAll)
    {
        var tracker = new TripleClickTracker();

        element.AddHandler(UIElement.PointerPressedEvent, new PointerEventHandler((_, e) =>
        {
            // Touch, pen and other non-mouse pointers are ignored and do not disturb the click
            // count.
            var mouse = e.Pointer.PointerDeviceType == PointerDeviceType.Mouse;
            if (!mouse)
            {
                return;
            }

            // Positions are taken relative to the element for both press and release, so they
            // share the coordinate space the tracker expects.
            var point = e.GetCurrentPoint(element);
            if (point.Properties.PointerUpdateKind == PointerUpdateKind.LeftButtonPressed)
            {
                tracker.OnLeftPress(
                    Environment.TickCount64,
                    point.Position.X,
                    point.Position.Y);
            }
            else
            {
                // Any other mouse press, such as a right click, resets the tracker, so it breaks a
                // triple-click sequence.
                tracker.Reset();
            }
        }), handledEventsToo: true);

        element.AddHandler(UIElement.PointerReleasedEvent, new PointerEventHandler((_, e) =>
        {
            if (e.Pointer.PointerDeviceType != PointerDeviceType.Mouse)
            {
                return;
            }

            var point = e.GetCurrentPoint(element);
            if (point.Properties.PointerUpdateKind != PointerUpdateKind.LeftButtonReleased)
            {
                return;
            }

            // OnLeftRelease is true only when the third press is released within the radius of its
            // own press point; the tracker has then already reset.
            if (tracker.OnLeftRelease(point.Position.X, point.Position.Y))
            {
                // When a dispatcher queue exists, selectAll is queued instead of called directly.
                // It runs only if the element is still loaded when the queued call executes.
                if (element.DispatcherQueue is { } dispatcherQueue)
                {
                    dispatcherQueue.TryEnqueue(() =>
                    {
                        if (element.IsLoaded)
                        {
                            selectAll();
                        }
                    });
                    return;
                }

                // Without a dispatcher queue, the selection happens at once, still only on a
                // loaded element.
                if (element.IsLoaded)
                {
                    selectAll();
                }
            }
        }), handledEventsToo: true);
    }

    /// <summary>
    /// Handles the same span kinds as the quote path but without line splitting; any other span
    /// kind becomes an empty Run.
    /// </summary>
    private static Run BuildInline(FfiInlineSpan span, Brush bodyBrush, bool fromMe, ElementTheme theme) =>
        span switch
        {
            FfiInlineSpan.TextSpan text => new Run { Text = text.Text },
            FfiInlineSpan.BoldSpan bold => new Run { Text = bold.Text, FontWeight = FontWeights.Bold },
            FfiInlineSpan.ItalicSpan italic => new Run { Text = italic.Text, FontStyle = Windows.UI.Text.FontStyle.Italic },
            FfiInlineSpan.StrikethroughSpan strike => new Run { Text = strike.Text, TextDecorations = TextDecorations.Strikethrough },
            FfiInlineSpan.CodeSpan code => new Run { Text = code.Text, FontFamily = MonoFont, FontSize = 13 },
            FfiInlineSpan.MentionSpan mention => BuildMentionRun(mention, bodyBrush, fromMe, theme),
            _ => new Run { Text = "" },
        };

    private static Run BuildMentionRun(
        FfiInlineSpan.MentionSpan mention,
        Brush bodyBrush,
        bool fromMe,
        ElementTheme theme)
    {
        // Worked cases: in a received bubble, a mention of the user is AccentText, bold and
        // underlined. A mention of someone else is AccentText and semibold, underlined only in
        // high contrast. In a sent bubble every mention uses the body brush, bold and underlined.
        var foreground = fromMe ? bodyBrush : ValberaTheme.Brush("AccentText", theme);
        var weight = mention.IsMe || fromMe ? FontWeights.Bold : FontWeights.SemiBold;
        var decorations = mention.IsMe || fromMe || ValberaTheme.HighContrast
            ? TextDecorations.Underline
            : TextDecorations.None;

        return new Run
        {
            Text = ChatBodyPlan.MentionDisplayText(mention),
            Foreground = foreground,
            FontWeight = weight,
            TextDecorations = decorations,
        };
    }
}
