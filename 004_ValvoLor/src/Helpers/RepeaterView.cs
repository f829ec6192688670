using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace ValvoLor.Helpers
{
    /// <summary>
    /// Lista sin scroll: crea una fila (hija del StackLayout) por cada elemento de ItemsSource
    /// con ItemTemplate, de modo que Children[i] es la fila del elemento i.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null, propertyChanged: ItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null, propertyChanged: (b, o, n) => ((RepeaterView)b).Populate());

        public static readonly BindableProperty ItemPathProperty =
            BindableProperty.Create(nameof(ItemPath), typeof(string), typeof(RepeaterView), null, propertyChanged: (b, o, n) => ((RepeaterView)b).Populate());

        public static readonly BindableProperty DefaultValueProperty =
            BindableProperty.Create(nameof(DefaultValue), typeof(string), typeof(RepeaterView), null, propertyChanged: (b, o, n) => ((RepeaterView)b).Populate());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Propiedad del elemento que se muestra en la fila cuando no hay ItemTemplate.
        /// </summary>
        public string ItemPath
        {
            get => (string)GetValue(ItemPathProperty);
            set => SetValue(ItemPathProperty, value);
        }

        /// <summary>
        /// Texto que se muestra cuando ItemsSource no tiene elementos.
        /// </summary>
        public string DefaultValue
        {
            get => (string)GetValue(DefaultValueProperty);
            set => SetValue(DefaultValueProperty, value);
        }

        public RepeaterView()
        {
            Spacing = 0;
        }

        static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var repeater = (RepeaterView)bindable;

            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= repeater.ItemsSource_CollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += repeater.ItemsSource_CollectionChanged;

            repeater.Populate();
        }

        void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(Populate);
        }

        void Populate()
        {
            Children.Clear();

            bool hasItems = false;
            if (ItemsSource != null)
            {
                foreach (var item in ItemsSource)
                {
                    hasItems = true;
                    Children.Add(CreateRow(item));
                }
            }

            if (!hasItems && !string.IsNullOrEmpty(DefaultValue))
                Children.Add(new Label { Text = DefaultValue });
        }

        View CreateRow(object item)
        {
            var template = ItemTemplate;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, this);

            View view = null;
            if (template != null)
            {
                var content = template.CreateContent();
                view = content is ViewCell cell ? cell.View : content as View;
            }
            if (view == null)
            {
                var label = new Label();
                if (!string.IsNullOrEmpty(ItemPath))
                    label.SetBinding(Label.TextProperty, new Binding(ItemPath));
                else
                    label.SetBinding(Label.TextProperty, new Binding("."));
                view = label;
            }

            view.BindingContext = item;
            return view;
        }
    }
}
