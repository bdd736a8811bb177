namespace ElviZa.Class
{
    using System.Runtime.InteropServices;

    [Guid("4E250775-61A1-40B1-A57B-C7BBAA25F194")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IActiveXEvents
    {
        [DispId(1)]
        void OnUpdateString(string data);
    }
}
