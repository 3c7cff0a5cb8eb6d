/*
 * Generic multi-select page that wraps each given item in a SelectableItem. It shows them in a
 * ListView whose rows bind a label to the item's Name and a Switch to IsSelected. Switch.IsToggled
 * binds two-way by default, so flipping a switch updates its wrapper, and GetSelection then reads
 * the flags back.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AlarmClock
{
    /// <summary>
    /// Lists the items by Name, each with a switch; GetSelection gives the switched-on items.
    /// </summary>
    public class SelectMultipleBasePage<T> : ContentPage
    {
        public class SelectableItem
        {
            public T Item { get; set; }
            public bool IsSelected { get; set; }
        }

        readonly List<SelectableItem> items;

        public SelectMultipleBasePage(List<T> items)
        {
            // The wrappers are built once and kept, so switch states last for the page's lifetime;
            // the caller's list is only read.
            this.items = items.Select(item => new SelectableItem { Item = item }).ToList();
            Content = new ListView
            {
                ItemsSource = this.items,
                ItemTemplate = new DataTemplate(() =>
                {
                    var name = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
                    // The path is resolved by reflection at run time, so T needs a Name property
                    // for the label to show text.
                    name.SetBinding(Label.TextProperty, "Item.Name");
                    var selected = new Switch();
                    selected.SetBinding(Switch.IsToggledProperty, "IsSelected");
                    return new ViewCell
                    {
                        View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(20, 0), Children = { name, selected } }
                    };
                })
            };
        }

        /// <summary>
        /// The items whose switch is on, in list order.
        /// </summary>
        public List<T> GetSelection()
        {
            return items.Where(item => item.IsSelected).Select(item => item.Item).ToList();
        }
    }
}
