using System.Collections.Generic;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// The slots of one day.
    /// </summary>
    public class AppointmentSlotModelNew
    {
        /// <summary>
        /// The day, in a form DateTime.Parse reads, e.g. "2024-02-05".
        /// </summary>
        public string date { get; set; }

        public List<CommonSlotModel> DateSlotModelList { get; set; }

        /// <summary>
        /// Dates with no availability; the calendar marks them "NA".
        /// </summary>
        public List<SpecialDateModel> SpecialModelList { get; set; }

        public List<MorningSlotModel> MorningSlotModelList { get; set; }
        public List<AfternoonSlotModel> AfternoonSlotModelList { get; set; }
        public List<EveningSlotModel> EveningSlotModelList { get; set; }
    }
}
