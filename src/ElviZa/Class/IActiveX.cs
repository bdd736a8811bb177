namespace ElviZa.Class
{
    using System.Runtime.InteropServices;

    [Guid("AAD0731A-E84A-48D7-B5F8-56FF1B7A61D3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IActiveX
    {
        [DispId(10)]
        string CustomProperty { get; set; }
    }    
}
