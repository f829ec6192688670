using System;
using Xamarin.Forms;

namespace ValvoLor.Helpers
{
    /// <summary>
    /// Selector de un número entero entre MinValue y MaxValue con botones de subir y bajar.
    /// Con IsCircular pasa del máximo al mínimo y al revés; sin IsReadOnly el número se puede escribir.
    /// </summary>
    public class NumberPickerView : StackLayout
    {
        public static readonly BindableProperty ActualValueProperty =
            BindableProperty.Create(nameof(ActualValue), typeof(int), typeof(NumberPickerView), 0, BindingMode.TwoWay,
                coerceValue: (b, v) => ((NumberPickerView)b).Coerce((int)v), propertyChanged: (b, o, n) => ((NumberPickerView)b).ShowValue());

        public static readonly BindableProperty DefaultValueProperty =
            BindableProperty.Create(nameof(DefaultValue), typeof(int), typeof(NumberPickerView), 0, propertyChanged: (b, o, n) => ((NumberPickerView)b).ActualValue = (int)n);

        public static readonly BindableProperty MinValueProperty =
            BindableProperty.Create(nameof(MinValue), typeof(int), typeof(NumberPickerView), 0, propertyChanged: (b, o, n) => ((NumberPickerView)b).LimitsChanged());

        public static readonly BindableProperty MaxValueProperty =
            BindableProperty.Create(nameof(MaxValue), typeof(int), typeof(NumberPickerView), int.MaxValue, propertyChanged: (b, o, n) => ((NumberPickerView)b).LimitsChanged());

        public static readonly BindableProperty IsCircularProperty =
            BindableProperty.Create(nameof(IsCircular), typeof(bool), typeof(NumberPickerView), false);

        public static readonly BindableProperty IsReadOnlyProperty =
            BindableProperty.Create(nameof(IsReadOnly), typeof(bool), typeof(NumberPickerView), true, propertyChanged: (b, o, n) => ((NumberPickerView)b).valueEntry.IsReadOnly = (bool)n);

        public static readonly BindableProperty HorizontalSizeProperty =
            BindableProperty.Create(nameof(HorizontalSize), typeof(double), typeof(NumberPickerView), -1d, propertyChanged: (b, o, n) => ((NumberPickerView)b).WidthRequest = (double)n);

        public static readonly BindableProperty VerticalSizeProperty =
            BindableProperty.Create(nameof(VerticalSize), typeof(double), typeof(NumberPickerView), -1d, propertyChanged: (b, o, n) => ((NumberPickerView)b).HeightRequest = (double)n);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(NumberPickerView), 20d, propertyChanged: (b, o, n) => ((NumberPickerView)b).valueEntry.FontSize = (double)n);

        public int ActualValue
        {
            get => (int)GetValue(ActualValueProperty);
            set => SetValue(ActualValueProperty, value);
        }

        public int DefaultValue
        {
            get => (int)GetValue(DefaultValueProperty);
            set => SetValue(DefaultValueProperty, value);
        }

        public int MinValue
        {
            get => (int)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public int MaxValue
        {
            get => (int)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public bool IsCircular
        {
            get => (bool)GetValue(IsCircularProperty);
            set => SetValue(IsCircularProperty, value);
        }

        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        public double HorizontalSize
        {
            get => (double)GetValue(HorizontalSizeProperty);
            set => SetValue(HorizontalSizeProperty, value);
        }

        public double VerticalSize
        {
            get => (double)GetValue(VerticalSizeProperty);
            set => SetValue(VerticalSizeProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        private readonly Button btnUp;
        private readonly Entry valueEntry;
        private readonly Button btnDown;

        public NumberPickerView()
        {
            Spacing = 0;
            btnUp = new Button { Text = "+", TextColor = Color.Black, BackgroundColor = Color.Transparent };
            valueEntry = new Entry
            {
                Keyboard = Keyboard.Numeric,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                FontSize = FontSize,
                IsReadOnly = IsReadOnly,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnDown = new Button { Text = "-", TextColor = Color.Black, BackgroundColor = Color.Transparent };

            btnUp.Clicked += (s, e) => Step(1);
            btnDown.Clicked += (s, e) => Step(-1);
            valueEntry.Unfocused += (s, e) => ValueTyped();
            valueEntry.Completed += (s, e) => ValueTyped();

            Children.Add(btnUp);
            Children.Add(valueEntry);
            Children.Add(btnDown);
            ShowValue();
        }

        /// <summary>
        /// Fija el valor inicial y los límites.
        /// </summary>
        public void SetValues(int start, int max, int min)
        {
            MinValue = min;
            MaxValue = max;
            ActualValue = start;
        }

        public void SetValue(int value)
        {
            ActualValue = value;
        }

        private void Step(int delta)
        {
            if (!IsEnabled)
                return;

            long next = (long)ActualValue + delta;
            if (next > MaxValue)
                next = IsCircular ? MinValue : MaxValue;
            else if (next < MinValue)
                next = IsCircular ? MaxValue : MinValue;

            ActualValue = (int)next;
        }

        private void ValueTyped()
        {
            if (int.TryParse(valueEntry.Text, out int typed))
                ActualValue = typed;
            ShowValue();
        }

        private int Coerce(int value)
        {
            if (MaxValue < MinValue)
                return value;
            return Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        private void LimitsChanged()
        {
            ActualValue = Coerce(ActualValue);
        }

        private void ShowValue()
        {
            if (valueEntry != null)
                valueEntry.Text = ActualValue.ToString();
        }
    }
}
