using System;

namespace BaseXamarinApp.Model
{
    /// <summary>
    /// A date with no availability; the slot calendar marks it "NA" and does not let it be picked.
    /// </summary>
    public class SpecialDateModel
    {
        public DateTime Date { get; set; }
    }
}
