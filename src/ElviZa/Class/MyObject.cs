/*
 * Exposes a COM-visible class, registered under a fixed ProgID and GUID, whose SayHello call
 * raises OnUpdateString back to COM clients through the IActiveXEvents source interface.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Timers;
using System.Web.Script.Serialization;

namespace ElviZa.Class
{
    [ProgId("MyObject")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7A5D58C7-1C27-4DFF-8C8F-F5876FF94C64")]
    [ComSourceInterfaces(typeof(IActiveXEvents))]
    public class MyObject : IActiveX
    {
        public delegate void OnContextChangeHandler(string data);
        public event OnContextChangeHandler OnUpdateString;
        [ComVisible(true)]
        public string CustomProperty { get; set; }
        [ComVisible(true)]
        public void SayHello(string who)
        {
            // With no subscriber the null-conditional call does nothing, so SayHello does not fail
            // for lack of a handler.
            OnUpdateString?.Invoke(who);
        }

    }
}
