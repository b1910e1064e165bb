namespace SeldaTec.MapBasic
{
    /// <summary>
    /// Key/value pair for list controls. Only Value is shown, because ToString returns it; Key
    /// stays available on the selected item.
    /// </summary>
    public class DoListItem
    {
        //键
        private string _key = string.Empty;
        //值
        private string _value = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pKey">键</param>
        /// <param name="pValue">值</param>
        public DoListItem(string pKey, string pValue)
        {
            _key = pKey;
            _value = pValue;
        }
        /// <summary>
        /// 重写ToString()函数(很重要)
        /// </summary>
        /// <returns>返回默认初始化string值</returns>
        public override string ToString()
        {
            // List controls that draw items through ToString show this text, so a null Value shows
            // as an empty item.
            return _value;
        }
        /// <summary>
        /// 键属性
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
        /// <summary>
        /// 值属性
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
