/*
 * Extends the SQL contract with a way to open an explicit transaction.
 */
namespace SeldaVel
{
    public interface ISqlExe : IMySqlExe
    {
        IMyTransaction BeginTransaction();
    }
}
