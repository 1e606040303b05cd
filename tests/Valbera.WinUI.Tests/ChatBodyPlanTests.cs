using uniffi.valbera_ffi;
using Valbera;
using Xunit;

public class ChatBodyPlanTests
{
    // A message bubble (ChatMarkdownRenderer): each code block scrolls on its own, the text around it stays one block.
    [Fact]
    public void CodeBlocksSplitTheBodyIntoSegments()
    {
        FfiMarkdownBlock[] blocks =
        [
            new FfiMarkdownBlock.Paragraph([new FfiInlineSpan.TextSpan("a")]),
            new FfiMarkdownBlock.BulletItem([new FfiInlineSpan.TextSpan("b")]),
            new FfiMarkdownBlock.CodeBlock("cs", "x();"),
            new FfiMarkdownBlock.Paragraph([new FfiInlineSpan.TextSpan("c")]),
        ];
        var segments = ChatBodyPlan.SegmentBlocks(blocks);
        Assert.Equal(3, segments.Count);
        Assert.Equal(2, Assert.IsType<MarkdownRenderSegment.RichTextSegment>(segments[0]).Blocks.Length);
        Assert.Equal("x();", Assert.IsType<MarkdownRenderSegment.CodeBlockSegment>(segments[1]).Code);
        Assert.IsType<MarkdownRenderSegment.RichTextSegment>(segments[2]);
    }
}
