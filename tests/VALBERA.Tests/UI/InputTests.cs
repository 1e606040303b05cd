using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using VALBERA.UI.Components;
using VALBERA.UI.WireHelper;
using VALBERA.Windows.Forms;
using Xunit;

namespace VALBERA.Tests.UI
{
    class TappableTable : ucTable
    {
        public void TapAt(int x, int y) { OnTap(new GestureEventArgs(x, y)); }
    }

    class TappableProgressBar : ucProgressBar
    {
        public void TapAt(int x) { OnTap(new GestureEventArgs(x, 1)); }
    }

    class PressablePad : ucNumericKeyPad
    {
        public void Press(int x, int y)
        {
            OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
            OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }
    }

    class NavigableScreen : ucForm
    {
        public ISelectable Current { get { return Selection; } set { Selection = value; } }
        public ISelectable Down() { return GetNextSelectionInColumn(Current == null ? -1 : SelectionRow, SelectionColumn, true, 0); }
        public ISelectable Right() { return GetNextSelectionInRow(SelectionRow, Current == null ? -1 : SelectionColumn, true, 0); }
        public int LastColumn { get { return ColumnMax; } }
    }

    [Collection("UI")]
    public class InputTests
    {
        [Fact]
        public void ATapOnATableCellRaisesThatCellsClickAndMergedCellsShareOneText()
        {
            using (var table = new TappableTable { Size = new Size(300, 200) })
            {
                table.ColumnHeadHeight = 40;
                table.AddColumn("A", 100);
                table.AddColumn("B", 100);
                table.AddColumn("C", 100);
                table.AddRow(50, "a0", "b0", "c0");
                TableRow row = table.AddRow(50, "a1");
                Assert.Equal(string.Empty, row[2].Text);

                TableCell clicked = null;
                row[1].OnTableCellClick += (s, e) => clicked = (TableCell)s;
                table.TapAt(150, 40 + 50 + 10);
                Assert.Same(row[1], clicked);
                clicked = null;
                table.TapAt(150, 10);
                Assert.Null(clicked);

                MergedTableCell merged = table.MergeCells(row[1], 1, 2);
                Assert.Same(merged, table[1, 2].MergedCell);
                table.SetCellText(table[1, 2], "merged", Color.Red);
                Assert.Equal("merged", merged.Text);
                Assert.Equal(200, merged.Width);
            }
        }

        [Fact]
        public void AProgressBarKeepsItsValueInRangeAndReportsEachChange()
        {
            using (var bar = new TappableProgressBar { Size = new Size(200, 30) })
            {
                var reported = new System.Collections.Generic.List<float>();
                bar.ProgressBarValueChanged += v => reported.Add(v);
                bar.Value = 150;
                bar.Value = 100;
                bar.TapAt(50);
                Assert.Equal(100, bar.Value);
                bar.CanProgressBarClick = true;
                bar.TapAt(50);
                Assert.Equal(25, bar.Value);
                Assert.Equal(new float[] { 100, 25 }, reported.ToArray());
            }
        }

        [Fact]
        public void ANumericBoxClosesWithOKOnlyOnANumberInItsRange()
        {
            using (var box = new NewNumericBox(0, 100, 1, "kPa"))
            {
                Assert.Equal("(0.0~100.0)kPa", box.RangeText);
                box.Show();
                box.ValueText = "150";
                box.DialogResult = DialogResult.OK;
                box.Close();
                Assert.True(box.Visible);
                Assert.Equal(DialogResult.None, box.DialogResult);

                box.ValueText = "42.26";
                box.DialogResult = DialogResult.OK;
                box.Close();
                Assert.False(box.Visible);
                Assert.Equal(42.3, box.Value);
            }
        }

        [Fact]
        public void TheSetPointEditorAddsAPointLikeTheLastAndKeepsOneAtLeast()
        {
            var points = new System.Collections.Generic.List<double> { 10, 20 };
            using (var form = new SetpointsEditForm(0, 300, "V", 2, points, false))
            {
                var tap = typeof(ucBaseControl).GetMethod("OnTap", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                    null, new[] { typeof(GestureEventArgs) }, null);
                Action<string> press = name => tap.Invoke(form.Controls[name], new object[] { new GestureEventArgs(1, 1) });
                press("btnAdd");
                Assert.Equal(new[] { 10.0, 20.0, 20.0 }, form.PointList);
                press("btnRemove");
                press("btnRemove");
                press("btnRemove");
                Assert.Equal(new[] { 10.0 }, form.PointList);
                Assert.Equal(new[] { 10.0, 20.0 }, points);
            }
        }

        [Fact]
        public void ANumericBoxWithTheCallersRuleRefusesWhatTheRuleRefuses()
        {
            // The amplitude box of the frequency source: (0,15) V and not 0.
            using (var box = new NewNumericBox("(0,15)V,≠0", 1, v => v != 0 && v > 0 && v < 15))
            {
                Assert.Equal("(0,15)V,≠0", box.RangeText);
                box.Show();
                box.ValueText = "0";
                box.DialogResult = DialogResult.OK;
                box.Close();
                Assert.True(box.Visible);

                box.ValueText = "3.14";
                box.DialogResult = DialogResult.OK;
                box.Close();
                Assert.False(box.Visible);
                Assert.Equal(3.1, box.Value);
            }
        }

