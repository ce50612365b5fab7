namespace BaseXamarinApp
{
    /// <summary>
    /// Values of a class's SignupRequirementId, as the portal sends them.
    /// </summary>
    public enum SignupRequirementEnum
    {
        /// <summary>
        /// The customer picks sessions and each session carries its own resource.
        /// </summary>
        FullDayClass = 4
    }
}
