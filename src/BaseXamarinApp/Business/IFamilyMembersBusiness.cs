using System.Collections.Generic;
using System.Threading.Tasks;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business
{
    /// <summary>
    /// The customer's family members. Every queryParameter is a fragment beginning with
    /// "&amp;", sent on unchanged.
    /// </summary>
    public interface IFamilyMembersBusiness
    {
        #region Family members

        /// <summary>
        /// A List, as some callers add to or remove from the result.
        /// </summary>
        Task<List<FamilyMembersModel>> GetFamilyMembersList(string customername, string apikey, string queryParameter);
        /// <summary>
        /// The page passes "&amp;customerId=..&amp;memberId=..". True when deleted.
        /// </summary>
        Task<bool> DeleteFamilyMember(string customername, string apikey, string queryParameter);
        /// <summary>
        /// True when the given member is already booked on any of the given sessions; the pages
        /// pass "&amp;customerId=..&amp;memberId=..&amp;classId=..&amp;sessionId=&lt;ids, comma separated&gt;".
        /// </summary>
        Task<bool> GetEnrolledMembers(string customername, string apikey, string queryParameter);
        Task<IEnumerable<RelationshipModel>> GetRelationship(string customername, string apikey);
        /// <summary>
        /// Posts the caller's "saveFamilyMember" JSON; true when saved.
        /// </summary>
        Task<bool> SaveFamilyMember(string json);
        #endregion
    }
}
