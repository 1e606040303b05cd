using Bots.TestBench.Device.Upgrade;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Bots.Terminal.App.UserControls
{
    /// <summary>
    /// 刷机参数输入控件
    /// </summary>
    public partial class UCParmeters : UserControl
    {
        public UCParmeters()
        { InitializeComponent(); }

        /// <summary>
        /// Parameters依赖属性
        /// </summary>
        public static readonly DependencyProperty ParametersProperty
            = DependencyProperty.Register("Parameters",
                typeof(List<ParameterBase>),
                typeof(UCParmeters),
                new PropertyMetadata(new List<ParameterBase>(), OnParametersChanged));

        /// <summary>
        /// 参数属性
        /// </summary>
        public List<ParameterBase> Parameters
        {
            get { return (List<ParameterBase>)GetValue(ParametersProperty); }
            set { SetValue(ParametersProperty, value); }
        }
        /// <summary>
        /// Replacing the whole list rebuilds the grid. Adding or removing items in the same list
        /// instance raises no change here, so the rows stay as they were until a new list is
        /// assigned.
        /// </summary>
        private static void OnParametersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UCParmeters uCParmeters = (UCParmeters)d;
            // NewValue is null when the property is cleared, and InitMainGrid then only empties
            // MainGrid.
            var list = (List<ParameterBase>)e.NewValue;

            uCParmeters.InitMainGrid(list);
        }

        /// <summary>
        /// Builds one 40 px row for each parameter whose EditEnble is true, with four columns:
        /// name, ":" separator, value editor and unit. Parameters that are not editable take no
        /// row. A null or empty list leaves MainGrid empty.
        /// </summary>
        public void InitMainGrid(List<ParameterBase> parameters)
        {
            // Cleared first so that a rebuild replaces the previous grid instead of stacking a
            // second one over it.
            MainGrid.Children.Clear();
            if (parameters != null&& parameters.Count > 0)
            {
                var grid = new Grid();
                grid.Margin = new Thickness(5, 10, 5, 2);
                // Column widths: the name column sizes to its widest text, 2 px for the colon, the
                // editor takes the remaining width, and 50 px for the unit.
                var c1 = new ColumnDefinition() { Width = GridLength.Auto };
                var c2 = new ColumnDefinition() { Width = new GridLength(2) };
                var c3 = new ColumnDefinition();
                var c4 = new ColumnDefinition() { Width = new GridLength(50) };
                grid.ColumnDefinitions.Add(c1);
                grid.ColumnDefinitions.Add(c2);
                grid.ColumnDefinitions.Add(c3);
                grid.ColumnDefinitions.Add(c4);

                // The row count must equal the number of editable parameters, because only those
                // advance j below.
                int count = parameters.Where(p => p.EditEnble).Count();

                for (int i = 0; i < count; i++)
                { grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40) }); }

                this.MainGrid.Children.Add(grid);

                // j is the grid row and i is the list index. For [editable, hidden, editable], i
                // runs 0, 1, 2 while only rows 0 and 1 are used.
                int j = 0;
                for(int i=0;i< parameters.Count;i++)
                {
                    var p = parameters[i];
                    if (p.EditEnble)
                    {
                        var textBlock1 = new TextBlock();//参数名
                        textBlock1.Margin = new Thickness(10, 2, 2, 2);
                        textBlock1.VerticalAlignment = VerticalAlignment.Center;
                        textBlock1.HorizontalAlignment = HorizontalAlignment.Right;
                        Grid.SetColumn(textBlock1, 0);
                        Grid.SetRow(textBlock1, j);

                        // The path uses i, the position in Parameters, not j, so it reaches the
                        // same object as p. ElementName "userControl" is the x:Name in this
                        // control's XAML.
                        Binding binding = new Binding("Parameters[" + i.ToString()+ "].Name");
                        binding.ElementName = "userControl";
                        textBlock1.SetBinding(TextBlock.TextProperty, binding);
                        grid.Children.Add(textBlock1);

                        var textBlock2 = new TextBlock();//分隔符
                        textBlock2.VerticalAlignment = VerticalAlignment.Center;
                        textBlock2.HorizontalAlignment = HorizontalAlignment.Center;
                        textBlock2.Text = ":";
                        Grid.SetColumn(textBlock2, 1);
                        Grid.SetRow(textBlock2, j);
                        grid.Children.Add(textBlock2);

                        // The first matching branch wins, so if one parameter type derives from
                        // another, the subclass has to be tested before its base.
                        if (p is ValueCollectionParameter)//选择列表加输入列表
                        {
                            var comboBox1 = new ComboBox();//参数值：可输入的选择项
                            comboBox1.Margin = new Thickness(2, 2, 2, 2);
                            // Editable so the operator can type a value that is not in Datas.
                            // Text, not SelectedItem, carries the value.
                            comboBox1.IsEditable = true;
                            comboBox1.VerticalAlignment = VerticalAlignment.Center;
                            comboBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            Grid.SetColumn(comboBox1, 2);
                            Grid.SetRow(comboBox1, j);

                            Binding binding1 = new Binding("Parameters[" + i.ToString() + "].Datas");
                            binding1.ElementName = "userControl";
                            // OneWay: the option list only flows from the parameter into the box.
                            binding1.Mode = BindingMode.OneWay;
                            comboBox1.SetBinding(ComboBox.ItemsSourceProperty, binding1);
                            Binding binding2 = new Binding("Parameters[" + i.ToString() + "].Value");
                            binding2.ElementName = "userControl";
                            binding2.Mode = BindingMode.TwoWay;
                            // PropertyChanged writes each keystroke to Value, so Value is current
                            // even if the box never loses focus.
                            binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            comboBox1.SetBinding(ComboBox.TextProperty, binding2);
                            grid.Children.Add(comboBox1);

                            var textBlock3 = new TextBlock();//单位
                            textBlock3.VerticalAlignment = VerticalAlignment.Center;
                            textBlock3.HorizontalAlignment = HorizontalAlignment.Left;
                            Grid.SetColumn(textBlock3, 3);
                            Grid.SetRow(textBlock3, j);
                            var binding3 = new Binding("Parameters[" + i.ToString() + "].Unit");
                            binding3.ElementName = "userControl";
                            textBlock3.SetBinding(TextBlock.TextProperty, binding3);
                            grid.Children.Add(textBlock3);
                        }
                        else if (p is ValueParameter)//输入列表
                        {
                            var textBox1 = new TextBox();//参数值
                            textBox1.Margin = new Thickness(2, 2, 2, 2);
                            textBox1.VerticalAlignment = VerticalAlignment.Center;
                            textBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            Grid.SetColumn(textBox1, 2);
                            Grid.SetRow(textBox1, j);

                            Binding binding1 = new Binding("Parameters[" + i.ToString() + "].Value");
                            binding1.ElementName = "userControl";
                            binding1.Mode = BindingMode.TwoWay;
                            binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            textBox1.SetBinding(TextBox.TextProperty, binding1);
                            grid.Children.Add(textBox1);

                            var textBlock3 = new TextBlock();//单位
                            textBlock3.VerticalAlignment = VerticalAlignment.Center;
                            textBlock3.HorizontalAlignment = HorizontalAlignment.Left;
                            var binding3 = new Binding("Parameters[" + i.ToString() + "].Unit");
                            binding3.ElementName = "userControl";
                            textBlock3.SetBinding(TextBlock.TextProperty, binding3);
                            Grid.SetColumn(textBlock3, 3);
                            Grid.SetRow(textBlock3, j);
                            grid.Children.Add(textBlock3);
                        }
                        else if (p is TextCollectionParameter)
                        {
                            var comboBox1 = new ComboBox();//参数值：可输入的选择项
                            comboBox1.Margin = new Thickness(2, 2, 2, 2);
                            comboBox1.IsEditable = true;
                            comboBox1.VerticalAlignment = VerticalAlignment.Center;
                            comboBox1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            Grid.SetColumn(comboBox1, 2);
                            Grid.SetRow(comboBox1, j);

                            Binding binding1 = new Binding("Parameters[" + i.ToString() + "].Datas");
                            binding1.ElementName = "userControl";
                            binding1.Mode = BindingMode.OneWay;
                            comboBox1.SetBinding(ComboBox.ItemsSourceProperty, binding1);
                            Binding binding2 = new Binding("Parameters[" + i.ToString() + "].Value");
                            binding2.ElementName = "userControl";
                            binding2.Mode = BindingMode.TwoWay;
                            binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            comboBox1.SetBinding(ComboBox.TextProperty, binding2);
                            grid.Children.Add(comboBox1);
                        }
                        else if (p is BoolParameter)
                        {
                            // Booleans get no unit text, only the check box in the value column.
                            var checkBox = new CheckBox();//参数值
                            checkBox.Margin = new Thickness(2, 2, 2, 2);
                            checkBox.VerticalAlignment = VerticalAlignment.Center;
                            checkBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                            Grid.SetColumn(checkBox, 2);
                            Grid.SetRow(checkBox, j);

                            Binding binding1 = new Binding("Parameters[" + i.ToString() + "].Value");
                            binding1.ElementName = "userControl";
                            binding1.Mode = BindingMode.TwoWay;
                            binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            checkBox.SetBinding(CheckBox.IsCheckedProperty, binding1);
                            grid.Children.Add(checkBox);
                        }
                        else
                        {
                            // Fallback for any other parameter type: a plain text box bound
                            // two-way to Value.
                            var textBox = new TextBox();//参数值
                            textBox.Margin = new Thickness(2, 2, 2, 2);
                            textBox.VerticalAlignment = VerticalAlignment.Center;
                            textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
                            Grid.SetColumn(textBox, 2);
                            Grid.SetRow(textBox, j);

                            Binding binding1 = new Binding("Parameters[" + i.ToString() + "].Value");
                            binding1.ElementName = "userControl";
                            binding1.Mode = BindingMode.TwoWay;
                            binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            textBox.SetBinding(TextBox.TextProperty, binding1);
                            grid.Children.Add(textBox);
                        }
                        // Advance the row only for parameters that were laid out.
                        j++;
                    }
                }
            }
        }
    }
}