        [Fact]
        public void TheScientificPadsExpKeyAnswersOverItsWholeCell()
        {
            using (var form = new Form())
            {
                var pad = new PressablePad { IsScientificNum = true };
                var keys = new System.Collections.Generic.List<Keys>();
                pad.OnPadKeyPressed += (text, key) => keys.Add(key);
                form.Controls.Add(pad);
                // the top of Exp, its middle, then Back in the row below it
                pad.Press(420, 15);
                pad.Press(420, 50);
                pad.Press(420, 130);
                Assert.Equal(new[] { Keys.E, Keys.E, Keys.Back }, keys.ToArray());
            }
        }

        [Fact]
        public void AnIPAddressPadTypesThePointAndAScientificPadIsKeptByTheDesigner()
        {
            using (var form = new Form())
            {
                var pad = new PressablePad();
                var keys = new System.Collections.Generic.List<Keys>();
                pad.OnPadKeyPressed += (text, key) => keys.Add(key);
                form.Controls.Add(pad);
                pad.Style = TextStyle.Integer;
                pad.Style = TextStyle.IPAddress;
                pad.Press(300, 290);
                Assert.Equal(new[] { Keys.Decimal }, keys.ToArray());
                pad.IsScientificNum = true;
                Assert.True(System.ComponentModel.TypeDescriptor.GetProperties(pad)["IsScientificNum"].ShouldSerializeValue(pad));
            }
        }

        [Fact]
        public void ThePadOfAMethodsNumberEntryDrawsOnceItsPanelIsInAForm()
        {
            using (var form = new Form())
            using (var bitmap = new Bitmap(480, 381))
            {
                var box = new VALBERA.SDCControls.Forms.SDCNumericEditBox();
                form.Controls.Add(box);
                Control pad = box.ucNumericKeyPadNew1;
                Assert.Null(Record.Exception(() => pad.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size))));
            }
        }

        [Fact]
        public void ATextBoxDropsItsHintOnceTypedInAndMasksAnIntegerPassword()
        {
            Func<ucTextBox, Bitmap> draw = box =>
            {
                var bmp = new Bitmap(box.Width, box.Height);
                box.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                return bmp;
            };
            // the hint sits at the top, typed text at the bottom of this tall box
            using (var box = new ucTextBox { Size = new Size(440, 200), Hint = "Hint" })
            {
                Func<int> inked = () =>
                {
                    using (Bitmap bmp = draw(box))
                        return Enumerable.Range(0, 440 * 45).Count(i => bmp.GetPixel(i % 440, i / 440) != bmp.GetPixel(0, 0));
                };
                Assert.NotEqual(0, inked());
                box.Text = "12";
                Assert.Equal(0, inked());
            }
            using (var password = new ucTextBox { Size = new Size(300, 80), Style = TextStyle.Password, Text = "1234" })
            using (var integer = new ucTextBox { Size = new Size(300, 80), Style = TextStyle.IntegerPassword, Text = "1234" })
            using (Bitmap a = draw(password))
            using (Bitmap b = draw(integer))
                Assert.True(Enumerable.Range(0, 300 * 80).All(i => a.GetPixel(i % 300, i / 300) == b.GetPixel(i % 300, i / 300)));
        }

        [Fact]
        public void TheKeypadMovesTheSelectionAlongRowsAndColumnsAndWrapsAround()
        {
            using (var screen = new NavigableScreen())
            {
                var a = new ucLabel(); a.SetSelectedFeatures(0, 0);
                var b = new ucLabel(); b.SetSelectedFeatures(1, 0);
                var c = new ucLabel(); c.SetSelectedFeatures(0, 1);
                var hidden = new ucLabel { Visible = false }; hidden.SetSelectedFeatures(2, 0);
                screen.Controls.AddRange(new Control[] { c, b, a, hidden, new ucLabel() });
                screen.Show();
                Assert.Equal(1, screen.LastColumn);
                screen.Current = screen.Down();
                Assert.Same(a, screen.Current);
                Assert.True(a.Selected);
                screen.Current = screen.Down();
                Assert.Same(b, screen.Current);
                Assert.False(a.Selected);
                screen.Current = screen.Down();
                Assert.Same(a, screen.Current);
                screen.Current = screen.Right();
                Assert.Same(c, screen.Current);
                screen.Close();
            }
        }

        [Fact]
        public void TheWiringViewerOpensAtTheDiagramAskedForAndPagesThroughTheOthers()
        {
            var wires = new System.Collections.Generic.List<Pair> { new Pair("V", "Wiring.a"), new Pair("mA", "Wiring.b"), new Pair("RTD", "Wiring.c") };
            using (var form = new WireDisplayForm(wires, 1))
            {
                var title = form.Controls.OfType<ucTitleBar>().Single();
                var pages = form.Controls.OfType<ucAutoPageIndicator>().Single();
                var picture = form.Controls.OfType<ucPictureBox>().Single();
                Assert.Equal("mA", title.Title);
                Assert.Equal(1, pages.SelectedPageIndex);
                Assert.NotNull(picture.Image);
                pages.IndicatorPageChangeHander(2, 3);
                Assert.Equal("RTD", title.Title);
            }
        }
    }
}
