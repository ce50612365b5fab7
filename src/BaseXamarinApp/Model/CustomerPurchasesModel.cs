using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// One purchased item of the customer (appointment, class, package, membership, ...), one row
    /// of a page of the purchases list.
    /// </summary>
    public class CustomerPurchasesModel : INotifyPropertyChanged
    {
        private bool _expand;
        private bool _showpopup;

        /// <summary>
        /// Total number of purchases over all pages; the page reads it from the first row.
        /// </summary>
        public string PurchaseCount { get; set; }

        /// <summary>
        /// A module type such as "appointment"; only appointments can be rescheduled or cancelled.
        /// </summary>
        public string ItemType { get; set; }

        public string ItemName { get; set; }

        /// <summary>
        /// For an appointment, the appointment id used to reschedule or cancel it.
        /// </summary>
        public string EnrollmentId { get; set; }

        /// <summary>
        /// For an appointment, its service id.
        /// </summary>
        public string ItemId { get; set; }

        public string Location { get; set; }
        public string LocationId { get; set; }
        public string StaffResource { get; set; }
        public string ResourceId { get; set; }

        /// <summary>
        /// Empty when there is no invoice to show.
        /// </summary>
        public string InvoiceId { get; set; }

        public List<MyPurchasesPackageItemsModel> MyPurchasesPackageItemsList { get; set; }
        public List<MyPurchasesMembershipItemsModel> MembershipItemsList { get; set; }

        /// <summary>
        /// Whether the row shows its details.
        /// </summary>
        public bool Expand
        {
            get { return _expand; }
            set
            {
                if (_expand == value)
                {
                    return;
                }
                _expand = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Whether the row shows its action menu.
        /// </summary>
        public bool Showpopup
        {
            get { return _showpopup; }
            set
            {
                if (_showpopup == value)
                {
                    return;
                }
                _showpopup = value;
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
