namespace MoreFoundClass.Communication
{
    /// <summary>
    /// 浏览器类型：IE 占 0x0f 位，火狐占 0xf0 位，Chrome 占 0x3fff00 位
    /// </summary>
    public enum BrowserType
    {
        None = 0,
        IE = 0x01,
        Firefox = 0x10,
        Chrome = 0x100
    }
}
