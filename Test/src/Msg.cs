using System;

namespace Test
{
    /// <summary>
    /// Property names must match the #Id#, #Content#, #Name# and #CreateTime# placeholders in the
    /// insert statement.
    /// </summary>
    public class Msg
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }
}
