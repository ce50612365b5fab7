using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A customer's card: a saved one as the portal lists it, or a new one typed on the payment
    /// page.
    /// </summary>
    public class CardDetailsModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        /// <summary>
        /// The saved card's id as text; empty or "0" for a newly typed card.
        /// </summary>
        public string CardId { get; set; }

        public string HolderName { get; set; }

        /// <summary>
        /// The full number of a typed card; the checkout shows its last four digits.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// The masked number shown in the saved-card lists.
        /// </summary>
        public string CardNumberDisplay { get; set; }

        public string CardExpiresDisplayName { get; set; }

        /// <summary>
        /// E.g. "VISA" or "MasterCard".
        /// </summary>
        public string CardType { get; set; }

        public string ExpiryMonth { get; set; }
        public string ExpiryYear { get; set; }
        public string CVV { get; set; }
        public string Gateway { get; set; }

        /// <summary>
        /// Whether the portal should keep a typed card for later.
        /// </summary>
        public bool SaveCard { get; set; }

        public bool IsDefalutCard { get; set; }

        /// <summary>
        /// Whether the customer may delete this saved card.
        /// </summary>
        public bool IsDeleteCard { get; set; }

        public Color CellBakgroundColor { get; set; }

        /// <summary>
        /// The card chosen for payment; the list shows the check icon on it and the add icon on
        /// the others.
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
                OnPropertyChanged(nameof(IsCheckIconVisible));
                OnPropertyChanged(nameof(IsAddIconVisible));
            }
        }

        public bool IsCheckIconVisible => IsSelected;

        public bool IsAddIconVisible => !IsSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
