using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The forms and agreements the customer must fill in before booking an item; either list may
    /// be null.
    /// </summary>
    public class ItemFormsAgreementsModel
    {
        public List<FormsAgreementModel> FormsList { get; set; }
        public List<FormsAgreementModel> AgreementsList { get; set; }
    }
}
