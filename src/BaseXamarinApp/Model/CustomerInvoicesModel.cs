using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// An invoice of the customer, as listed on the invoice and outstanding balance pages.
    /// </summary>
    public class CustomerInvoicesModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        public int InvoiceId { get; set; }
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Used to sort the list, newest first; InvocideDisplayDate is what is shown.
        /// </summary>
        public DateTime InvoiceDate { get; set; }

        public string InvocideDisplayDate { get; set; }
        public double Amount { get; set; }

        /// <summary>
        /// "Paid" (any case) for a paid invoice; any other value counts as unpaid.
        /// </summary>
        public string PaymentStatus { get; set; }

        /// <summary>
        /// Whether the row offers the tick for paying it.
        /// </summary>
        public bool ShowPayButton { get; set; }

        /// <summary>
        /// Ticked for payment; only ticked invoices count toward the amount to pay.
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
                OnPropertyChanged(nameof(IsNotSelected));
            }
        }

        public bool IsNotSelected => !IsSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
