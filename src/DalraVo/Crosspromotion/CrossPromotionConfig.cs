using UnityEngine;

namespace DalraVo.Crosspromotion
{
    public class CrossPromotionConfig : ScriptableObject
    {
        public string API_KEY = string.Empty;
        public string API_SECRET = string.Empty;
        public int BUILD;
    }
}
