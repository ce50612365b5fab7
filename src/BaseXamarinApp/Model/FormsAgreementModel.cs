namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A form or agreement the customer fills in on a web page before booking. The form pages
    /// show them in Sequence order, starting at 1.
    /// </summary>
    public class FormsAgreementModel
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// "form" or "agreement".
        /// </summary>
        public string Type { get; set; }

        public int Sequence { get; set; }

        /// <summary>
        /// The address of the page to fill in.
        /// </summary>
        public string WebVwURLSource { get; set; }

        public string WebViewUrl { get; set; }

        /// <summary>
        /// "YES" when a form may be skipped; agreements use SkipForm instead.
        /// </summary>
        public string CanSkip { get; set; }

        public bool SkipForm { get; set; }

        /// <summary>
        /// The form cannot be filled in online; an appointment booking then skips the form pages.
        /// </summary>
        public bool NoOnline { get; set; }

        /// <summary>
        /// Set on the device once the customer has submitted the form.
        /// </summary>
        public bool IsSubmitted { get; set; }

        public bool IsNotSubmitted => !IsSubmitted;
    }
}
