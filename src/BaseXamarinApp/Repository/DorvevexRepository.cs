/*
 * Implements IDorvevexRepository with no members and holds no state.
 */
namespace BaseXamarinApp.Repository
{
    public class DorvevexRepository : IDorvevexRepository
    {
    }
}
