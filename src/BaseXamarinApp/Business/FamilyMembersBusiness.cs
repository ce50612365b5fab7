/*
 * Lists, deletes, checks and saves a customer's family members through RestCommonService.Current,
 * and fetches the relationship choices. Each method forwards its arguments and returns the
 * service's result unchanged. None of them awaits, so the work finishes before the task comes
 * back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Business.Common;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    public class FamilyMembersBusiness : IFamilyMembersBusiness
    {
        #region Family members

        public async Task<List<FamilyMembersModel>> GetFamilyMembersList(string customername, string apikey, string queryParameter)
        {
            var getFamilyMembersList = RestCommonService.Current.GetFamilyMembersList(
                   customername, apikey, queryParameter);
            return getFamilyMembersList;
        }

        public async Task<bool> DeleteFamilyMember(string customername, string apikey, string queryParameter)
        {
            // The bool comes straight from the service; this layer adds no check of its own.
            var deleteFamilyMember = RestCommonService.Current.DeleteFamilyMember(
                   customername, apikey, queryParameter);
            return deleteFamilyMember;
        }

        public async Task<bool> GetEnrolledMembers(string customername, string apikey, string queryParameter)
        {
            var getEnrolledMembers = RestCommonService.Current.GetEnrolledMembers(
                   customername, apikey, queryParameter);
            return getEnrolledMembers;
        }

        public async Task<IEnumerable<RelationshipModel>> GetRelationship(string customername, string apikey)
        {
            // Unlike the other calls here, this one takes no queryParameter; only the customer
            // name and key reach the service.
            var getRelationship = RestCommonService.Current.GetRelationship(customername, apikey);
            return getRelationship;
        }

        public async Task<bool> SaveFamilyMember(string json)
        {
            // The caller's JSON is sent on unchanged, so building the request body is the caller's
            // job.
            var saveFamilyMember = RestCommonService.Current.SaveFamilyMember(json);
            return saveFamilyMember;
        }
        #endregion
    }
}
