/*
 * Gives the tests one STA background thread that runs queued actions in order, plus a 50 ms
 * Windows Forms timer on that thread that answers modal dialogs. Run hands an action to that
 * thread and blocks the caller until it ends, then rethrows any failure. OnDialog, OnMessageBox
 * and Soon fill a single handler slot that each timer tick consults, and Run clears that slot when
 * its action ends. The reflection helpers reach private fields, methods and event handlers of the
 * forms.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace Sequence.Tests
{
    // Runs the real forms on one UI thread, answers their modal dialogs and clicks what a user clicks
    public static class Ui
    {
        /// <summary>
        /// Filled by Run from the test thread and drained in order by the UI thread.
        /// </summary>
        private static readonly BlockingCollection<Action> m_oQueue = new BlockingCollection<Action>();
        /// <summary>
        /// One slot only: a new handler replaces any pending one, and it is cleared once it returns
        /// true.
        /// </summary>
        private static Func<Form, bool> m_oDialogHandler;

        static Ui()
        {
            var oIni = Env.oIni;
            Thread oThread = new Thread(() =>
            {
                // A Windows Forms timer ticks only while this thread pumps messages, so dialogs
                // are answered while a modal loop runs inside an action.
                System.Windows.Forms.Timer oTimer = new System.Windows.Forms.Timer { Interval = 50 };
                oTimer.Tick += (s, e) => AnswerDialog();
                oTimer.Start();
                // Blocks until an action arrives and runs each in turn; the loop never ends
                // because nothing completes the queue.
                foreach (Action oAction in m_oQueue.GetConsumingEnumerable()) oAction();
            }) { IsBackground = true };
            // Windows Forms controls and dialogs need a single-threaded apartment.
            oThread.SetApartmentState(ApartmentState.STA);
            oThread.Start();
        }

        public static void Run(Action oAction)
        {
            Exception oError = null;
            using (ManualResetEventSlim oDone = new ManualResetEventSlim())
            {
                m_oQueue.Add(() =>
                {
                    // The exception is kept rather than thrown so the consuming loop, and with it
                    // the thread, keeps running for later tests.
                    try { oAction(); } catch (Exception ex) { oError = ex; }
                    finally
                    {
                        // Clearing here stops a handler left over from one test from answering the
                        // next test's dialog.
                        m_oDialogHandler = null; m_bAnyForm = false;
                        GC.Collect(); GC.WaitForPendingFinalizers(); // Mono's libgdiplus: drawing objects are freed while nothing draws
                        oDone.Set();
                    }
                });
                oDone.Wait();
            }
            // The original exception stays available as InnerException.
            if (oError != null) throw new Exception("On the UI thread: " + oError.Message, oError);
        }

        // The next modal dialog whose handler returns true is answered by it
        public static void OnDialog(Func<Form, bool> oHandler)
        {
            m_oDialogHandler = oHandler;
        }

        public static void OnDialog<T>(Action<T> oHandler) where T : Form
        {
            // Forms of other types return false, so they stay open and the handler waits for a
            // later tick.
            OnDialog(f => { if (!(f is T)) return false; oHandler((T)f); return true; });
        }

        // Mono's MessageBox is a form of its own: press the button of that result
        public static void OnMessageBox(DialogResult eResult)
        {
            OnDialog(f =>
            {
                // Matched by type name because that form class is not referenced here.
                if (f.GetType().Name != "MessageBoxForm") return false;
                // Setting DialogResult on a modal form closes it with that result.
                f.DialogResult = eResult;
                return true;
            });
        }

        // Runs once on a tick of the UI thread's message loop, as a user's click while the program works
        public static void Soon(Action oAction, int iAfterMs)
        {
            DateTime dtDue = DateTime.Now.AddMilliseconds(iAfterMs);
            // In this mode the handler gets null; it returns false on each tick before the due
            // time, then runs the action once.
            OnDialog(f => { if (DateTime.Now < dtDue) return false; oAction(); return true; });
            // Set after OnDialog so AnswerDialog calls the handler on every tick, whether or not a
            // form is open.
            m_bAnyForm = true;
        }

        private static bool m_bAnyForm;

        private static void AnswerDialog()
        {
            if (m_oDialogHandler == null) return;
            if (m_bAnyForm)
            {
                if (m_oDialogHandler(null))
                {
                    m_bAnyForm = false;
                    m_oDialogHandler = null;
                }
                return;
            }
            // Copied first because the handler may close a form and change OpenForms while it is
            // walked.
            foreach (Form oForm in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (oForm.Modal && oForm.Visible && m_oDialogHandler != null && m_oDialogHandler(oForm))
                {
                    m_oDialogHandler = null;
                    return;
                }
            }
        }

        public static T GetField<T>(object o, string sName)
        {
            // Walks base types because a private field declared in a base class is not found
            // through the derived type.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo oField = t.GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (oField != null) return (T)oField.GetValue(o);
            }
            return default(T);
        }

        public static object Call(object o, string sMethod, params object[] arrArgs)
        {
            MethodInfo oMethod = o.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            // Rethrows the inner exception with its own stack trace so tests see the real failure;
            // the trailing throw is never reached.
            try { return oMethod.Invoke(o, arrArgs); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
        }

        // A handler as its menu item or button calls it
        public static void Click(object o, string sHandler)
        {
            // Passes the object itself as sender, as its own menu item or button would.
            Call(o, sHandler, o, EventArgs.Empty);
        }

        public static void Mouse(Control oControl, string sEvent, int iX, int iY)
        {
            // For example, Mouse(c, "MouseDown", 10, 20) calls c.OnMouseDown with one left click
            // at (10, 20).
            Call(oControl, "On" + sEvent, new MouseEventArgs(MouseButtons.Left, 1, iX, iY, 0));
        }
    }
}
