/*
 * Runs a WaitForm modally on its own thread so it can keep painting while the caller works. Close
 * waits until the form has been shown, then hands CloseWaitForm to the form's thread and resets
 * the state so the object can be reused.
 */
using System.Windows.Forms;
using System.Threading;

namespace SolraVia
{
    public class WaitFormFunc
    {
        WaitForm wait;
        Thread loadthread;
        ManualResetEvent shown = new ManualResetEvent(false);

        public void Show()
        {
            loadthread = new Thread(new ThreadStart(LoadingProcess));
            loadthread.Start();
        }

        public void Show(Form parent)
        {
            loadthread = new Thread(new ParameterizedThreadStart(LoadingProcess));
            loadthread.Start(parent);
            // The parent stays disabled until Close is called with it.
            parent.Enabled = false;
        }

        public void Close(Form parent)
        {
            // Blocks until the Shown event fires, so a Close that comes right after Show still
            // finds the form created.
            if (loadthread != null)
                shown.WaitOne();
            if (wait != null)
            {
                wait.BeginInvoke(new ThreadStart(wait.CloseWaitForm));
                wait = null;
                loadthread = null;
                shown.Reset();
            }

            parent.Enabled = true;
        }

        void LoadingProcess()
        {
            wait = new WaitForm();
            wait.Shown += (s, e) => shown.Set();
            wait.ShowDialog();
        }

        void LoadingProcess(object parent)
        {
            Form ParentForm = parent as Form;
            wait = new WaitForm(ParentForm);
            wait.Shown += (s, e) => shown.Set();
            wait.ShowDialog();
        }
    }
}
