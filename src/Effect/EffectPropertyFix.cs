using System.Collections.Generic;

namespace MovieMaker.ProjectService.ProfessionalTrack.Logic.Effect
{
    /// <summary>
    /// 用于修复特效属性兼容问题
    /// </summary>
    class EffectPropertyFix
    {

        /// <summary>
        /// 修复：解决平移之后再移回原先的位置，重新放置视频，视频出现大小不一的问题
        /// 根本原因为MLT的bug：
        /// edge 不是 hide 模式的情况下，distort = 1 会将 rect 重置为上次放置的位置
        /// 对于模块的处理方式是，将 distort = 1 改为 distort = 0
        /// </summary>
        public static void FixDistort(Dictionary<object, object> property)
        {
            if (property==null)
            {
                return;
            }

            // Compares the string form, so both a "1" string and a numeric 1 are caught.
            if (property.ContainsKey("distort") && property["distort"].ToString()== "1")
            {
                property["distort"] = "0";
            }
        }
    }
}
