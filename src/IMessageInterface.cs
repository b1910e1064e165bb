namespace SeldaTec.MapBasic
{
    /// <summary>
    /// 全局信息处理接口: the library's caller hands one in with ComsStatic.Instance.SetIMessageInterface.
    /// </summary>
    public interface IMessageInterface
    {
        void ShowInfo(string msg);

        void ShowError(string msg);
    }
}
