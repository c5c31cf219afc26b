using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace MovieMaker.Models.Ext
{
    public static class DataMemberExtensions
    {
        /// <summary>
        /// The object's [DataMember] properties, by their data-member name.
        /// </summary>
        public static Dictionary<string, object> ToDictionaryByDataMember(this object obj)
        {
            var result = new Dictionary<string, object>();
            foreach (PropertyInfo property in obj.GetType().GetProperties())
            {
                var member = property.GetCustomAttribute<DataMemberAttribute>();
                if (member != null)
                {
                    result[member.Name ?? property.Name] = property.GetValue(obj);
                }
            }
            return result;
        }
    }
}
