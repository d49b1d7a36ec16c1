/*
 * Parses SQL that contains #name# or $name$ placeholders, binds each one to a value taken from the
 * parameter object, and rewrites the SQL. #name# placeholders become provider-formatted parameter
 * names backed by IDbDataParameter objects in DataParameters. $name$ placeholders are replaced by
 * the value's text in the SQL itself. Everything runs once in the constructor through Init, and
 * the results are read afterwards through SqlTag and DataParameters.
 */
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
            ScopeParameters = new List<RequestScopeParameter>();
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
            // Named groups are numbered after unnamed ones, so group 2 is the name and group 3 is
            // the delimiter, which the backreference forces to match at both ends. In "id=#id# and
            // n like '$n1$'" the matches are id as a parameter and n1 as text. A name needs at
            // least two characters to match.
            Regex r = new Regex(@"((?<Tag>[#|$])(.[^#]+?)\k<Tag>)", (RegexOptions.IgnoreCase));//所有参数
            MatchCollection mc = r.Matches(sql);
            for (int i = 0; i < mc.Count; i++)
            {
                Match match = mc[i];
                Group psGroup = match.Groups[2];
                Group tag2Group = match.Groups[3];
                RequestScopeParameter scopeParameter = new RequestScopeParameter()
                {
                    Index = i,
                    Name = psGroup.Value,

                };
                scopeParameter.Type = (tag2Group.Value == "#" ? RequestScopeParameterType.Par : RequestScopeParameterType.Str);
                ScopeParameters.Add(scopeParameter);
            }

            // Values are bound only when there are placeholders and a parameter object. Otherwise
            // SqlTag stays equal to the input and DataParameters stays null.
            if (ScopeParameters.Count > 0 && para != null)
            {
                switch (ParamHelper.GetParamType(para.GetType()))
                {
                    // A single simple or enum value is assigned to every placeholder, whatever its
                    // name.
                    case ParamType.Simple:
                    case ParamType.Enum:
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            ScopeParameters[i].Value = ParamHelper.ConvertMetaParam(para, para.GetType());
                        }
                        break;
                    // Sequences bind by position: the i-th placeholder takes element i. A sequence
                    // shorter than the placeholder count throws.
                    case ParamType.Array:
                        Array objs = (Array)para;
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            ScopeParameters[i].Value = objs.GetValue(i);
                        }
                        break;
                    case ParamType.ArrayList:
                        ArrayList arrayList = (ArrayList)para;
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            ScopeParameters[i].Value = arrayList[i];
                        }
                        break;
                    case ParamType.List:
                        List<object> objList = (List<object>)para;
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            ScopeParameters[i].Value = objList[i];
                        }
                        break;
                    // A Hashtable lookup by name yields null for a missing key, while the
                    // Dictionary case throws KeyNotFoundException.
                    case ParamType.Hashtable:
                        Hashtable hashtable = (Hashtable)para;
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            string name = ScopeParameters[i].Name;
                            ScopeParameters[i].Value = hashtable[name];
                        }
                        break;
                    case ParamType.Dictionary:
                        Dictionary<string, object> dic = (Dictionary<string, object>)para;
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            string name = ScopeParameters[i].Name;
                            ScopeParameters[i].Value = dic[name];
                        }
                        break;
                    // An object is flattened by ReflectBuilder into a Hashtable keyed by name,
                    // then looked up like the Hashtable case.
                    case ParamType.Class:
                        Hashtable ht = ReflectBuilder.ModelToHashtable(para);
                        for (int i = 0; i < ScopeParameters.Count; i++)
                        {
                            string name = ScopeParameters[i].Name;
                            ScopeParameters[i].Value = ht[name];
                        }
                        break;
                    default:
                        throw new Exception("暂不支持该类型:" + para.GetType().Name);
                }
            }

            if (ScopeParameters.Count > 0 && para != null)
            {

                // The array is sized for the # placeholders only, since $ placeholders produce no
                // parameter.
                int num = ScopeParameters.Count(op => op.Type == RequestScopeParameterType.Par);
                DataParameters = new IDbDataParameter[num];
                r = new Regex(@"((?<Tag>[#|$])(.[^#]+?)\k<Tag>)", (RegexOptions.IgnoreCase));//所有参数
                // Matching the unmodified SQL again yields the same matches in the same order, so
                // match i lines up with ScopeParameters[i].
                mc = r.Matches(sql);
                int index = 0;
                for (int i = 0; i < mc.Count; i++)
                {
                    Match match = mc[i];
                    Group tagGroup = match.Groups[1];
                    RequestScopeParameter scopeParameter = ScopeParameters[i];

                    if (scopeParameter.Type == RequestScopeParameterType.Par)
                    {
                        // The name comes from the match position i, not from the parameter
                        // counter. In "#a1# $b1$ #c1#" the parameters are named from 0 and 2 and
                        // stored at DataParameters[0] and [1].
                        string paramName = Factory.FormatNameForSql(i.ToString());
                        sql = ReplaceFirst(sql, tagGroup.Value, paramName);
                        string paraTag = Factory.FormatNameForParameter(i.ToString());
                        DataParameters[index] = Factory.CreateDbDataParameter(paraTag, scopeParameter.Value);
                        index++;
                    }
                    else
                    {
                        // A $ placeholder is spliced into the SQL as value.ToString(), and a null
                        // value becomes an empty string.
                        sql = ReplaceFirst(sql, tagGroup.Value, (scopeParameter.Value == null ? "" : scopeParameter.Value.ToString()));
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


        internal class RequestScopeParameter
        {
            public int Index { get; set; }
            public string Name { get; set; }
            public object Value { get; set; }

            public RequestScopeParameterType Type { get; set; }
        }

        internal enum RequestScopeParameterType
        {
            Par,
            Str
        }

        public IFactory Factory { get; set; }
        public string Sql { get; set; }
        public object Para { get; set; }
        public List<RequestScopeParameter> ScopeParameters { get; set; }

        public IDbDataParameter[] DataParameters { get; set; }
        public string SqlTag { get; set; }
    }

}
