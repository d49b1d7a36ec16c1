/*
 * Gives calling code one constant for choosing the SQLite driver by name.
 */
namespace SeldaVel
{
    /// <summary>
    /// 驱动名称,与providers.config中provider的name一致
    /// </summary>
    public static class DbType
    {
        public const string Sqlite = "sqlite";
    }
}
