using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// Class data calls used by the class pages. Every queryParameter is a fragment beginning
    /// with "&amp;", sent on unchanged.
    /// </summary>
    public interface IClassBusiness
    {
        #region Class

        /// <summary>
        /// Classes in groups. The list page passes "" (all) or a fragment; the item page passes
        /// "&amp;classId=..".
        /// </summary>
        Task<IEnumerable<ClassGroupModel>> GetClassList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<MembershipByCustomerIdModel>> GetMembershipByCustomerId(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;customerId=..&amp;itemId=&lt;classId&gt;&amp;itemType=class".
        /// </summary>
        Task<ItemFormsAgreementsModel> GetFromsAgreementsByItemId(string customername, string apikey, string queryParameter);
        Task<IEnumerable<ClassSessionModel>> GetClassSessionList(string customername, string apikey, string queryParameter);
        Task<IEnumerable<ClassPaymentOptionModel>> GetClassPaymentOptions(string customername, string apikey, string queryParameter);
        Task<IEnumerable<ClassAddOnsModel>> GetClassAddOns(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The customer's packages that can pay for this class; the page offers to redeem the
        /// first one.
        /// </summary>
        Task<IEnumerable<ClassPackagesModel>> GetClassPackageListByCustomerId(string customername, string apikey, string queryParameter);
        Task<IEnumerable<ClassTypeModel>> GetClassType(string customername, string apikey);
        /// <summary>
        /// Posts the caller's "saveGuestMember" JSON. Returns the new guest's id, or a message
        /// when the guest is already there.
        /// </summary>
        Task<string> SaveClassGuestMember(string json);
        #endregion
    }
}
