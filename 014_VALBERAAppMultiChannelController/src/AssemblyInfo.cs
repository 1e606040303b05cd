using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// General Information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("VALBERA.App.MultiChannelController")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Vellelia Oy Ab")]
[assembly: AssemblyProduct("VALBERA.App.MultiChannelController")]
[assembly: AssemblyCopyright("")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Setting ComVisible to false in the following line makes types in this
// managed assembly invisible to COM clients.
[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed
// to COM.
[assembly: Guid("a30a5b18-d0be-4eb3-813e-3de0b1220768")]

[assembly: AssemblyVersion("1.0.9307.27951")]
