/*
 * Maps each named portal request onto one HTTP exchange and one deserialized answer. Each public
 * method fixes a request type and picks a private sender: Read builds a GET address from the
 * request type, the escaped credentials and the caller's raw query fragment; Write(json) posts a
 * body the caller built whole; the values overload of Write merges an object's fields with a
 * request type and the credentials, then posts through Write(json). All paths end in Answer, which
 * throws on a non-success status and otherwise parses the body with settings that include
 * GroupJsonConverter. AppConfigs.AppUrl must be set before the first call.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BaseXamarinApp.Model;

namespace BaseXamarinApp.Business.Common
{
    /// <summary>
    /// The app's one way to the business's portal, {AppConfigs.AppUrl}/api/mobile. A read sends
    /// requestType, apiUsername and apiKey, then the caller's query fragment as the caller built it;
    /// a write posts the caller's JSON, which names its own requestType. Every call is synchronous
    /// and answers the JSON of the model the caller expects. A failed call throws, so the page's own
    /// catch shows its alert.
    /// </summary>
    public class RestCommonService
    {
        /// <summary>
        /// One client is shared by every call and never disposed, so connections are reused; no
        /// Timeout is set, so HttpClient's default of 100 seconds bounds each request.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Used for every answer, so group models anywhere in a response, including inside lists,
        /// are read by GroupJsonConverter instead of being expected as plain JSON arrays.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { Converters = { new GroupJsonConverter() } };

        /// <summary>
        /// The instance has no fields; all state is static, so Current only gives the business
        /// classes an object to call through.
        /// </summary>
        public static RestCommonService Current { get; } = new RestCommonService();

        /// <summary>
        /// Evaluated on every call, so a change to AppConfigs.AppUrl takes effect on the next
        /// request. A trailing slash is dropped first: a base of ".../portal/" or ".../portal" both
        /// give ".../portal/api/mobile". A null AppUrl makes TrimEnd throw NullReferenceException.
        /// </summary>
        static string Address => AppConfigs.AppUrl.TrimEnd('/') + "/api/mobile";

        /// <summary>
        /// GET {address}?requestType=..&amp;apiUsername=..&amp;apiKey=..{query}; the query starts with
        /// "&amp;" or is empty.
        /// </summary>
        T Read<T>(string requestType, string customername, string apikey, string query)
        {
            // Example: request type "getCartCount", user "a b", key "k" and query "&id=5" give
            // "?requestType=getCartCount&apiUsername=a%20b&apiKey=k&id=5". Only the first three
            // values are escaped here; the fragment is appended verbatim, and null credentials
            // become empty values.
            var url = Address + "?requestType=" + Uri.EscapeDataString(requestType)
                + "&apiUsername=" + Uri.EscapeDataString(customername ?? "")
                + "&apiKey=" + Uri.EscapeDataString(apikey ?? "") + query;
            // Blocks the calling thread until the whole response has arrived; GetResult rethrows a
            // transport failure as the original exception, not wrapped in an AggregateException.
            var response = client.GetAsync(url).GetAwaiter().GetResult();
            return Answer<T>(response);
        }

        /// <summary>
        /// POSTs the caller's JSON as it is.
        /// </summary>
        T Write<T>(string json)
        {
            // The body is sent UTF-8 encoded with content type application/json; a null json makes
            // StringContent throw ArgumentNullException before anything is sent.
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            // Posts to the bare address with no query string, so every value the portal needs,
            // request type included, must be inside the body.
            var response = client.PostAsync(Address, content).GetAwaiter().GetResult();
            return Answer<T>(response);
        }

        /// <summary>
        /// POSTs values that the caller handed separately, as JSON with a requestType of this
        /// service's own and the caller's credentials.
        /// </summary>
        T Write<T>(string requestType, string customername, string apikey, object values)
        {
            // The values must serialize to a JSON object; FromObject throws for one that
            // serializes to a string or an array. A null values object gives a body holding just
            // the three fields set below.
            var payload = values == null ? new JObject() : JObject.FromObject(values);
            // These three are assigned after the values are copied, so they replace any same-named
            // fields of the values object; for GetInventoryByOption this writes the model's own
            // requestType and credentials back over themselves.
            payload["requestType"] = requestType;
            payload["apiUsername"] = customername;
            payload["apiKey"] = apikey;
            // Written without whitespace and handed to the raw-JSON overload, so both writes share
            // one send and answer path.
            return Write<T>(payload.ToString(Formatting.None));
        }

        #region Appointment, class, membership, package, product, cart, family members

        /// <summary>
        /// The third argument is the caller's query fragment, as for every read here.
        /// </summary>
        public IEnumerable<AppointmentItemModel> RetrieveCategoryListAppointment(string customername, string apikey, string queryParameter)
        {
            // Json.NET fills a List behind the IEnumerable, so the result can be enumerated more
            // than once without another request; the body must be a JSON array or null, since an
            // object fails to parse.
            return Read<IEnumerable<AppointmentItemModel>>("getAppointmentCategoryList", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentItemModel> RetrieveAppointmentServiceList(string customername, string apikey, string queryParameter)
        {
            // The appointment list reads below all use this same Read path; only the request type
            // and the row model change, so adding a list needs just a new request name and model.
            return Read<IEnumerable<AppointmentItemModel>>("getAppointmentServiceList", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentProviderItemModel> RetrieveAppointmentProviderList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentProviderItemModel>>("getAppointmentProviderList", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentAddOnItemModel> RetrieveAppointmentAddOnList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentAddOnItemModel>>("getAppointmentAddOnList", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentSlotItemModel> RetrieveAppointmentSlotList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentSlotItemModel>>("getAppointmentSlotList", customername, apikey, queryParameter);
        }

        public IEnumerable<ScheduleAppointmentItemModel> ScheduleAppointmentPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName, string appointmentDate,
            string appointmentTime, string duration, string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode,
            string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot)
        {
            // Sent in the body rather than the address. The anonymous object's property names
            // become the JSON keys as spelled: noofPersons 2 goes as "noofPersons":2,
            // noAppointmentSlot as JSON true or false, and any null string argument as JSON null.
            return Write<IEnumerable<ScheduleAppointmentItemModel>>("scheduleAppointmentPOST", customername, apikey, new
            {
                locationId,
                serviceId,
                providerId,
                timeZoneId,
                timeZoneName,
                appointmentDate,
                appointmentTime,
                duration,
                addOnIds,
                commaSepratedFirstName,
                commaSepratedLastName,
                commaSepratedEmail,
                commaSepratedMobileNumber,
                commaSepratedCountryCode,
                commaSepratedNotes,
                noofPersons,
                purchaseNumber,
                noAppointmentSlot
            });
        }

        public IEnumerable<ScheduleAppointmentItemModel> ScheduleAppointmentWithNoSlotPOST(string customername, string apikey, string locationId, string serviceId, string providerId, string timeZoneId, string timeZoneName,
            string addOnIds, string commaSepratedFirstName, string commaSepratedLastName, string commaSepratedEmail, string commaSepratedMobileNumber, string commaSepratedCountryCode,
            string commaSepratedNotes, int noofPersons, string purchaseNumber, bool noAppointmentSlot)
        {
            // Differs from ScheduleAppointmentPOST only in what it leaves out: no appointmentDate,
            // appointmentTime or duration keys are sent, and the request type is its own.
            return Write<IEnumerable<ScheduleAppointmentItemModel>>("scheduleAppointmentWithNoSlotPOST", customername, apikey, new
            {
                locationId,
                serviceId,
                providerId,
                timeZoneId,
                timeZoneName,
                addOnIds,
                commaSepratedFirstName,
                commaSepratedLastName,
                commaSepratedEmail,
                commaSepratedMobileNumber,
                commaSepratedCountryCode,
                commaSepratedNotes,
                noofPersons,
                purchaseNumber,
                noAppointmentSlot
            });
        }

        /// <summary>
        /// Customer, past and upcoming appointments and the purchase history are four separate
        /// request types, each read into its own model list.
        /// </summary>
        public IEnumerable<CustomerAppointmentItemModel> RetrieveCustomerAppointments(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerAppointmentItemModel>>("getCustomerAppointments", customername, apikey, queryParameter);
        }

        public IEnumerable<HistoryAppointmentsItemModel> RetrieveHistoryAppointments(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<HistoryAppointmentsItemModel>>("getHistoryAppointments", customername, apikey, queryParameter);
        }

        public IEnumerable<UpcomingAppointmentsItemModel> RetrieveUpcomingAppointments(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<UpcomingAppointmentsItemModel>>("getUpcomingAppointments", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerAppointmentPurchaseItemModel> RetrieveCustomerAppointmentsPurchaseHistory(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerAppointmentPurchaseItemModel>>("getCustomerAppointmentPurchaseHistory", customername, apikey, queryParameter);
        }

        public IEnumerable<MaximumallowedpersonsModel> RetrieveMaxAllowedPersonsList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<MaximumallowedpersonsModel>>("getMaxAllowedPersonsList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// AppointmentGroupModel rows pass through GroupJsonConverter when the model derives from
        /// List or ObservableCollection, so each group's "Items" become its elements.
        /// </summary>
        public IEnumerable<AppointmentGroupModel> GetAppointmentList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentGroupModel>>("getAppointmentList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Called by both the appointment and the class business.
        /// </summary>
        public IEnumerable<MembershipByCustomerIdModel> GetMembershipByCustomerId(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<MembershipByCustomerIdModel>>("getMembershipByCustomerId", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentLocationItemModel> GetAppointmentLocationList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentLocationItemModel>>("getAppointmentLocationList", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentProductOptionsItemModel> GetAppointmentProductOptionsList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentProductOptionsItemModel>>("getAppointmentProductOptionsList", customername, apikey, queryParameter);
        }

        public IEnumerable<AvailabiltiyCalenderTimeZoneItemModel> GetCustomersViewAvailabiltiyCalenderTimeZone(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AvailabiltiyCalenderTimeZoneItemModel>>("getCustomersViewAvailabiltiyCalenderTimeZone", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentTimeZoneItemModel> GetAppointmentTimeZonesList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentTimeZoneItemModel>>("getAppointmentTimeZonesList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The 10-slot list and the new slot list share AppointmentSlotModelNew, so the portal must
        /// answer both in the same shape.
        /// </summary>
        public IEnumerable<AppointmentSlotModelNew> GetAppointmentSlotListWith10Slots(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentSlotModelNew>>("getAppointmentSlotListWith10Slots", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentSlotModelNew> GetAppointmentSlotListNew(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentSlotModelNew>>("getAppointmentSlotListNew", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The answer is a JSON array of date strings. It is read as strings first, so the JSON
        /// reader does not turn them into DateTime values; the caller casts each item to string.
        /// </summary>
        public System.Collections.ArrayList GetAppointmentUnAvailableSlots(string customername, string apikey, string queryParameter)
        {
            // A JSON null answer makes Read return null and the ArrayList constructor then throw
            // ArgumentNullException; an empty JSON array gives an empty ArrayList.
            return new System.Collections.ArrayList(Read<List<string>>("getAppointmentUnAvailableSlots", customername, apikey, queryParameter));
        }

        public IEnumerable<SpecialDateModel> GetResourceUnavailableList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<SpecialDateModel>>("getResourceUnavailableList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The body must be a JSON string literal; bare unquoted text fails to parse and throws.
        /// </summary>
        public string CheckSelectedSlot(string customername, string apikey, string queryParameter)
        {
            return Read<string>("checkSelectedSlot", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentProviderGroupModel> GetAppointmentProviderGroupList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentProviderGroupModel>>("getAppointmentProviderGroupList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The appointment-item counterpart of GetFromsAgreementsByItemId, which the class business
        /// calls; both answer a single ItemFormsAgreementsModel.
        /// </summary>
        public ItemFormsAgreementsModel GetFromsAgreementsByAppointmentItemId(string customername, string apikey, string queryParameter)
        {
            return Read<ItemFormsAgreementsModel>("getFromsAgreementsByAppointmentItemId", customername, apikey, queryParameter);
        }

        public IEnumerable<AppointmentPackagesItemModel> GetAppointmentPackagesList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentPackagesItemModel>>("getAppointmentPackagesList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Called by both the appointment and the family members business; a List, as the family
        /// members business returns one.
        /// </summary>
        public List<FamilyMembersModel> GetFamilyMembersList(string customername, string apikey, string queryParameter)
        {
            return Read<List<FamilyMembersModel>>("getFamilyMembersList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The caller's JSON is the whole request, so it must already name requestType and carry
        /// apiUsername and apiKey; nothing is added here.
        /// </summary>
        public string SaveAppointmentGuestMember(string json)
        {
            return Write<string>(json);
        }

        public IEnumerable<AppointmentPaymentOptionModel> GetAppointmentPaymentOptions(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AppointmentPaymentOptionModel>>("getAppointmentPaymentOptions", customername, apikey, queryParameter);
        }

        public IEnumerable<ClassGroupModel> GetClassList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ClassGroupModel>>("getClassList", customername, apikey, queryParameter);
        }

        public ItemFormsAgreementsModel GetFromsAgreementsByItemId(string customername, string apikey, string queryParameter)
        {
            return Read<ItemFormsAgreementsModel>("getFromsAgreementsByItemId", customername, apikey, queryParameter);
        }

        public IEnumerable<ClassSessionModel> GetClassSessionList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ClassSessionModel>>("getClassSessionList", customername, apikey, queryParameter);
        }

        public IEnumerable<ClassPaymentOptionModel> GetClassPaymentOptions(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ClassPaymentOptionModel>>("getClassPaymentOptions", customername, apikey, queryParameter);
        }

        public IEnumerable<ClassAddOnsModel> GetClassAddOns(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ClassAddOnsModel>>("getClassAddOns", customername, apikey, queryParameter);
        }

        public IEnumerable<ClassPackagesModel> GetClassPackageListByCustomerId(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ClassPackagesModel>>("getClassPackageListByCustomerId", customername, apikey, queryParameter);
        }

        /// <summary>
        /// With an empty query the address ends right after the apiKey value.
        /// </summary>
        public IEnumerable<ClassTypeModel> GetClassType(string customername, string apikey)
        {
            return Read<IEnumerable<ClassTypeModel>>("getClassType", customername, apikey, "");
        }

        /// <summary>
        /// Same raw post as SaveAppointmentGuestMember; only the caller's JSON tells the portal
        /// which request it is.
        /// </summary>
        public string SaveClassGuestMember(string json)
        {
            return Write<string>(json);
        }

        /// <summary>
        /// Membership, package and product lists take no query fragment and are read as group
        /// models through GroupJsonConverter.
        /// </summary>
        public IEnumerable<MembershipGroupModel> GetMembershipList(string customername, string apikey)
        {
            return Read<IEnumerable<MembershipGroupModel>>("getMembershipList", customername, apikey, "");
        }

        public IEnumerable<MemberhipPaymentModel> GetMembershipPaymentOptions(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<MemberhipPaymentModel>>("getMembershipPaymentOptions", customername, apikey, queryParameter);
        }

        public IEnumerable<PackageGroupModel> GetPackageList(string customername, string apikey)
        {
            return Read<IEnumerable<PackageGroupModel>>("getPackageList", customername, apikey, "");
        }

        public IEnumerable<PackagePaymentModel> GetPackagePaymentOptions(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<PackagePaymentModel>>("getPackagePaymentOptions", customername, apikey, queryParameter);
        }

        public IEnumerable<ProductGroupModel> GetProductList(string customername, string apikey)
        {
            return Read<IEnumerable<ProductGroupModel>>("getProductList", customername, apikey, "");
        }

        /// <summary>
        /// Answers one product object; a JSON null body gives null.
        /// </summary>
        public ProductItemModel GetProductById(string customername, string apikey, string queryParameter)
        {
            return Read<ProductItemModel>("getProductById", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The request model carries its own requestType ("getInventoryByOption") and credentials.
        /// </summary>
        public InventoryByOptionModel GetInventoryByOption(ProductInventoryModel productInventoryModel)
        {
            return Write<InventoryByOptionModel>(productInventoryModel.requestType, productInventoryModel.apiUsername, productInventoryModel.apiKey, productInventoryModel);
        }

        /// <summary>
        /// The body must be a JSON number, so 3 gives 3; a JSON null or text body throws, since int
        /// cannot hold null.
        /// </summary>
        public int GetCartCount(string customername, string apikey, string queryParameter)
        {
            return Read<int>("getCartCount", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Sent as a GET even though it deletes; the query fragment carries the request's values
        /// and the body is JSON true or false.
        /// </summary>
        public bool DeleteAllCartItems(string customername, string apikey, string queryParameter)
        {
            return Read<bool>("deleteAllCartItems", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The cart line names no request of its own, so it goes as "savetoCart".
        /// </summary>
        public SaveCartResponseModel SavetoCart(string customername, string apikey, CartModel cartModel)
        {
            // As with every values write, the CartModel's own fields go in the body beside the
            // three added ones.
            return Write<SaveCartResponseModel>("savetoCart", customername, apikey, cartModel);
        }

        public double GetInstoreCreditAmount(string customername, string apikey, string queryParameter)
        {
            // Parsed as a double, so a body of 12.5 gives 12.5 and 0 gives 0.
            return Read<double>("getInstoreCreditAmount", customername, apikey, queryParameter);
        }

        public ShippingPriceModel GetShippingPrice(string customername, string apikey, string queryParameter)
        {
            return Read<ShippingPriceModel>("getShippingPrice", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The four coupon lookups here differ only in request type and answer model; each is a GET
        /// read answered by a single object.
        /// </summary>
        public PromoCodeCouponModel GetPromoCodeCoupon(string customername, string apikey, string queryParameter)
        {
            return Read<PromoCodeCouponModel>("getPromoCodeCoupon", customername, apikey, queryParameter);
        }

        public GrouponCouponModel GetGrouponCodeCouponValue(string customername, string apikey, string queryParameter)
        {
            return Read<GrouponCouponModel>("getGrouponCodeCouponValue", customername, apikey, queryParameter);
        }

        public GiftCardCouponModel GetGiftCardCoupon(string customername, string apikey, string queryParameter)
        {
            return Read<GiftCardCouponModel>("getGiftCardCoupon", customername, apikey, queryParameter);
        }

        public ReferralCodeCouponModel GetReferralCodeCoupon(string customername, string apikey, string queryParameter)
        {
            return Read<ReferralCodeCouponModel>("getReferralCodeCoupon", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Raw post: the caller's JSON must name its requestType and credentials; the answer is a
        /// JSON string.
        /// </summary>
        public string UpdateCartItemQuantity(string json)
        {
            return Write<string>(json);
        }

        public CancellationAndShippingPolicyModel GetCancellationAndShippingPolicy(string customername, string apikey, string queryParameter)
        {
            return Read<CancellationAndShippingPolicyModel>("getCancellationAndShippingPolicy", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Raw post like the quantity update; the portal's string answer comes back unaltered.
        /// </summary>
        public string CartCheckout(string json)
        {
            return Write<string>(json);
        }

        /// <summary>
        /// Cart groups are read through GroupJsonConverter when CartGroupModel derives from List or
        /// ObservableCollection.
        /// </summary>
        public IEnumerable<CartGroupModel> GetCartItems(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CartGroupModel>>("getCartItems", customername, apikey, queryParameter);
        }

        public bool DeleteCartItem(string customername, string apikey, string queryParameter)
        {
            return Read<bool>("deleteCartItem", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Another delete carried by a GET read; the answer must be JSON true or false.
        /// </summary>
        public bool DeleteFamilyMember(string customername, string apikey, string queryParameter)
        {
            return Read<bool>("deleteFamilyMember", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Answers a bool, not a member list, so the body must be JSON true or false.
        /// </summary>
        public bool GetEnrolledMembers(string customername, string apikey, string queryParameter)
        {
            return Read<bool>("getEnrolledMembers", customername, apikey, queryParameter);
        }

        public IEnumerable<RelationshipModel> GetRelationship(string customername, string apikey)
        {
            return Read<IEnumerable<RelationshipModel>>("getRelationship", customername, apikey, "");
        }

        public bool SaveFamilyMember(string json)
        {
            // Raw post whose answer must be JSON true or false.
            return Write<bool>(json);
        }

        #endregion

        #region Login, customer, feature list

        /// <summary>
        /// Asked before sign-in, so no credentials go with it.
        /// </summary>
        public AppStylesModel GetAppStyles()
        {
            // Read turns the null credentials into empty values, so the address still carries
            // apiUsername= and apiKey= with nothing after them.
            return Read<AppStylesModel>("getAppStyles", null, null, "");
        }

        /// <summary>
        /// Asked before sign-in, so no credentials go with it.
        /// </summary>
        public string GetTermsofService()
        {
            // Answered as a JSON string and passed on unchanged, as is the privacy policy below.
            return Read<string>("getTermsofService", null, null, "");
        }

        /// <summary>
        /// Asked before sign-in, so no credentials go with it.
        /// </summary>
        public string GetPrivacyPolicy()
        {
            return Read<string>("getPrivacyPolicy", null, null, "");
        }

        /// <summary>
        /// Asked before sign-in, so no credentials go with it.
        /// </summary>
        public AppCustomerRegistrationModel CustomerRegistrationDetails()
        {
            return Read<AppCustomerRegistrationModel>("customerRegistrationDetails", null, null, "");
        }

        /// <summary>
        /// Posted, so the password stays out of the address. Answers null for a refused sign-in.
        /// </summary>
        public LoginModel GetLoginData(string userName, string password)
        {
            // Example body for user "u" and password "p":
            // {"userName":"u","password":"p","requestType":"getLoginData",...}, then the two
            // credential keys, in that order.
            return Write<LoginModel>("getLoginData", null, null, new { userName, password });
        }

        public string FotgotPassword(string email)
        {
            // Same shape as sign-in: the address goes in the body under the key "email", with the
            // request type spelled as here.
            return Write<string>("fotgotPassword", null, null, new { email });
        }

        public string SavetoDeviceInformation(string json)
        {
            // Raw post; the device JSON must carry its own requestType and credentials.
            return Write<string>(json);
        }

        public IEnumerable<NotificationListModel> GetNotificationList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<NotificationListModel>>("getNotificationList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Reading the preference is a GET; SetLocationPreference below writes it by raw post and
        /// answers the same model.
        /// </summary>
        public LocationPreferenceModel GetLocationPreference(string customername, string apikey, string queryParameter)
        {
            return Read<LocationPreferenceModel>("getLocationPreference", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Raw post; the caller's JSON names the request.
        /// </summary>
        public string SaveCustomerMember(string json)
        {
            return Write<string>(json);
        }

        /// <summary>
        /// Carrier list with no query fragment, so only the request type and credentials are sent.
        /// </summary>
        public IEnumerable<CarrierModel> GetCarrier(string customername, string apikey)
        {
            return Read<IEnumerable<CarrierModel>>("getCarrier", customername, apikey, "");
        }

        public IEnumerable<FeatureListItemModel> GetModulesList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<FeatureListItemModel>>("getModulesList", customername, apikey, queryParameter);
        }

        public IEnumerable<MobileBannerImagesModel> GetMobileBannerImagesList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<MobileBannerImagesModel>>("getMobileBannerImagesList", customername, apikey, queryParameter);
        }

        #endregion

        #region Dashboard

        /// <summary>
        /// Answers one configuration object, not a list.
        /// </summary>
        public DashboardConfigurationModel GetDashboardConfigurationList(string customername, string apikey, string queryParameter)
        {
            return Read<DashboardConfigurationModel>("getDashboardConfigurationList", customername, apikey, queryParameter);
        }

        public IEnumerable<DashboardUpCommingSchedulesModel> GetUpCommingSchedulesList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<DashboardUpCommingSchedulesModel>>("getUpCommingSchedulesList", customername, apikey, queryParameter);
        }

        public DashboardMembershipBarCodeModel GetDashboardMembershipBarcode(string customername, string apikey, string queryParameter)
        {
            return Read<DashboardMembershipBarCodeModel>("getDashboardMembershipBarcode", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerFamilyMembershipBarcodeModel> GetCustomerFamilyMembershipBarcode(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerFamilyMembershipBarcodeModel>>("getCustomerFamilyMembershipBarcode", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Parsed as a double; a JSON null body throws, since double cannot hold null.
        /// </summary>
        public double GetCustomerOutstandingBalance(string customername, string apikey, string queryParameter)
        {
            return Read<double>("getCustomerOutstandingBalance", customername, apikey, queryParameter);
        }

        public IEnumerable<PendingAgreementFormsModel> GetCustomerPendingForms(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<PendingAgreementFormsModel>>("getCustomerPendingForms", customername, apikey, queryParameter);
        }

        #endregion

        #region Address

        public IEnumerable<DisplayAddressDetailsModel> GetAddressListByCustomerId(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<DisplayAddressDetailsModel>>("getAddressListByCustomerId", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerAddressByIdModel> GetCustomerAddressListById(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerAddressByIdModel>>("getCustomerAddressListById", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The model's Type ("saveAddress" or "modifyAddress") is the requestType; the model's
        /// fields go beside it.
        /// </summary>
        public string SavetoAddress(string customername, string apikey, SaveAddressDetailsModel saveAddressDetailsModel)
        {
            return Write<string>(saveAddressDetailsModel.Type, customername, apikey, saveAddressDetailsModel);
        }

        public bool DeleteAddress(string customername, string apikey, string queryParameter)
        {
            // Deletes through a GET read; the answer must be JSON true or false.
            return Read<bool>("deleteAddress", customername, apikey, queryParameter);
        }

        public PickupAddressDetailsModel GetPicUpStoreAddressListByProviderId(string customername, string apikey, string queryParameter)
        {
            return Read<PickupAddressDetailsModel>("getPicUpStoreAddressListByProviderId", customername, apikey, queryParameter);
        }

        public GateWayModel GetPaymentGateway(string customername, string apikey)
        {
            // No query fragment: only the request type and credentials are sent, and one gateway
            // object comes back.
            return Read<GateWayModel>("getPaymentGateway", customername, apikey, "");
        }

        public IEnumerable<LocationsGroupModel> GetLocationList(string customername, string apikey, string queryParameter)
        {
            // Location groups go through GroupJsonConverter when LocationsGroupModel derives from
            // List or ObservableCollection.
            return Read<IEnumerable<LocationsGroupModel>>("getLocationList", customername, apikey, queryParameter);
        }

        public LocationPreferenceModel SetLocationPreference(string json)
        {
            return Write<LocationPreferenceModel>(json);
        }

        public ContactAndHoursModel GetProviderContactAndHoursDetails(string customername, string apikey, string queryParameter)
        {
            return Read<ContactAndHoursModel>("getProviderContactAndHoursDetails", customername, apikey, queryParameter);
        }

        #endregion

        #region My account

        public IEnumerable<CustomerModel> GetMyProfileDetails(string customername, string apikey, string queryParameter)
        {
            // Read as a list of CustomerModel, so the body must be a JSON array even for one
            // profile.
            return Read<IEnumerable<CustomerModel>>("getMyProfileDetails", customername, apikey, queryParameter);
        }

        public string UpdatePassword(string customername, string apikey, string queryParameter)
        {
            // A GET read: the values for the change travel in the caller's query fragment,
            // appended to the address as given.
            return Read<string>("updatePassword", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Outstanding invoices and all invoices share CustomerInvoicesModel and differ only in
        /// request type.
        /// </summary>
        public IEnumerable<CustomerInvoicesModel> GetCustomerOutstandingInvoices(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerInvoicesModel>>("getCustomerOutstandingInvoices", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerInvoicesModel> GetCustomerInvoices(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerInvoicesModel>>("getCustomerInvoices", customername, apikey, queryParameter);
        }

        /// <summary>
        /// Answered as a JSON string and returned as it came.
        /// </summary>
        public string GetInvoicePdf(string customername, string apikey, string queryParameter)
        {
            return Read<string>("getInvoicePdf", customername, apikey, queryParameter);
        }

        public IEnumerable<OutstandingPaymentModel> GetOutstandingPaymentList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<OutstandingPaymentModel>>("getOutstandingPaymentList", customername, apikey, queryParameter);
        }

        public IEnumerable<CCCardDetailsModel> GetCCCardDetailsList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CCCardDetailsModel>>("getCCCardDetailsList", customername, apikey, queryParameter);
        }

        public IEnumerable<SubscriptionPlanModel> GetSubscriptionPlanDetails(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<SubscriptionPlanModel>>("getSubscriptionPlanDetails", customername, apikey, queryParameter);
        }

        public IEnumerable<AccountSummaryModel> GetAccountSummaryDetails(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<AccountSummaryModel>>("getAccountSummaryDetails", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerPurchasesModel> GetCustomerPurchaseslList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerPurchasesModel>>("getCustomerPurchaseslList", customername, apikey, queryParameter);
        }

        public string GetAppointmentPenalityDetails(string customername, string apikey, string queryParameter)
        {
            // Penalty details, cancellation and rescheduling are all GET reads answering a JSON
            // string; the caller's query fragment carries their values.
            return Read<string>("getAppointmentPenalityDetails", customername, apikey, queryParameter);
        }

        public string CancelAppointment(string customername, string apikey, string queryParameter)
        {
            return Read<string>("cancelAppointment", customername, apikey, queryParameter);
        }

        public string RescheduleAppointment(string customername, string apikey, string queryParameter)
        {
            return Read<string>("rescheduleAppointment", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerFormsNotesModel> GetCustomerDynamicFormsList(string customername, string apikey, string queryParameter)
        {
            // Dynamic forms and agreements share CustomerFormsNotesModel and differ only in
            // request type.
            return Read<IEnumerable<CustomerFormsNotesModel>>("getCustomerDynamicFormsList", customername, apikey, queryParameter);
        }

        public IEnumerable<CustomerFormsNotesModel> GetCustomerDynamicAgreementsList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CustomerFormsNotesModel>>("getCustomerDynamicAgreementsList", customername, apikey, queryParameter);
        }

        public IEnumerable<LoyaltyPointsModel> GetLoyaltyPointsList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<LoyaltyPointsModel>>("getLoyaltyPointsList", customername, apikey, queryParameter);
        }

        public CustomerPreferenceModel GetCustomerPreferenceDetails(string customername, string apikey, string queryParameter)
        {
            // Answers one preference object; SaveCustomerPreference writes it back by raw post.
            return Read<CustomerPreferenceModel>("getCustomerPreferenceDetails", customername, apikey, queryParameter);
        }

        public string SaveCustomerPreference(string json)
        {
            return Write<string>(json);
        }

        #endregion

        #region Payment

        public IEnumerable<CardDetailsModel> GetCustomerCardDetails(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<CardDetailsModel>>("getCustomerCardDetails", customername, apikey, queryParameter);
        }

        public string DeletePaymentCardDetails(string customername, string apikey, string queryParameter)
        {
            // Deletes through a GET read and answers a JSON string.
            return Read<string>("deletePaymentCardDetails", customername, apikey, queryParameter);
        }

        public bool SaveNewCard(string json)
        {
            // Raw post whose answer must be JSON true or false.
            return Write<bool>(json);
        }

        public string OutStandingPayment(string json)
        {
            // Raw post; the caller's JSON names the request and the portal answers a string.
            return Write<string>(json);
        }

        #endregion

        #region Notification, chat, gift card

        public string SetNotificationReadStatus(string customername, string apikey, string queryParameter)
        {
            // Marks as read through a GET read; the answer is a JSON string.
            return Read<string>("setNotificationReadStatus", customername, apikey, queryParameter);
        }

        public IEnumerable<EmailNotificationListModel> GetEmailNotificationList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<EmailNotificationListModel>>("getEmailNotificationList", customername, apikey, queryParameter);
        }

        public IEnumerable<EmailNotificationLogDetailsModel> EmailNotificationLogDetailsList(string customername, string apikey, string queryParameter)
        {
            // Named without a Get prefix, yet still a GET read answering a list.
            return Read<IEnumerable<EmailNotificationLogDetailsModel>>("emailNotificationLogDetailsList", customername, apikey, queryParameter);
        }

        public IEnumerable<ChatContactListModel> GetContactList(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ChatContactListModel>>("getContactList", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The query holds the receiver id.
        /// </summary>
        public IEnumerable<ChatDataModel> GetChatData(string customername, string apikey, string queryParameter)
        {
            return Read<IEnumerable<ChatDataModel>>("getChatData", customername, apikey, queryParameter);
        }

        public string SetChatMessageReadStatus(string customername, string apikey, string queryParameter)
        {
            return Read<string>("setChatMessageReadStatus", customername, apikey, queryParameter);
        }

        /// <summary>
        /// The caller's JSON holds the receiver id.
        /// </summary>
        public IEnumerable<ChatDataModel> SaveChatMessage(string json)
        {
            return Write<IEnumerable<ChatDataModel>>(json);
        }

        public IEnumerable<GiftCardItemModel> GetGiftCardList(string customername, string apikey, string queryParameter)
        {
            // Gift card rows are read as a plain list of GiftCardItemModel.
            return Read<IEnumerable<GiftCardItemModel>>("getGiftCardList", customername, apikey, queryParameter);
        }

        #endregion

        /// <summary>
        /// Shared end of every request: the body is read first, then the status is checked, then
        /// the body is parsed with the shared settings; a JSON null body gives null for reference
        /// types.
        /// </summary>
        static T Answer<T>(HttpResponseMessage response)
        {
            var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // Reading the body before this check lets the error carry it: a 404 with body "x"
            // throws HttpRequestException with message "404 x".
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException((int)response.StatusCode + " " + body);
            // A body that does not fit T, such as text where a number is expected, throws from
            // here to the caller just as an HTTP failure does.
            return JsonConvert.DeserializeObject<T>(body, settings);
        }
    }
}
