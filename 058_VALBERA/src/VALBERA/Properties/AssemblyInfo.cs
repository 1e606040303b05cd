using System.Reflection;
using System.Runtime.InteropServices;

// The program's identity, as *IDN? and the version queries report it (the company as the first
// commit's assembly information names it; the build number counts up as its version did).
[assembly: AssemblyTitle("VALBERA")]
[assembly: AssemblyCompany("Vellelia Oy Ab")]
[assembly: AssemblyProduct("VALBERA")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.*")]
