/*
 * Declares the membership reads. The grouped list takes only the customer name and API key, while
 * payment options also take a query fragment naming one membership, so options are fetched per
 * membership.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public interface IMembershipBusiness
    {
        #region Membership

        /// <summary>
        /// Memberships in groups.
        /// </summary>
        Task<IEnumerable<MembershipGroupModel>> GetMembershipList(string customername, string apikey);
        /// <summary>
        /// The pages pass "&amp;membershipId=..".
        /// </summary>
        Task<IEnumerable<MemberhipPaymentModel>> GetMembershipPaymentOptions(string customername, string apikey, string queryParameter);
        #endregion
    }
}
