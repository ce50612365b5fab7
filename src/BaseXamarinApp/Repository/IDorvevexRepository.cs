namespace BaseXamarinApp.Repository
{
    /// <summary>
    /// Registered in App.RegisterDependency and handed to the LoginBusiness constructor. Nothing
    /// in the app calls a member on it.
    /// </summary>
    public interface IDorvevexRepository
    {
    }
}
