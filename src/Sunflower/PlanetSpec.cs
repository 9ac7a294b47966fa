/*
 * Holds a fixed table of ten planets in one static list, filled on first use by Count or
 * GetSpecById through LoadSpec. Each entry's list index equals its Id. UnlockThreshold and
 * BandSpeedFactor both rise with the Id, from 500 and 1.0 at entry 0 to 40000 and 4.0 at entry 9.
 * Temp splits the table into Cold for Ids 0 to 4, Comfortable for 5 and 6, and Hot for 7 to 9.
 */
using System.Collections.Generic;

namespace Sunflower
{
    public class PlanetSpec
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public Temperature Temp { set; get; }
        /// <summary>
        /// Rises strictly with Id: 500, 1000, 2000, 4000, 6000, 8000, 10000, 20000, 30000, 40000.
        /// </summary>
        public int UnlockThreshold { set; get; }
        /// <summary>
        /// Set to 1.0 for Id 0 and up to 4.0 for Id 9, so the last entry's factor is four times the
        /// first.
        /// </summary>
        public float BandSpeedFactor { set; get; } // 星带的速度因子


        /// <summary>
        /// Reading Count triggers the one-time load, so it returns 10 without an earlier LoadSpec
        /// call.
        /// </summary>
        public static int Count
        {
            get
            {
                if (_specs.Count == 0)
                    LoadSpec();
                return _specs.Count;
            }
        }
        /// <summary>
        /// Indexes by list position, which equals Id because entries are added in Id order; an id
        /// outside 0 to 9 makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static PlanetSpec GetSpecById(int id)
        {
            if (_specs.Count == 0)
                LoadSpec();
            return _specs[id];
        }

        /// <summary>
        /// Appends ten entries without clearing _specs, so it relies on the empty-list checks in
        /// Count and GetSpecById to run only once.
        /// </summary>
        public static void LoadSpec()
        {
            for (int i = 0; i < 10; ++i)
            {
                PlanetSpec spec = new PlanetSpec();
                // Adding the entry before filling it works because the list stores this same
                // reference.
                _specs.Add(spec);
                spec.Id = i;
                switch (spec.Id)
                {
                    case 9:
                        spec.Name = "太阳";
                        spec.Desc = "太阳系的核心，最后的堡垒，无比炎热和巨大。";
                        spec.Temp = Temperature.Hot;
                        spec.UnlockThreshold = 40000;
                        spec.BandSpeedFactor = 4.0f;
                        break;
                    case 8:
                        spec.Name = "水星";
                        spec.Desc = "体积最小也是距离太阳最近的行星，适合炎热的怪兽栖息。";
                        spec.Temp = Temperature.Hot;
                        spec.UnlockThreshold = 30000;
                        spec.BandSpeedFactor = 3.8f;
                        break;
                    case 7:
                        spec.Name = "金星";
                        spec.Desc = "从太阳向外的第二颗行星，适合炎热的怪兽栖息。";
                        spec.Temp = Temperature.Hot;
                        spec.UnlockThreshold = 20000;
                        spec.BandSpeedFactor = 3.45f;
                        break;
                    case 6:
                        spec.Name = "地球";
                        spec.Desc = "一颗蓝色的星球，温度适宜，所有怪兽都可以栖息。";
                        spec.Temp = Temperature.Comfortable;
                        spec.UnlockThreshold = 10000;
                        spec.BandSpeedFactor = 3.1f;
                        break;
                    case 5:
                        spec.Name = "火星";
                        spec.Desc = "太阳系中第二小的行星，温度比较适宜，所有怪兽都可以栖息。";
                        spec.Temp = Temperature.Comfortable;
                        spec.UnlockThreshold = 8000;
                        spec.BandSpeedFactor = 2.9f;
                        break;
                    case 4:
                        spec.Name = "木星";
                        spec.Desc = "一颗寒冷巨大的气态星球，太阳系中体积最大的行星，适合寒冷的怪兽栖息。";
                        spec.Temp = Temperature.Cold;
                        spec.UnlockThreshold = 6000;
                        spec.BandSpeedFactor = 2.55f;
                        break;
                    case 3:
                        spec.Name = "土星";
                        spec.Desc = "黄色巨大气态的星球，有着漂亮的光环，适合寒冷的怪兽栖息。";
                        spec.Temp = Temperature.Cold;
                        spec.UnlockThreshold = 4000;
                        spec.BandSpeedFactor = 2.2f;
                        break;
                    case 2:
                        spec.Name = "天王星";
                        spec.Desc = "太阳系中唯一躺着运转的行星，适合寒冷的怪兽栖息。";
                        spec.Temp = Temperature.Cold;
                        spec.UnlockThreshold = 2000;
                        spec.BandSpeedFactor = 1.85f;
                        break;
                    case 1:
                        spec.Name = "海王星";
                        spec.Desc = "深蓝色的液态星球，距离太阳最远，适合寒冷的怪兽栖息。";
                        spec.Temp = Temperature.Cold;
                        spec.UnlockThreshold = 1000;
                        spec.BandSpeedFactor = 1.45f;
                        break;
                    case 0:
                        spec.Name = "冥王星";
                        spec.Desc = "没有月球大的冥王星体积太小了，已被开除出太阳系。";
                        spec.Temp = Temperature.Cold;
                        spec.UnlockThreshold = 500;
                        spec.BandSpeedFactor = 1.0f;
                        break;
                }
            }
        }

        /// <summary>
        /// Static and shared by every caller; empty until the first Count or GetSpecById read fills
        /// it.
        /// </summary>
        static List<PlanetSpec> _specs = new List<PlanetSpec>();
        
    }

}
