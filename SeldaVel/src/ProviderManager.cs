/*
 * Keeps the static list of database providers built from an XML configuration and looks them up by
 * name. One of the Init overloads must run before GetDbProvider; both parse the provider elements
 * under the document root into DbProvider objects, call Initialize on the enabled ones and replace
 * the whole list. Failures surface as a plain Exception carrying only the original message.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace SeldaVel
{
    /***************************************************************************
    * 类名:ProviderManager
    * 创建时间:2012/6/29
    * 作用:数据库驱动管理类
    ***************************************************************************/
    public class ProviderManager
    {
        /// <summary>
        /// 静态变量 数据库驱动列表
        /// </summary>
        private static List<DbProvider> _dbProviders = new List<DbProvider>();

        /// <summary>
        /// 初始化方法
        /// </summary>
        public static void Init()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched while loading.
                doc.XmlResolver = null;
                // The resource name must match the embedded file's full manifest name exactly, or
                // GetManifestResourceStream returns null and loading fails.
                Assembly curAssembly = Assembly.Load("SeldaVel");//加载当前程序集
                using (Stream configStream = curAssembly.GetManifestResourceStream("SeldaVel.providers.config"))//读取嵌入程序集的数据库驱动配置
                    doc.Load(configStream);
                _dbProviders = GetDbProviders(doc);
            }
            catch (Exception ex)
            {
                // Only ex.Message is kept; the original exception is not attached as an inner
                // exception, so its type and stack trace are lost.
                throw new Exception("驱动初始化异常:" + ex.Message);
            }

        }

        /// <summary>
        /// 初始化方法
        /// </summary>
        public static void Init(XmlDocument doc)
        {
            try
            {
                _dbProviders = GetDbProviders(doc);
            }
            catch (Exception ex)
            {
                throw new Exception("驱动初始化异常:" + ex.Message);
            }
        }
        /// <summary>
        /// 获取数据库驱动
        /// </summary>
        /// <param name="providerName">数据库名</param>
        /// <returns>驱动</returns>
        public static DbProvider GetDbProvider(string providerName)
        {
            try
            {
                // This message is itself caught below and prefixed again; a configuration without
                // provider elements also leaves the list empty.
                if (_dbProviders.Count == 0) throw new Exception("驱动尚未初始化");
                // Names are compared case-sensitively, with duplicates the first in document order
                // wins, and no match makes First throw, which is wrapped like any other error.
                return (from op in _dbProviders
                        where op.Name == providerName
                        select op).First();
            }
            catch (Exception ex)
            {
                throw new Exception("驱动获取异常:" + ex.Message);
            }
        }





        /// <summary>
        /// 解析配置文件中符合格式的节点
        /// </summary>
        /// <param name="doc">配置文件</param>
        /// <returns>数据库驱动列表</returns>
        private static List<DbProvider> GetDbProviders(XmlDocument doc)
        {
            List<DbProvider> dbProviders = new List<DbProvider>();
            DbProvider dbProvider;
            foreach (XmlNode xmlNode in doc.DocumentElement.SelectNodes("provider"))
            {
                dbProvider = Deserialize(xmlNode);
                // Disabled providers are still added, just without Initialize, so GetDbProvider
                // can return them.
                if (dbProvider.IsEnabled)
                {
                    dbProvider.Initialize();
                }
                dbProviders.Add(dbProvider);
            }
            return dbProviders;
        }


        /// <summary>
        /// 根据单个节点初始化数据库驱动类
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static DbProvider Deserialize(XmlNode node)
        {
            DbProvider ret = new DbProvider();
            // Missing attributes read as null from the NameValueCollection; the three flags go
            // through GetBooleanAttribute with true as its third argument.
            NameValueCollection attr = NodeUtils.ParseAttributes(node);
            ret.AssemblyName = attr["assemblyName"];
            ret.CommandBuilderClass = attr["commandBuilderClass"];
            ret.DbCommandClass = attr["commandClass"];
            ret.DbConnectionClass = attr["connectionClass"];
            ret.DataAdapterClass = attr["dataAdapterClass"];
            ret.Description = attr["description"];
            ret.IsEnabled = NodeUtils.GetBooleanAttribute(attr, "enabled", true);
            ret.Name = attr["name"];
            ret.ParameterDbTypeClass = attr["parameterDbTypeClass"];
            ret.ParameterDbTypeProperty = attr["parameterDbTypeProperty"];
            ret.ParameterPrefix = attr["parameterPrefix"];
            ret.UseParameterPrefixInParameter = NodeUtils.GetBooleanAttribute(attr, "useParameterPrefixInParameter", true);
            ret.UseParameterPrefixInSql = NodeUtils.GetBooleanAttribute(attr, "useParameterPrefixInSql", true);
            ret.QueryPageTag = attr["queryPageTag"];
            return ret;
        }
    }

}
