// Stand-in for the CarouselView.FormsPlugin package, which NuGet does not serve here: a carousel
// that makes one view per item of ItemsSource from ItemTemplate and keeps them as its children,
// so they join the visual tree. Position only records the page shown; nothing slides here.
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public class CarouselViewControl : Layout<View>
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).CreateItemViews());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CarouselViewControl)bindable).CreateItemViews());

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0);

        /// <summary>
        /// ShowIndicators, ShowArrows, InterPageSpacing and both arrow colours are only stored in
        /// this stub and change nothing on screen, unlike the plugin, which draws page dots, arrow
        /// buttons and gaps between pages from them.
        /// </summary>
        public static readonly BindableProperty ShowIndicatorsProperty =
            BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);

        public static readonly BindableProperty ShowArrowsProperty =
            BindableProperty.Create(nameof(ShowArrows), typeof(bool), typeof(CarouselViewControl), false);

        public static readonly BindableProperty InterPageSpacingProperty =
            BindableProperty.Create(nameof(InterPageSpacing), typeof(int), typeof(CarouselViewControl), 0);

        public static readonly BindableProperty ArrowsBackgroundColorProperty =
            BindableProperty.Create(nameof(ArrowsBackgroundColor), typeof(Color), typeof(CarouselViewControl), Color.Default);

        public static readonly BindableProperty ArrowsTintColorProperty =
            BindableProperty.Create(nameof(ArrowsTintColor), typeof(Color), typeof(CarouselViewControl), Color.Default);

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

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public bool ShowIndicators
        {
            get => (bool)GetValue(ShowIndicatorsProperty);
            set => SetValue(ShowIndicatorsProperty, value);
        }

        public bool ShowArrows
        {
            get => (bool)GetValue(ShowArrowsProperty);
            set => SetValue(ShowArrowsProperty, value);
        }

        public int InterPageSpacing
        {
            get => (int)GetValue(InterPageSpacingProperty);
            set => SetValue(InterPageSpacingProperty, value);
        }

        public Color ArrowsBackgroundColor
        {
            get => (Color)GetValue(ArrowsBackgroundColorProperty);
            set => SetValue(ArrowsBackgroundColorProperty, value);
        }

        public Color ArrowsTintColor
        {
            get => (Color)GetValue(ArrowsTintColorProperty);
            set => SetValue(ArrowsTintColorProperty, value);
        }

        // Every page takes the whole area of the carousel.
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            foreach (View child in Children)
            {
                LayoutChildIntoBoundingRegion(child, new Rectangle(x, y, width, height));
            }
        }

        private void CreateItemViews()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }

            // Every page is made at once, and all are made again on any change of ItemsSource or
            // ItemTemplate; items added to or removed from an ObservableCollection leave the pages
            // as they were, unlike the plugin, which follows the collection's changes.
            foreach (object item in ItemsSource)
            {
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
