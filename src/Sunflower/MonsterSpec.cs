/*
 * Holds a fixed table of six monster types, built in code and kept in one static list that all
 * instances share. Count and GetSpecById both fill the list on first use by calling LoadSpec, so
 * callers need no setup step. After that, each entry's list index equals its Id. Prices, growth
 * limit and growth duration all rise with the Id, from entry 0 to entry 5.
 */
using System.Collections.Generic;

namespace Sunflower
{

    /// <summary>
    /// Each instance is one row of the table; its fields are set once while LoadSpec builds the
    /// list.
    /// </summary>
    public class MonsterSpec
    {
        public int Id { get; set; }
        public string Name { get; set; }         // 怪兽姓名
        public string Desc { get; set; }         // 描述
        /// <summary>
        /// Ids 0 to 2 are set to Cold and Ids 3 to 5 to Hot.
        /// </summary>
        public Temperature TempLike { get; set; }// 喜欢的是喜欢的温度
        /// <summary>
        /// In every entry MinPrice is below MaxPrice, and each entry's MaxPrice equals the next
        /// Id's MinPrice, so the ranges chain: Id 0 spans 10 to 200, Id 1 spans 200 to 500, and so
        /// on up to Id 5 at 6000 to 10000.
        /// </summary>
        public int MinPrice { get; set; }        // 最小售价
        public int MaxPrice { get; set; }        // 最大售价
        public int GrowthMax { get; set; }       // 最大生长值
        public float GrowthDuration { get; set; }// 生长周期(秒)
        /// <summary>
        /// RipeDuration is 2 and DyingAwayDuration is 5 in every entry; the table gives no unit for
        /// either.
        /// </summary>
        public float RipeDuration { get; set; }
        public float DyingAwayDuration { get; set; }

        public static int Count
        {
            get
            {
                // Reading Count triggers the one-time load, so it returns 6 even if LoadSpec was
                // never called directly.
                if (_specs.Count == 0)
                    LoadSpec();
                return _specs.Count;
            }
        }
        /// <summary>
        /// Looks up by list position, which works as lookup by Id because LoadSpec adds entries in
        /// Id order; an id outside 0 to 5 makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static MonsterSpec GetSpecById(int id)
        {
            if (_specs.Count == 0)
                LoadSpec();
            return _specs[id];
        }

        /// <summary>
        /// Appends six entries without clearing _specs, so it relies on the empty-list checks in
        /// Count and GetSpecById to run only once.
        /// </summary>
        public static void LoadSpec()
        {
            for (int i = 0; i < 6; ++i)
            {
                MonsterSpec spec = new MonsterSpec();
                // The entry is added before its fields are filled; the list holds this same
                // reference, so the settings below still reach it.
                _specs.Add(spec);
                spec.Id = i;
                // Cases are matched on Id, so their order inside the switch does not affect the
                // result.
                switch (spec.Id)
                {
                    case 5:
                        spec.Name = "伊斯";
                        spec.Desc = "自宇宙而来的星际种族，能够跨越时间投射意识，并借此与其他生物交换躯体。";
                        spec.TempLike = Temperature.Hot;
                        spec.MinPrice = 6000;
                        spec.MaxPrice = 10000;
                        spec.GrowthMax = 2000;
                        spec.GrowthDuration = 20;
                        spec.RipeDuration = 2;
                        spec.DyingAwayDuration = 5;
                        break;
                    case 4:
                        spec.Name = "拜亚基";
                        spec.Desc = "拜亚基是星际掠食者，能够弯曲时间和空间、通过未知方式使自己的飞行速度大大超过光速。";
                        spec.TempLike = Temperature.Hot;
                        spec.MinPrice = 3000;
                        spec.MaxPrice = 6000;
                        spec.GrowthMax = 1500;
                        spec.GrowthDuration = 17;   
                        spec.RipeDuration = 2;
                        spec.DyingAwayDuration = 5;
                        break;
                    case 3:
                        spec.Name = "修格斯";
                        spec.Desc = "生活在地核内部，一团无定形的原生质肿泡，闪着隐隐约约的微光，适应炎热高温的环境。";
                        spec.TempLike = Temperature.Hot;
                        spec.MinPrice = 1000;
                        spec.MaxPrice = 3000;
                        spec.GrowthMax = 1000;
                        spec.GrowthDuration = 14;
                        spec.RipeDuration = 2;
                        spec.DyingAwayDuration = 5;
                        break;
                    case 2:
                        spec.Name = "卡戎";
                        spec.Desc = "极寒之地的生物，曾经造访地球，以至于被神话为冥河的摆渡者。";
                        spec.TempLike = Temperature.Cold;
                        spec.MinPrice = 500;
                        spec.MaxPrice = 1000;
                        spec.GrowthMax = 250;
                        spec.GrowthDuration = 10;
                        spec.RipeDuration = 2;
                        spec.DyingAwayDuration = 5;
                        break;
                    case 1:
                        spec.Name = "米戈";
                        spec.Desc = "跨越宇宙殖民的强大种族，外形类似红色巨型甲壳类生物，可以在太空的“以太物质”中穿梭。";
                        spec.TempLike = Temperature.Cold;
                        spec.MinPrice = 200;
                        spec.MaxPrice = 500;
                        spec.GrowthMax = 150;
                        spec.GrowthDuration = 8;
                        spec.RipeDuration = 2;
                        spec.DyingAwayDuration = 5;
                        break;
                    case 0:
                        spec.Name = "伊塔库亚";
                        spec.Desc = "栖息在极寒的冰原、苔原和高山。地球，即便是北极，对伊塔库亚来说都太温暖了。";
                        spec.TempLike = Temperature.Cold;
                        spec.MinPrice = 10;
                        spec.MaxPrice = 200;
                        spec.GrowthMax = 100;
                        spec.GrowthDuration = 5;
                        spec.RipeDuration = 2;
                        spec.DyingAwayDuration = 5;
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by every caller and empty until the first Count or GetSpecById read fills it.
        /// </summary>
        static List<MonsterSpec> _specs = new List<MonsterSpec>();
    }

}
