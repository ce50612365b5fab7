/*
 * Forwards both membership calls to the static RestCommonService.Current, whose methods return
 * their values directly. Each returned task is therefore already complete and carries the
 * service's result unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class MembershipBusiness : IMembershipBusiness
    {
        #region Membership

        public async Task<IEnumerable<MembershipGroupModel>> GetMembershipList(string customername, string apikey)
        {
            var getMembershipList = RestCommonService.Current.GetMembershipList(customername, apikey);
            return getMembershipList;
        }

        /// <summary>
        /// The query fragment goes on as given; the membership id it carries is not read or checked
        /// here.
        /// </summary>
        public async Task<IEnumerable<MemberhipPaymentModel>> GetMembershipPaymentOptions(string customername, string apikey, string queryParameter)
        {
            var getMembershipPaymentOptions = RestCommonService.Current.GetMembershipPaymentOptions(
                   customername, apikey, queryParameter);
            return getMembershipPaymentOptions;
        }
        #endregion
    }
}
