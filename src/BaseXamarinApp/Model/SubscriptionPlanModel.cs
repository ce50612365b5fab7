/*
 * Holds one subscription plan of the customer: its name, description, code, cost, length in days,
 * months and years, next bill date and payment details. It only carries data and has no behaviour.
 */
namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A subscription plan of the customer.
    /// </summary>
    public class SubscriptionPlanModel
    {
        public string ItemName { get; set; }
        public string Description { get; set; }
        public string ServiceType { get; set; }
        public string PlanCode { get; set; }
        public double PlanCost { get; set; }
        public int PlanDurationDays { get; set; }
        public int PlanDurationMonths { get; set; }
        public int PlanDurationYears { get; set; }
        public string NextBillDate { get; set; }
        public string SubscriptionType { get; set; }
        public double Amount { get; set; }
        public string PaymentType { get; set; }
    }
}
