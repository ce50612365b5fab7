using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One of the customer's saved addresses, as the address lists show it and the checkout
    /// takes it as the shipping or billing address.
    /// </summary>
    public class DisplayAddressDetailsModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        public int AddressId { get; set; }

        /// <summary>
        /// The kind of address: "Home", "Business", "Office" or "Other".
        /// </summary>
        public string Type { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// The whole address as one text. Entries without it are left out of the lists.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The address as the manage-addresses list shows it.
        /// </summary>
        public string DisplayAddressDetails { get; set; }

        public bool DefaultShipping { get; set; }
        public bool DefaultBilling { get; set; }
        public Color CellBakgroundColor { get; set; }
        public Color CellItemTextColor { get; set; }

        /// <summary>
        /// The address chosen in a list; its radio button and edit icon are bound to it.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
