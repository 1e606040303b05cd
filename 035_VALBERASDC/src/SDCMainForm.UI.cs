/*
 * Declares two delegates: one takes no arguments and returns bool, and the other takes a bool
 * isSynchronizing flag.
 */
using System.Windows.Forms;



using VALBERA.UI.Components;

using Loggers = SelreFen.IO.Log;
using SDCModule.SDCSupportModule;
using VALBERA.Core;
using System.Runtime.Remoting.Contexts;
using VALBERA.Windows;

namespace VALBERA.SDC
{
    public delegate bool OnCommunicationTestHandler();

    public delegate void OnSynchronizeXmlHartParamsEventHandler(bool isSynchronizing);
}
