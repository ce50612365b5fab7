/*
 * Holds ten tile settings as plain settable properties with no logic. Each tile repeats the same
 * triple of an on flag, a title and an order position, so a new tile needs all three members.
 */
namespace BaseXamarinApp.Model
{
    /// <summary>
    /// Which dashboard tiles the business shows. For each tile: whether it is on, its title, and
    /// its place in the tile order.
    /// </summary>
    public class DashboardConfigurationModel
    {
        /// <summary>
        /// An unset flag defaults to false, which leaves the tile off.
        /// </summary>
        public bool OutStandingBalance { get; set; }
        /// <summary>
        /// An unset title stays null.
        /// </summary>
        public string OutStandingBalanceDisplayName { get; set; }
        /// <summary>
        /// An unset position is 0, which falls outside the 1-based run that DashboardModel.Sequence
        /// expects.
        /// </summary>
        public int OutStandingBalanceSequence { get; set; }

        public bool PendingFroms { get; set; }
        public string PendingFromsDisplayName { get; set; }
        public int PendingFromsSequence { get; set; }

        public bool Annoucements { get; set; }
        public string AnnoucementsDisplayName { get; set; }
        public int AnnoucementsSequence { get; set; }

        public bool UpdateCreditcard { get; set; }
        public string UpdateCreditcardDisplayName { get; set; }
        public int UpdateCreditcardSequence { get; set; }

        public bool UpcomingSchedules { get; set; }
        public string UpcomingSchedulesDisplayName { get; set; }
        public int UpcomingSchedulesSequence { get; set; }

        public bool Barcode { get; set; }
        public string BarcodeDisplayName { get; set; }
        public int BarcodeSequence { get; set; }

        public bool SocialMedia { get; set; }
        public string SocialMediaDisplayName { get; set; }
        public int SocialMediaSequence { get; set; }

        public bool ContactandHours { get; set; }
        public string ContactandHoursDisplayName { get; set; }
        public int ContactandHoursSequence { get; set; }

        public bool MembershipInformation { get; set; }
        public string MembershipInformationDisplayName { get; set; }
        public int MembershipInformationSequence { get; set; }

        /// <summary>
        /// FormsOrAgreements is the tenth and last triple.
        /// </summary>
        public bool FormsOrAgreements { get; set; }
        public string FormsOrAgreementsDisplayName { get; set; }
        public int FormsOrAgreementsSequence { get; set; }
    }
}
