using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace SeldaVel
{
    internal class RequestScope
    {
        public RequestScope(IFactory factory, string sql, object para)
        {
            ScopeParamters = new List<RequestScopeParamter>();
            this.Factory = factory;
            this.Sql = sql;
            this.Para = para;
            this.Init();
        }

        private void Init()
        {
            string sql = this.Sql;
            object para = Para;
            this.SqlTag = sql;
            Regex r = new Regex(@"((?<Tag>[#|$])(.[^#]+?)\k<Tag>)", (RegexOptions.IgnoreCase));//所有参数
            MatchCollection mc = r.Matches(sql);
            for (int i = 0; i < mc.Count; i++)
            {
                Match match = mc[i];
                Group tagGroup = match.Groups[1];
                Group psGroup = match.Groups[2];
                Group tag2Group = match.Groups[3];
                RequestScopeParamter scopeParamter = new RequestScopeParamter()
                {
                    Index = i,
                    Name = psGroup.Value,

                };
                scopeParamter.Type = (tag2Group.Value == "#" ? RequestScopeParamterType.Par : RequestScopeParamterType.Str);
                ScopeParamters.Add(scopeParamter);
            }

            if (ScopeParamters.Count > 0 && para != null)
            {
                IDbDataParameter[] pars = new IDbDataParameter[ScopeParamters.Count];
                switch (ParamHelper.GetParamType(para.GetType()))
                {
                    case ParamType.Simple:
                    case ParamType.Enum:
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            ScopeParamters[i].Value = ParamHelper.ConvertMetaParam(para, para.GetType());
                        }
                        break;
                    case ParamType.Array:
                        Array objs = (Array)para;
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            ScopeParamters[i].Value = objs.GetValue(i);
                        }
                        break;
                    case ParamType.ArrayList:
                        ArrayList arrayList = (ArrayList)para;
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            ScopeParamters[i].Value = arrayList[i];
                        }
                        break;
                    case ParamType.List:
                        List<object> objList = (List<object>)para;
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            ScopeParamters[i].Value = objList[i];
                        }
                        break;
                    case ParamType.Hashtable:
                        Hashtable hashtable = (Hashtable)para;
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            string name = ScopeParamters[i].Name;
                            ScopeParamters[i].Value = hashtable[name];
                        }
                        break;
                    case ParamType.Dictionary:
                        Dictionary<string, object> dic = (Dictionary<string, object>)para;
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            string name = ScopeParamters[i].Name;
                            ScopeParamters[i].Value = dic[name];
                        }
                        break;
                    case ParamType.Class:
                        Hashtable ht = ReflectBuilder.ModelToHashtable(para);
                        for (int i = 0; i < ScopeParamters.Count; i++)
                        {
                            string name = ScopeParamters[i].Name;
                            ScopeParamters[i].Value = ht[name];
                        }
                        break;
                    default:
                        throw new Exception("暂不支持该类型:" + para.GetType().Name);
                }
            }

            if (ScopeParamters.Count > 0 && para != null)
            {

                int num = ScopeParamters.Count(op => op.Type == RequestScopeParamterType.Par);
                DataParameters = new IDbDataParameter[num];
                r = new Regex(@"((?<Tag>[#|$])(.[^#]+?)\k<Tag>)", (RegexOptions.IgnoreCase));//所有参数
                mc = r.Matches(sql);
                int index = 0;
                for (int i = 0; i < mc.Count; i++)
                {
                    Match match = mc[i];
                    Group tagGroup = match.Groups[1];
                    Group psGroup = match.Groups[2];
                    Group tag2Group = match.Groups[3];
                    RequestScopeParamter scopeParamter = ScopeParamters[i];

                    if (scopeParamter.Type == RequestScopeParamterType.Par)
                    {
                        string paramName = Factory.FormatNameForSql(i.ToString());
                        sql = ReplaceFirst(sql, tagGroup.Value, paramName);
                        string paraTag = Factory.FormatNameForParameter(i.ToString());
                        DataParameters[index] = Factory.CreateDbDataParameter(paraTag, scopeParamter.Value);
                        index++;
                    }
                    else
                    {
                        sql = ReplaceFirst(sql, tagGroup.Value, (scopeParamter.Value == null ? "" : scopeParamter.Value.ToString()));
                    }
                }
                this.SqlTag = sql;
            }
        }

        /// <summary>
        /// Each placeholder is replaced on its own, so a repeated name takes each occurrence's value.
        /// </summary>
        private static string ReplaceFirst(string sql, string tag, string value)
        {
            int at = sql.IndexOf(tag, StringComparison.Ordinal);
            return sql.Substring(0, at) + value + sql.Substring(at + tag.Length);
        }


        internal class RequestScopeParamter
        {
            public int Index { get; set; }
            public string Name { get; set; }
            public object Value { get; set; }

            public RequestScopeParamterType Type { get; set; }
        }

        internal enum RequestScopeParamterType
        {
            Par,
            Str
        }

        public IFactory Factory { get; set; }
        public string Sql { get; set; }
        public object Para { get; set; }
        public List<RequestScopeParamter> ScopeParamters { get; set; }

        public IDbDataParameter[] DataParameters { get; set; }
        public string SqlTag { get; set; }
    }

}
