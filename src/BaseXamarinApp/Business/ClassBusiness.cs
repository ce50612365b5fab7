/*
 * Serves the class pages: listing class groups, sessions, add-ons, types and payment options, the
 * customer's class packages and memberships, fetching an item's forms and agreements, and saving a
 * guest member. Every method passes its arguments straight to RestCommonService.Current and
 * returns the answer in a task that is already complete, because nothing is awaited. An HTTP
 * failure is kept in that task until the caller awaits it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class ClassBusiness : IClassBusiness
    {
        #region Class

        /// <summary>
        /// Class groups are read through the service's GroupJsonConverter: when ClassGroupModel
        /// derives from a List, the group's own fields fill the model and its "Items" rows become
        /// its elements.
        /// </summary>
        public async Task<IEnumerable<ClassGroupModel>> GetClassList(string customername, string apikey, string queryParameter)
        {
            var getClassList = RestCommonService.Current.GetClassList(
                   customername, apikey, queryParameter);
            return getClassList;
        }

        public async Task<IEnumerable<MembershipByCustomerIdModel>> GetMembershipByCustomerId(string customername, string apikey, string queryParameter)
        {
            var getMembershipByCustomerId = RestCommonService.Current.GetMembershipByCustomerId(
                   customername, apikey, queryParameter);
            return getMembershipByCustomerId;
        }

        /// <summary>
        /// Returns one model, not a list, so the portal's answer must be a single JSON object or
        /// null.
        /// </summary>
        public async Task<ItemFormsAgreementsModel> GetFromsAgreementsByItemId(string customername, string apikey, string queryParameter)
        {
            var getFromsAgreementsByItemId = RestCommonService.Current.GetFromsAgreementsByItemId(
                   customername, apikey, queryParameter);
            return getFromsAgreementsByItemId;
        }

        public async Task<IEnumerable<ClassSessionModel>> GetClassSessionList(string customername, string apikey, string queryParameter)
        {
            var getClassSessionList = RestCommonService.Current.GetClassSessionList(
                   customername, apikey, queryParameter);
            return getClassSessionList;
        }

        public async Task<IEnumerable<ClassPaymentOptionModel>> GetClassPaymentOptions(string customername, string apikey, string queryParameter)
        {
            var getClassPaymentOptions = RestCommonService.Current.GetClassPaymentOptions(
                   customername, apikey, queryParameter);
            return getClassPaymentOptions;
        }

        public async Task<IEnumerable<ClassAddOnsModel>> GetClassAddOns(string customername, string apikey, string queryParameter)
        {
            var getClassAddOns = RestCommonService.Current.GetClassAddOns(
                   customername, apikey, queryParameter);
            return getClassAddOns;
        }

        public async Task<IEnumerable<ClassPackagesModel>> GetClassPackageListByCustomerId(string customername, string apikey, string queryParameter)
        {
            var getClassPackageListByCustomerId = RestCommonService.Current.GetClassPackageListByCustomerId(
                   customername, apikey, queryParameter);
            return getClassPackageListByCustomerId;
        }

        /// <summary>
        /// Takes no query fragment; the service sends an empty one, so only the request type and
        /// credentials go out.
        /// </summary>
        public async Task<IEnumerable<ClassTypeModel>> GetClassType(string customername, string apikey)
        {
            var getClassType = RestCommonService.Current.GetClassType(customername, apikey);
            return getClassType;
        }

        /// <summary>
        /// The JSON is posted unchanged, so the caller must put the requestType and credentials
        /// into it.
        /// </summary>
        public async Task<string> SaveClassGuestMember(string json)
        {
            var saveClassGuestMember = RestCommonService.Current.SaveClassGuestMember(json);
            return saveClassGuestMember;
        }
        #endregion
    }
}
