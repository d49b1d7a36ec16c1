using System.Collections;

namespace SeldaVel
{
    /***************************************************************************
    * 类名:MemoryHelper
    * 创建时间:2012/6/29
    * 作用:在内存中缓存SQL工具类
    ***************************************************************************/
    internal class MemoryHelper
    {
        /// <summary>
        /// 静态变量 内存缓存
        /// </summary>
        private static Hashtable _memoryTable = null;

        /// <summary>
        /// 锁对象
        /// </summary>
        private static readonly object _lock = new object();
        /// <summary>
        /// 静态构造函数 初始化_memoryTable
        /// </summary>
        static MemoryHelper()
        {
            if (_memoryTable == null)
            {
                lock (_lock)
                {
                    // The Synchronized wrapper makes each single read or write on the table
                    // thread-safe.
                    if (_memoryTable == null) _memoryTable = Hashtable.Synchronized(new Hashtable());
                }
            }
        }
        /// <summary>
        /// 根据Key获取SQL信息
        /// </summary>
        /// <param name="key">Sql缓存Key</param>
        /// <returns>Sql信息</returns>
        public static object Get(string key)
        {
            // A missing key and a key stored with a null value both return null.
            if (_memoryTable.ContainsKey(key))
                return _memoryTable[key];
            else
                return null;
        }
        /// <summary>
        /// 将SQL语句放入缓存
        /// </summary>
        /// <param name="key">Sql缓存Key</param>
        /// <param name="value">Sql信息</param>
        public static void Set(string key, object value)
        {
            // The indexer replaces an existing value or adds the entry in one step, so two
            // threads setting the same key at once do not clash.
            _memoryTable[key] = value;
        }

        public static void Remove(string key)
        {
            _memoryTable.Remove(key);
        }
     
    }
}
