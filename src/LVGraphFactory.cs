/*
 * Acts as the remote entry point through which clients get the running graph instrument or a proxy
 * for its main window, choosing what to return from the requested interface's simple name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments.LVGraph
{
    public sealed class LVGraphFactory : MarshalByRefObject, IFactory
    {
        private Hashtable mRemoteObjects = new Hashtable();

        public LVGraphFactory()
        {
            Trace.WriteLine("Création d'une instance de " + GetType().FullName);
        }

        public object CreateInstance(Type interfaceType, Object[] args)
        {
            string typeName = interfaceType.Name;
            Object toReturn = null;

            // Matching uses Name, not FullName, so any interface named IInstrument or
            // IWindowsFormProxy matches whatever its namespace; any other name throws.
            switch (typeName)
            {
                case "IInstrument":
                    toReturn = (LVGraph)LVApp.GetApp(typeof(LVGraph));
                    break;
                case "IWindowsFormProxy":
                    Form mainForm = 
                        LVGraph.GetApp().MainForm;
                    if (mainForm != null)
                    {
                        // Each call builds a new proxy, which hooks the form's Closing event
                        // again; with no main form the method returns null.
                        toReturn = new LVGraphFormProxy(mainForm);
                    }
                    break;
                default:
                    throw new Exception("Le type " +
                        interfaceType.FullName +
                        " n'est pas connu de " + GetType().FullName);
            }

            return toReturn;
        }

        public object GetInstanceOf(Type type)
        {
            throw new NotSupportedException();
        }

        public Object CreateMultiInstance(Type type, int index, Object[] args)
        {
            return null;
        }

        public Object GetMultiInstanceOf(Type type, int index)
        {
            throw new NotSupportedException();
        }

        public int GetNbInstance(Type type)
        {
            throw new NotSupportedException();
        }

        public override object InitializeLifetimeService()
        {
            // A null lease means the singleton is never collected while the process runs, so
            // client proxies stay valid.
            return null;
        }
    }
}
