/*
 * Provides WPF binding converters that turn view-model values (mostly booleans, plus a few doubles
 * and strings) into display values: brushes, visibility, enabled flags, text and heights. Each
 * class works alone and keeps only what its constructor was given, such as two or three brushes or
 * strings, so every Convert call depends only on its inputs and that captured state. The
 * multi-value converters choose a rule by how many bound values arrive, so the order and count of
 * bindings in the markup decide the result. Only intBoolConverter and PopupConverter have a
 * ConvertBack that returns a value; every other ConvertBack throws, so those bindings must run one
 * way.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Controls;

namespace IxmeLor
{
    /// <summary>
    /// Maps a boolean to one of two strings fixed at construction; it has no parameterless
    /// constructor, so instances have to be created with both strings.
    /// </summary>
    public class strBoolConverter : IValueConverter
    {
        private string stateOnStr = null;
        private string stateOffStr = null;

        public strBoolConverter(string Onstr, string Offstr)
        {
            stateOnStr = Onstr;
            stateOffStr = Offstr;
        }

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs a boxed bool: a null value throws NullReferenceException and any
            // other type throws InvalidCastException.
            bool flag = (bool)value;
            if (flag == false)
            {
                return stateOffStr;
            }
            else
                return stateOnStr;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Inverse visibility: true hides the element and false shows it, which is the opposite of
    /// VisibilityConverter further down.
    /// </summary>
    public class SetupCvsVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object param, System.Globalization.CultureInfo culture)
        {
            // A null input returns the boolean false, not a Visibility value, and the target
            // property receives that object as it is.
            if (value == null)
            {
                return false;
            }
            else
            {
                // Visibility.Hidden keeps the element's layout space, unlike Collapsed, so hiding
                // it does not shift its neighbours.
                bool flag = (bool)value;
                if (flag == true)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Two-way bridge between a boolean and the integers 0 and 1, for example to bind a checked
    /// state to an index-like property.
    /// </summary>
    public class intBoolConverter : IValueConverter
    {

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            bool flag = (bool)value;
            if (flag == false)
            {
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// Any nonzero integer reads as true, so -1 or 5 map to true and only 0 maps to false.
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; a boxed long, double or string throws
            // InvalidCastException even when its number is 0 or 1.
            int flag = (int)value;
            if (flag == 0)
            {
                return false;
            }
            else
                return true;
        }
    }

    /// <summary>
    /// 声强度变色设定
    /// </summary>
    public class BrushConverter : IValueConverter
    {
        /// <summary>
        /// Chooses among three gradients by comparing a level against fixed thresholds; a new brush
        /// is built on every call, so no brush instance is shared between bound elements.
        /// </summary>
        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double; a boxed int or float throws InvalidCastException.
            double dvalue = (double)value;

            // Bands are strict: 0.81 goes to the lime band, exactly 0.8 falls to the orange band,
            // and exactly 0.2 falls to the red band.
            if (dvalue > 0.8)
            {
                LinearGradientBrush myBrush = new LinearGradientBrush();
                myBrush.StartPoint = new System.Windows.Point(0.5, 0);
                myBrush.EndPoint = new System.Windows.Point(0.5, 1);
                myBrush.GradientStops.Add(new GradientStop(Colors.Lime, 0));
                myBrush.GradientStops.Add(new GradientStop(Colors.GreenYellow, 1));
                return myBrush;
            }
            else if (dvalue > 0.2)
            {
                // Vertical gradient from top (0.5,0) to bottom (0.5,1), matching the band above
                // it.
                LinearGradientBrush myBrush = new LinearGradientBrush();
                myBrush.StartPoint = new System.Windows.Point(0.5, 0);
                myBrush.EndPoint = new System.Windows.Point(0.5, 1);
                myBrush.GradientStops.Add(new GradientStop(Colors.Orange, 0));
                // The yellow stop sits at offset 0.8, so the lowest fifth of the fill is solid
                // yellow instead of blending to the bottom edge.
                myBrush.GradientStops.Add(new GradientStop(Colors.Yellow, 0.8));
                return myBrush;
            }
            else
            {
                // Horizontal gradient from left (0,0) to right (1,0), unlike the vertical ones
                // used for the two higher bands.
                LinearGradientBrush myBrush = new LinearGradientBrush();
                myBrush.StartPoint = new System.Windows.Point(0, 0);
                myBrush.EndPoint = new System.Windows.Point(1, 0);
                myBrush.GradientStops.Add(new GradientStop(Colors.Red, 0));
                // A pink stop at 0.3 between two red ends gives a lighter band near the left third
                // of the fill.
                myBrush.GradientStops.Add(new GradientStop(Colors.Pink, 0.3));
                myBrush.GradientStops.Add(new GradientStop(Colors.Red, 1));
                return myBrush;
            }

        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Scales the actual height of a grid's second row by a fraction, so the result follows the
    /// live layout size.
    /// </summary>
    public class HeightConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            // Binding order matters: the first value must be the Grid and the second a boxed
            // double, otherwise the casts throw.
            Grid body = (Grid)values[0];
            Double val = (Double)values[1];
            // Needs at least two RowDefinitions, or the index throws. Example: with a row
            // ActualHeight of 200 and a value of 0.35 the result is 70. Before layout has run,
            // ActualHeight is 0, so the result is 0.
            return (body.RowDefinitions[1].ActualHeight * val);

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }


    /// <summary>
    /// Formats a fraction as a whole-number percentage string.
    /// </summary>
    public class LabelConverter : IValueConverter
    {
        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            double dvalue = (double)value;
            // Math.Round with no mode rounds halves to even: 0.456 becomes 45.6, then 46, shown as
            // "46%", while 0.125 becomes 12.5, then 12, shown as "12%".
            dvalue = Math.Round(dvalue * 100);
            // string.Format here uses the current thread culture, not the culture argument passed
            // to Convert.
            return string.Format("{0}%", dvalue);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ThermometerValueConvert : IValueConverter
    {

        /// <summary>
        /// Rounds a reading to a whole number and returns it as text without a unit: 36.4 gives
        /// "36", 37.5 gives "38" and 36.5 gives "36", because halves round to even.
        /// </summary>
        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            double dvalue = (double)value;
            dvalue = Math.Round(dvalue);
            return string.Format("{0}", dvalue);
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Selects the first constructor brush for true and the second for false; OffOnButtonConverter
    /// below has the same mapping.
    /// </summary>
    public class OnOffButtonConverter : IValueConverter
    {
        private System.Windows.Media.Brush OnButton = null;
        private System.Windows.Media.Brush OffButton = null;

        /// <summary>
        /// The parameters share names with the fields, so this. is needed to assign the fields
        /// instead of the parameters.
        /// </summary>
        public OnOffButtonConverter(System.Windows.Media.Brush OnButton, System.Windows.Media.Brush OffButton)
        {
            this.OnButton = OnButton;
            this.OffButton = OffButton;
        }

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            bool flag = (bool)value;
            if (flag == true)
            {
                return OnButton;
            }
            else
                return OffButton;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same mapping as OnOffButtonConverter: true gives the first constructor brush and false gives
    /// the second, only written with the false test first.
    /// </summary>
    public class OffOnButtonConverter : IValueConverter
    {
        private System.Windows.Media.Brush stateOnButton = null;
        private System.Windows.Media.Brush stateOffButton = null;

        public OffOnButtonConverter(System.Windows.Media.Brush OnButton, System.Windows.Media.Brush OffButton)
        {
            stateOnButton = OnButton;
            stateOffButton = OffButton;
        }

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            bool flag = (bool)value;
            if (flag == false)
            {
                return stateOffButton;
            }
            else
                return stateOnButton;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// scan按钮显示状态, 扫描开始转议按钮变为stop, 停止扫描转议为scan
    /// </summary>
    public class ScanButtonConverter : IValueConverter
    {
        /// <summary>
        /// The first constructor argument becomes ScanButton and the second becomes StopButton,
        /// even though the parameters are named OnButton and OffButton.
        /// </summary>
        private System.Windows.Media.Brush ScanButton = null;
        private System.Windows.Media.Brush StopButton = null;

        public ScanButtonConverter(System.Windows.Media.Brush OnButton, System.Windows.Media.Brush OffButton)
        {
            ScanButton = OnButton;
            StopButton = OffButton;
        }

        /// <summary>
        /// False returns the first constructor brush (ScanButton) and true returns the second
        /// (StopButton).
        /// </summary>
        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            bool flag = (bool)value;
            if (flag == false)
            {
                return ScanButton;
            }
            else
                return StopButton;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// scan界面ip列表颜色设定
    /// </summary>
    public class AddressContentColorConverter : IMultiValueConverter
    {
        /// <summary>
        /// The first constructor argument is stored as ScanColor and the second as SelectColor,
        /// whatever the parameter names say.
        /// </summary>
        private System.Windows.Media.SolidColorBrush ScanColor;
        private System.Windows.Media.SolidColorBrush SelectColor;

        public AddressContentColorConverter(System.Windows.Media.SolidColorBrush OnButton, System.Windows.Media.SolidColorBrush OffButton)
        {
            ScanColor = OnButton;
            SelectColor = OffButton;
        }

        /// <summary>
        /// Only a binding with exactly one value produces a brush; no values, or two or more, fall
        /// through to the boolean false.
        /// </summary>
        public object Convert(object[] value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            int length = value.Length;
            switch (length)
            {
                case 0:
                    break;
                // True selects SelectColor, the second constructor argument, and false selects
                // ScanColor, the first.
                case 1:
                    bool one = (bool)value[0];
                    {
                        if (one)
                        {
                            return SelectColor;
                        }
                        return ScanColor;
                    }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// False gives the first constructor brush and true gives the second, stored in that order
    /// despite the parameter names.
    /// </summary>
    public class AddrBarBackgroudConverter : IValueConverter
    {
        private System.Windows.Media.Brush addr_barButton = null;
        private System.Windows.Media.Brush addr_barHaveAddressButton = null;

        public AddrBarBackgroudConverter(System.Windows.Media.Brush OnButton, System.Windows.Media.Brush OffButton)
        {
            addr_barButton = OnButton;
            addr_barHaveAddressButton = OffButton;
        }

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            bool flag = (bool)value;
            if (flag == false)
            {
                return addr_barButton;
            }
            else
                return addr_barHaveAddressButton;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Gray brush for false and highlight brush for true, in constructor order.
    /// </summary>
    public class MenuButtonConverter : IValueConverter
    {
        private System.Windows.Media.Brush MenuGrayButton = null;
        private System.Windows.Media.Brush MenuHighlightButton = null;

        public MenuButtonConverter(System.Windows.Media.Brush GrayButton, System.Windows.Media.Brush HighlightButton)
        {
            MenuGrayButton = GrayButton;
            MenuHighlightButton = HighlightButton;
        }

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            bool flag = (bool)value;
            if (flag == false)
            {
                return MenuGrayButton;
            }
            else
                return MenuHighlightButton;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Turns text into a boolean: null and the empty string give false, and any other string gives
    /// true, including one made only of spaces.
    /// </summary>
    public class PopupConverter : IValueConverter
    {
        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                // A value that is not a string throws InvalidCastException, because the cast is
                // explicit rather than an as-cast.
                String str = (String)value;
                if (str == "")
                {
                    return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Always returns false whatever the target sent back, so a two-way binding writes false to
        /// the source.
        /// </summary>
        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }
    }

    /// <summary>
    /// As param edit控件背景色设定为输入错误报警颜色
    /// </summary>
    public class ParamsInputErrorColorConverter : IValueConverter
    {
        /// <summary>
        /// The first constructor brush is for valid input and the second for invalid input.
        /// </summary>
        private System.Windows.Media.SolidColorBrush RightInputColor;
        private System.Windows.Media.SolidColorBrush ErrorInputColor;

        public ParamsInputErrorColorConverter(System.Windows.Media.SolidColorBrush RightInput, System.Windows.Media.SolidColorBrush ErrorInput)
        {
            RightInputColor = RightInput;
            ErrorInputColor = ErrorInput;
        }

        public object Convert(object value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            // A null input returns the boolean false, not a brush; a bool picks RightInputColor
            // for true and ErrorInputColor for false.
            if (value == null)
            {
                return false;
            }
            else
            {
                bool flag = (bool)value;
                if (flag == true)
                {
                    return RightInputColor;
                }
                else
                {
                    return ErrorInputColor;
                }
            }
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Combines one or two boolean bindings into an enabled flag.
    /// </summary>
    public class IsEnabledConverter : IMultiValueConverter
    {

        public object Convert(object[] value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            int flag = value.Length;
            switch (flag)
            {
                // A single value passes through unchanged.
                case 1:
                    {
                        bool is1 = (bool)value[0];
                        return is1;
                    }
                // Two values are ANDed, so both must be true. Any other count, including zero or
                // three, gives false.
                case 2:
                    {
                        bool is1 = (bool)value[0];
                        bool is2 = (bool)value[1];
                        if (is1 && is2)
                        {
                            return true;
                        }
                        break;
                    }
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// scan按钮是否可用
    /// </summary>
    public class ScanButtonIsEnabledConverter : IMultiValueConverter
    {

        /// <summary>
        /// Enabled rule that depends on the number of bound values; the positions of the bindings
        /// in the markup decide what each value means.
        /// </summary>
        public object Convert(object[] value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            int flag = value.Length;
            switch (flag)
            {
                case 1:
                    bool is1 = (bool)value[0];
                    return is1;
                // Because == binds tighter than ||, this reads as first || !second: (false,false)
                // gives true, (false,true) gives false, (true,either) gives true.
                case 2:
                    bool is2 = (bool)value[0];
                    bool is3 = (bool)value[1];
                    if (is2 || is3 == false)
                    {
                        return true;
                    }
                    break;
                // Three values give true only for the pattern (true,false,true); every other
                // combination, and any count above three, gives false.
                case 3:
                    bool is4 = (bool)value[0];
                    bool is5 = (bool)value[1];
                    bool is6 = (bool)value[2];
                    if (is4 && (is5 == false) && is6 == true)
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// start按钮是否可用
    /// </summary>
    public class IsStartBtnEnabledConverter : IMultiValueConverter
    {

        /// <summary>
        /// Start-button enabled rule that, like the scan rule, chooses its test by the number of
        /// bound values.
        /// </summary>
        public object Convert(object[] value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            int flag = value.Length;
            switch (flag)
            {
                case 1:
                    bool is1 = (bool)value[0];
                    return is1;
                // Two values give true only when the first is true and the second is false.
                case 2:
                    bool is2 = (bool)value[0];
                    bool is3 = (bool)value[1];
                    if (is2 == true && is3 == false)
                    {
                        return true;
                    }
                    break;
                // Three values need the first to be true and at least one of the others:
                // (true,false,true) gives true, while (false,true,true) gives false.
                case 3:
                    bool is4 = (bool)value[0];
                    bool is5 = (bool)value[1];
                    bool is6 = (bool)value[2];
                    if (is4 == true && (is5 == true || is6 == true))
                    {
                        return true;
                    }
                    break;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// setup界面面板切换菜单颜色设定
    ///1. 命令菜单可用状态                   1         enable     
    ///2. command menu 不可用状态           0         disable
    ///3. command menu 当前选择对象         2         highlight
    /// </summary>
    public class IsChangebarBackgroundEnabledConverter : IMultiValueConverter
    {
        /// <summary>
        /// Holds three brushes in constructor order, for the normal, enabled and selected looks.
        /// </summary>
        private System.Windows.Media.Brush barNormalButton = null;
        private System.Windows.Media.Brush barIsEnabledButton = null;
        private System.Windows.Media.Brush barSelectedButton = null;

        public IsChangebarBackgroundEnabledConverter(System.Windows.Media.Brush barNormalButton, System.Windows.Media.Brush barIsEnabledButton, System.Windows.Media.Brush barSelectedButton)
        {
            this.barNormalButton = barNormalButton;
            this.barIsEnabledButton = barIsEnabledButton;
            this.barSelectedButton = barSelectedButton;
        }

        /// <summary>
        /// Chooses one of the three brushes from one to three flags. Combinations that match no
        /// rule return the boolean false, not a brush.
        /// </summary>
        public object Convert(object[] value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            int length = value.Length;
            switch (length)
            {

                // With one value the flag is unboxed but not tested, so any bool gives the enabled
                // brush, while a non-bool still throws.
                case 1:
                    bool vone = (bool)value[0];
                    return barIsEnabledButton;
                // Two values: (true,true) gives selected, (true,false) gives enabled,
                // (false,false) gives normal, and (false,true) matches none and returns false.
                case 2:
                    bool val1 = (bool)value[0];
                    bool val2 = (bool)value[1];
                    if (val1 == true && val2 == true)
                    {
                        return barSelectedButton;
                    }
                    if (val1 == true && val2 == false)
                    {
                        return barIsEnabledButton;
                    }
                    if (val1 == false && val2 == false)
                    {
                        return barNormalButton;
                    }
                    break;
                // Three values: (true,true,false) gives selected and (true,false,any) gives
                // enabled. (false,false,false) gives normal, while (true,true,true) or any
                // first-false mix other than all false returns false.
                case 3:
                    bool is4 = (bool)value[0];
                    bool is5 = (bool)value[1];
                    bool is6 = (bool)value[2];
                    if (is4 == true && is5 == true && is6 == false)
                    {
                        return barSelectedButton;
                    }
                    if (is4 == true && is5 == false)
                    {
                        return barIsEnabledButton;
                    }
                    if (is4 == false && is5 == false && is6 == false)
                    {
                        return barNormalButton;
                    }
                    break;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Picks one of three brushes, IsDignosis, IsDignosisOK and IsDignosised, stored in constructor
    /// order, from one to three flags.
    /// </summary>
    public class IsDignosisBTnEnabledConverter : IMultiValueConverter
    {
        private System.Windows.Media.Brush IsDignosis = null;
        private System.Windows.Media.Brush IsDignosisOK = null;
        private System.Windows.Media.Brush IsDignosised = null;

        public IsDignosisBTnEnabledConverter(System.Windows.Media.Brush IsDignosis, System.Windows.Media.Brush IsDignosisOK, System.Windows.Media.Brush IsDignosised)
        {
            this.IsDignosis = IsDignosis;
            this.IsDignosisOK = IsDignosisOK;
            this.IsDignosised = IsDignosised;
        }

        public object Convert(object[] value, Type typeTarge, object param, System.Globalization.CultureInfo culture)
        {
            int flag = value.Length;
            switch (flag)
            {
                // One value always returns the first brush; the unboxing still throws for a
                // non-bool.
                case 1:
                    bool isOne = (bool)value[0];
                    return IsDignosis;
                // The two-value checks run in order and together cover all four combinations:
                // first false gives IsDignosis, (true,false) gives IsDignosisOK and (true,true)
                // gives IsDignosised.
                case 2:
                    bool isTwo1 = (bool)value[0];
                    bool isTwo2 = (bool)value[1];
                    if (isTwo1 == false)
                    {
                        return IsDignosis;
                    }
                    if (isTwo2 == false)
                    {
                        return IsDignosisOK;
                    }
                    if (isTwo1 == true && isTwo2 == true)
                    {
                        return IsDignosised;
                    }
                    break;
                // Three values: (true,true,false) gives IsDignosis and (true,false,any) gives
                // IsDignosisOK. (false,false,false) gives IsDignosised, and every other
                // combination returns false.
                case 3:
                    bool iThree1 = (bool)value[0];
                    bool iThree2 = (bool)value[1];
                    bool iThree3 = (bool)value[2];
                    if ((iThree1 == true) && (iThree2 == true) && (iThree3 == false))
                    {
                        return IsDignosis;
                    }
                    if ((iThree1 == true) && (iThree2 == false))
                    {
                        return IsDignosisOK;
                    }
                    if ((iThree1 == false) && (iThree2 == false) && (iThree3 == false))
                    {
                        return IsDignosised;
                    }
                    break;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Direct visibility: true shows the element and false hides it while keeping its layout space;
    /// a null input returns the boolean false.
    /// </summary>
    public class VisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object param, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                bool flag = (bool)value;
                if (flag == true)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
